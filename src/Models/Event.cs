/*
 * Holds one calendar booking read from Exchange and written out by DataHandler.
 */
using System;
using System.Linq;

namespace BiggieSmalls.Models
{
    public class Event {
        public DateTime start { get; set; }
        public DateTime end { get; set; }
        public string from { get; set; }
        public string subject { get; set; }
    }
}
