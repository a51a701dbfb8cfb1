/*
 * Defines plain string-valued data holders. Task implements IDynamicData, so it can be kept in the
 * Dynamic Data Store. Mail has no identity.
 */
using System;
using System.Web;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace BiggieSmalls.Models
{
    public class Task : IDynamicData
    {
        public string Subject { get; set; }
        public string Created { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Categories { get; set; }
        public string Status { get; set; }
        public string Url { get; set; }

        /// <summary>
        /// IDynamicData requires this Identity, which the Dynamic Data Store uses to tell stored
        /// records apart.
        /// </summary>
        public Identity Id
        {
            get;
            set;
        }
    }
    public class Mail
    {
        public string Subject { get; set; }
        public string From { get; set; }
        public string Body { get; set; }
        public string DateTime { get; set; }
        public string Url { get; set; }
        public string Font { get; set; }
        public string newmailfont { get; set; }
    }
}
