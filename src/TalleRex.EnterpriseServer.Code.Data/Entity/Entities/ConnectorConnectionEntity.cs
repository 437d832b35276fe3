/*
 * Maps a connector connection owned by an org item. OrgItemId is indexed but not unique, so one
 * item can hold several connections. ConnectorKey and DisplayName are required, while the Entra
 * access group fields are optional.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ConnectorConnections")]
    [Index(nameof(OrgItemId), Name = "ConnectorConnections_OrgItemId_IX")]
    public class ConnectorConnectionEntity
    {
        [Key]
        public int Id { get; set; }

        public int OrgItemId { get; set; }

        [Required]
        [MaxLength(64)]
        public string ConnectorKey { get; set; }

        [Required]
        [MaxLength(256)]
        public string DisplayName { get; set; }

        [MaxLength(256)]
        public string ExternalOrgId { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// SecretExists is only a flag; this entity has no column that holds the secret itself.
        /// </summary>
        public bool SecretExists { get; set; }

        public string SettingsJson { get; set; }

        [MaxLength(64)]
        public string EntraAccessGroupId { get; set; }

        [MaxLength(256)]
        public string EntraAccessGroupName { get; set; }

        /// <summary>
        /// CreatedAt and UpdatedAt are DateTimeOffset values, so each keeps its offset along with
        /// the time.
        /// </summary>
        public DateTimeOffset CreatedAt { get; set; }

        public DateTimeOffset UpdatedAt { get; set; }

    }
}
