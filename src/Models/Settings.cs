/*
 * A Dynamic Data Store record pairing a CMS user name with an Exchange mailbox, login, domain and
 * endpoint URL.
 */
using System;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace EPiServer.Models.Exchange
{
    public class Settings : IDynamicData
    {
        public Identity Id { get; set; }
        public string YourEpiUserName { get; set; }
        public string YourExchangeEmail { get; set; }
        public string MasterUserName { get; set; }
        public string MasterPassWord { get; set; }
        public string Domain { get; set; }
        public string Url { get; set; }
    }
}
