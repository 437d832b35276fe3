/*
 * Folder settings for web sites: the root, logs, data and PHP logs-and-sessions paths, all empty
 * strings by default, plus a switch to randomize the domain name.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicySiteFoldersUi
    {
        public bool RandomizeDomainName { get; set; }

        public string RootFolder { get; set; } = string.Empty;

        public string LogsFolder { get; set; } = string.Empty;

        public string DataFolder { get; set; } = string.Empty;

        public string PHPLogsAndSessionsFolder { get; set; } = string.Empty;
    }
}
