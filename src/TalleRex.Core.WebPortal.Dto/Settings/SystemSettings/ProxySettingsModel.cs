/*
 * Holds the proxy address and credentials; UseExistingPassword starts true on a new instance, and
 * Password carries the WriteOnlySecret attribute.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class ProxySettingsModel
    {
        public bool UseProxy { get; set; }

        public string Address { get; set; }

        public bool UseAuthentication { get; set; }

        public string UserName { get; set; }

        [WriteOnlySecret]
        public string Password { get; set; }

        public bool UseExistingPassword { get; set; } = true;
    }
}
