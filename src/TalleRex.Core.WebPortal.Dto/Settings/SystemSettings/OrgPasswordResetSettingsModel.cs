namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    /// <summary>
    /// Settings for the organization-admin / reseller-admin password reset flow.
    /// </summary>
    public class OrgPasswordResetSettingsModel
    {
        public bool EnablePasswordReset { get; set; }

        /// <summary>
        /// Lifespan in hours; an unset value is 0, not null.
        /// </summary>
        public int PasswordResetLinkLifeSpanHours { get; set; }
    }
}
