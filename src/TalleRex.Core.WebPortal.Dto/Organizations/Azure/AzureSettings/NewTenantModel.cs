/*
 * Collects the input for creating a new tenant: its identifiers, the admin account name parts and
 * the admin password with its confirmation. It also holds the service level, the location and the
 * GDAP choice.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings
{
    public class NewTenantModel
    {
        /// <summary>
        /// These string fields start empty rather than null, and AdminUpn and AdminServiceLevel
        /// start as new instances.
        /// </summary>
        public string FreeTenantId { get; set; } = string.Empty;
        public string FreeTenantDomain { get; set; } = string.Empty;
        public string TenantId { get; set; } = string.Empty;
        public NewTenantMode NewTenantMode { get; set; }
        public AdminUpnModel AdminUpn { get; set; } = new AdminUpnModel();
        [WriteOnlySecret]
        public string Password { get; set; }
        [WriteOnlySecret]
        public string PasswordConfirmation { get; set; }
        public ServiceLevelUi AdminServiceLevel { get; set; } = new ServiceLevelUi();
        public int AdminLocationId { get; set; }
        /// <summary>
        /// GDAP is set automatically unless this is turned off.
        /// </summary>
        public bool SetGdapAutomatically { get; set; } = true;
        public string DefaultGdapPolicyName { get; set; }
    }
}
