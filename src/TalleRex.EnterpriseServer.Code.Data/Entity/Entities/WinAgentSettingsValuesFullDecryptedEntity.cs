using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// Represents database view of decrypted WinAgent settings values
    /// </summary>
    [Keyless]
    [Table("WinAgentSettingsValuesFullDecrypted")]
    public class WinAgentSettingsValuesFullDecryptedEntity
    {
        /// <summary>
        /// Id of key
        /// </summary>
        public int KeyId { get; set;}

        /// <summary>
        /// Key of setting
        /// </summary>
        [StringLength(255)]
        public string? KeyName { get; set;}

        /// <summary>
        /// Id Setting
        /// </summary>
        public int SettingId { get; set; }

        /// <summary>
        /// Value setting
        /// </summary>
        public string? Value { get; set;}

        /// <summary>
        /// Parent Value setting
        /// </summary>
        public string? ParentValue { get; set; }

       /// <summary>
       /// Flag to indicate whether the setting may be overriden by the customer
       /// </summary>
        public bool? AllowUserControl { get; set; }
    }
}
