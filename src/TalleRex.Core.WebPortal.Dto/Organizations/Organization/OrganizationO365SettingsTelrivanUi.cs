namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    /// <summary>
    /// Only the two Telrivan flags of OrganizationO365SettingsUi, keyed by OrgItemId.
    /// </summary>
    public class OrganizationO365SettingsTelrivanUi
    {
        public int OrgItemId { get; set; }
        public bool InstallTelrivanForAllUsers { get; set; }
        public bool ConsentTelrivanAppForAllUsers { get; set; }
    }
}
