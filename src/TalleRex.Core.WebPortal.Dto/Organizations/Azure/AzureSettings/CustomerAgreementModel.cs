/*
 * Carries the customer agreement state for display: whether it can be sent and whether it was
 * accepted. It also records who accepted it, with their contact details and IP address.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings
{
    public class CustomerAgreementModel
    {
        public bool SendAgreementVisible { get; set; }
        public bool CustomerAgreementAccepted { get; set; }
        public string EmailForSendCustomerAgreement { get; set; }
        /// <summary>
        /// The agreement date is held here as preformatted text and separately as the nullable
        /// DateAgreed.
        /// </summary>
        public string CustomerAgreementDate { get; set; }
        public string CustomerAgreementDisplayName { get; set; }
        public string CustomerAgreementEmail { get; set; }
        public string CustomerAgreementPhone { get; set; }
        public string CustomerAgreementIp { get; set; }

        public DateTime? DateAgreed { get; set; }
        public bool AgreementOverdue { get; set; }
    }
}
