/*
 * Maps one connector-settings flag per account.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountConnectorSettings")]
    public partial class ExchangeAccountConnectorSettingsEntity
    {
        /// <summary>
        /// Value generation is off, so the caller must supply AccountID on insert, and at most one
        /// row exists per account.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int AccountID { get; set; }
        public bool DoNotSuspendThirdPartyLicenses { get; set; }
    }
}
