/*
 * The stored Azure CSP policy: the UI model plus an API auth refresh token field.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
    public class AzureCspPolicyFullModel : AzureCspPolicyUi
    {
        public string ApiAuthRefreshToken { get; set; }
    }
}
