/*
 * Source-generated regex used by the shared controller's mailbox check.
 */
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    public partial class ExchangeOnlineSharedController
    {
        /// <summary>
        /// The pattern is case-sensitive and requires exactly 36 characters between the quotes, the
        /// length of a hyphenated GUID string.
        /// </summary>
        [GeneratedRegex("The tenant for tenant guid '.{36}' does not exist")]
        private static partial Regex TenantNotExistsRegex();
    }
}
