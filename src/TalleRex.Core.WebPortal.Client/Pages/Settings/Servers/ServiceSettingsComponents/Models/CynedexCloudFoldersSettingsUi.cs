/*
 * Settings for the CynedexCloudFolders form: both strings are required, and UsersDomain must also
 * match a URL-like pattern.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class CynedexCloudFoldersSettingsUi
    {
        /// <summary>
        /// Checks UsersDomain against a pattern with an optional http or https prefix, a host and
        /// an optional path.
        /// </summary>
        [LocRequired]
        [LocRegex("(http(s)?://)?([\\w-\\.]+)*[\\w-]+(/[\\w- ./?%&=]*)?")]
        public string UsersDomain { get; set; }

        [LocRequired]
        public string CloudFolderGroup { get; set; }
    }
}
