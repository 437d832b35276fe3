/*
 * Models a profile as a three-level tree: the profile, its per-organization copies each carrying a
 * GraphId, and each copy's group assignments. Child records point back up through EspProfileId and
 * EspOrganizationProfileId, while the parent lists hold the children. Nothing here keeps the ids
 * and the lists in step.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneEspProfileUi
{
    public int Id { get; set; }
    public int? OrgItemId { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public bool ShowInstallationProgress { get; set; }
    public bool BlockDeviceSetupRetryByUser { get; set; }
    public bool AllowDeviceResetOnInstallFailure { get; set; }
    public bool AllowLogCollectionOnInstallFailure { get; set; }
    public string CustomErrorMessage { get; set; }
    public bool AllowDeviceUseOnInstallFailure { get; set; }
    /// <summary>
    /// The selected app ids are kept in one string, not in a collection.
    /// </summary>
    public string SelectedMobileAppIds { get; set; }
    public bool AllowNonBlockingAppInstallation { get; set; }
    public bool InstallQualityUpdates { get; set; }
    public bool TrackInstallProgressForAutopilotOnly { get; set; }
    public bool DisableUserStatusTrackingAfterFirstUser { get; set; }
    public bool IsDefault { get; set; }
    /// <summary>
    /// Starts at 60 when an instance is created, so an unset timeout reads as 60 minutes, not zero.
    /// </summary>
    public int InstallProgressTimeoutInMinutes { get; set; } = 60;

    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? ModifiedDate { get; set; }

    public string[] AssignedDeviceTemplateNames { get; set; }

    /// <summary>
    /// Null unless assigned, as is the nested assignment list on each organization profile.
    /// </summary>
    public List<IntuneEspOrganizationProfileUi> IntuneEspOrganizationProfile { get; set; }
}

public class IntuneEspOrganizationProfileUi
{
    public int Id { get; set; }
    public int EspProfileId { get; set; }
    public string GraphId { get; set; }

    public List<IntuneEspProfileAssignmentUi> IntuneEspProfileAssignment { get; set; }
}

public class IntuneEspProfileAssignmentUi
{
    public int Id { get; set; }
    public int EspOrganizationProfileId { get; set; }
    public string GroupId { get; set; }
}
