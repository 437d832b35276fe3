/*
 * Maps an email address stored against an account; the separate AddressID key lets one account
 * have many rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountEmailAddresses")]
    public partial class ExchangeAccountEmailAddressesEntity
    {
        [Key]
        public int AddressID { get; set; }
        public int AccountID { get; set; }
        /// <summary>
        /// Sets the column's maximum length to 300 characters.
        /// </summary>
        [StringLength(300)]
        public string EmailAddress { get; set; }

        [ForeignKey("AccountID")]
        [InverseProperty("ExchangeAccountEmailAddresses")]
        public virtual ExchangeAccountsEntity Account { get; set; }
    }
}
