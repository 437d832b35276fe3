/*
 * Maps one IntuneEspProfile row: display text, boolean install-behaviour flags, a timeout in
 * minutes and audit fields. Its IntuneEspOrganizationProfile collection is the inverse of the
 * EspProfile navigation on the link entity, so EF Core fills it with the rows that reference this
 * Id.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneEspProfile")]
    public class IntuneEspProfileEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a profile may have no OrgItemId, and this class declares no navigation for
        /// it.
        /// </summary>
        public int? OrgItemId { get; set; }
        [StringLength(255)]
        public string DisplayName { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        public bool ShowInstallationProgress { get; set; }
        public bool BlockDeviceSetupRetryByUser { get; set; }
        public bool AllowDeviceResetOnInstallFailure { get; set; }
        public bool AllowLogCollectionOnInstallFailure { get; set; }
        public string CustomErrorMessage { get; set; }
        public int InstallProgressTimeoutInMinutes { get; set; }
        public bool AllowDeviceUseOnInstallFailure { get; set; }
        public string SelectedMobileAppIds { get; set; }
        public bool AllowNonBlockingAppInstallation { get; set; }
        public bool InstallQualityUpdates { get; set; }
        public bool TrackInstallProgressForAutopilotOnly { get; set; }
        public bool DisableUserStatusTrackingAfterFirstUser { get; set; }
        public bool IsDefault { get; set; }
        [StringLength(255)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// The SQL Server datetime type cannot hold dates before 1753, so a DateTime left at its
        /// default (year 1) fails on save.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ModifiedDate { get; set; }

        [InverseProperty("EspProfile")]
        public virtual ICollection<IntuneEspOrganizationProfileEntity> IntuneEspOrganizationProfile { get; set; } = new List<IntuneEspOrganizationProfileEntity>();
    }
}
