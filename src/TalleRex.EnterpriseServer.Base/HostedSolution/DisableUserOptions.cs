namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// What to do when a user is disabled (or enabled again, with DisableUser false): the ticket and
/// reason recorded, and the clean-up steps; a null step is left to the organization template.
/// </summary>
public class DisableUserOptions
{
    public bool DisableUser { get; set; }
    public string DisabledTicketNumber { get; set; }
    public string DisabledReason { get; set; }
    public bool? RemoveAllRules { get; set; }
    public bool? ResetPassword { get; set; }
    public bool? RemoveAllMobileDevices { get; set; }
    public bool? RemoveFromAllGroups { get; set; }
    public bool? HideFromGlobalAddressList { get; set; }
    public string Password { get; set; }
    public bool? RevokeAllSessions { get; set; }
    public bool? DisableOneDriveSharing { get; set; }
    public bool? RemoveLicenses { get; set; }
    public bool? SuspendThirdPartyLicenses { get; set; }
}
