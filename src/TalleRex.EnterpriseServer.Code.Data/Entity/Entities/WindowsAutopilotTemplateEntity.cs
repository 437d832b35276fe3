using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// WindowsAutopilotTemplateEntity entity class
    /// </summary>
    [Table("WindowsAutopilotTemplate")]
    public class WindowsAutopilotTemplateEntity
    {
        /// <summary>
        /// Identifier
        /// </summary>
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Organization Id
        /// </summary>
        public int? ItemId { get; set; }

        /// <summary>
        /// Autopilot profile type
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Profile name
        /// </summary>
        [StringLength(128)]
        public string Name { get; set; }

        /// <summary>
        /// Profile description
        /// </summary>
        [StringLength(1024)]
        public string? Description { get; set; }

        /// <summary>
        /// Deployment mode
        /// </summary>
        public int DeploymentMode { get; set; }

        /// <summary>
        /// Azure AD join type
        /// </summary>
        public int AzureAdJoinType { get; set; }

        /// <summary>
        /// Hybrid Azure AD join skip connectivity check
        /// </summary>
        public bool? HybridAzureADJoinSkipConnectivityCheck { get; set; }

        /// <summary>
        /// EULA hidden
        /// </summary>
        public bool EulaHidden { get; set; }

        /// <summary>
        /// Privacy settings hidden
        /// </summary>
        public bool PrivacySettingsHidden { get; set; }

        /// <summary>
        /// Escape link hidden
        /// </summary>
        public bool EscapeLinkHidden { get; set; }

        /// <summary>
        /// User account type
        /// </summary>
        public int UserAccountType { get; set; }

        /// <summary>
        /// Preprovisioning allowed
        /// </summary>
        public bool PreprovisioningAllowed { get; set; }

        /// <summary>
        /// Locale
        /// </summary>
        [StringLength(20)]
        public string? Locale { get; set; }

        /// <summary>
        /// Keyboard selection page skipped
        /// </summary>
        public bool KeyboardSelectionPageSkipped { get; set; }

        /// <summary>
        /// Device name template
        /// </summary>
        [StringLength(128)]
        public string? DeviceNameTemplate { get; set; }

        /// <summary>
        /// Created date
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Updated date
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Convert all targeted devices to autopilot
        /// </summary>
        public bool ConvertAllTargetedDevicesToAutopilot { get; set; }

        /// <summary>
        /// Is Default for new device creation
        /// </summary>
        public bool IsDefaultForNewDeviceSettings { get; set; }

        /// <summary>
        /// Organization
        /// </summary>
        [ForeignKey("ItemId")]
        [InverseProperty("WindowsAutopilotTemplate")]
        public virtual ExchangeOrganizationsEntity? Item { get; set; }
    }
}
