/*
 * Carries the general settings of an Exchange contact for the portal page: identity and
 * address-book visibility, name and organization details, phone numbers, postal address and notes.
 * Most fields are free strings, and the manager is a full account model.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Validators.Attributes;
using CoreValidators = System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server contact general settings page
    /// </summary>
    public class ExchangeContactUi
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// AccountName and SAMAccountName are separate strings, and nothing in this model ties one
        /// to the other.
        /// </summary>
        public string AccountName{ get; set; }
        public string EmailAddress { get; set; }
        public bool HideFromAddressBook { get; set; }
        public string FirstName { get; set; }
        public string Initials { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string Office { get; set; }
        public ExchangeAccountUi ManagerAccount { get; set; }
        public string BusinessPhone { get; set; }
        public string Fax { get; set; }
        public string HomePhone { get; set; }
        public string MobilePhone { get; set; }
        public string Pager { get; set; }
        public string WebPage { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// UseMapiRichTextFormat is an int rather than a bool, so it can hold more than two states,
        /// and it reads as zero when unset.
        /// </summary>
        public int UseMapiRichTextFormat { get; set; }
        public string SAMAccountName { get; set; }
    }
}
