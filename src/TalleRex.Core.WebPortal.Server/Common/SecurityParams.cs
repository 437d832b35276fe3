/*
 * Declares three compile-time integer constants, all equal to 1, used as administrator
 * identifiers.
 */
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Server.Common
{
    public class SecurityParams
    {
        public const int AdminId = 1;
        public const int AdminPackageId = 1;
        public const int AdminOrgItemId = 1;
    }
}
