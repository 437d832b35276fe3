/*
 * Holds one recipient protection report subscription: its domain, recipient and destination, how
 * often it is sent, its language, format and template, and whether it is active.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;
using CoreValidators = System.ComponentModel.DataAnnotations;
using DtoMail = TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange mailbox recipent protection report
    /// </summary>
    public class EmailSecurityRecipientProtectionReportUi
    {
        public string Domain { get; set; }
        public string Recipient { get; set; }
        public string Destination { get; set; }
        /// <summary>
        /// Uses the shared mail frequency enum, the same type as the default and per-mailbox report
        /// frequencies on the mailbox settings model.
        /// </summary>
        public DtoMail.EmailSecurityRecipientProtectionReportFrequencyEnumUi Frequency { get; set; }
        public string LanguageCode { get; set; }
        public bool IncludeExtraSpamTable { get; set; }
        public string ReportFormat { get; set; }
        public string ReportTemplate { get; set; }
        public bool IsEnabled { get; set; }
    }
}
