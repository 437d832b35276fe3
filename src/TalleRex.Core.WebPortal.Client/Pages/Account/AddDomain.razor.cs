/*
 * Supplies a compiled regex that checks SPF record text for a required include and -all.
 */
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Account
{
    public partial class AddDomain
    {
	    /// <summary>
	    /// Unanchored and case-insensitive; matching times out after 100 ms, and "-all" must follow
	    /// the include.
	    /// </summary>
	    [GeneratedRegex("v=spf1(.*) include:spf\\.protection\\.outlook\\.com(.*) -all", RegexOptions.IgnoreCase, 100)]
	    private static partial Regex SpfRecordRegex();
	}
}
