/*
 * Switches for ASP, Perl, Python and CGI-bin support, all false by default, with the ASP and PHP
 * versions held as strings that start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicyExtensionsUi
    {
        public bool AspEnabled { get; set; }

        public string AspVersion { get; set; } = string.Empty;

        public bool PerlEnabled { get; set; }

        public bool PythonEnabled { get; set; }

        public string PhpVersion { get; set; } = string.Empty;

        public bool CgiBinEnabled { get; set; }
    }
}
