/*
 * RDS settings form model whose only logic is GwServrsList, which normalizes the list on every
 * assignment. RootOu and ComputersRootOu are required, and the rest are unvalidated.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;
using System.Linq;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class RdsSettingsUi
    {
        private string _gwServrsList;
        public string ConnectionBroker { get; set; }

        public string GwServrsList
        {
            get
            {
                return _gwServrsList;
            }
            set
            {
                // Splits on semicolons or commas, trims entries, drops blanks and case-insensitive
                // duplicates, then rejoins with semicolons. For example, "a, b;A,," becomes "a;b".
                // Null stays null, and an all-blank value becomes an empty string.
                _gwServrsList = value == null ? null : String.Join(";", value.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                          .Select(x => x.Trim())
                                                          .Where(x => x.Length > 0)
                                                          .Distinct(StringComparer.OrdinalIgnoreCase));
            }
        }

        [LocRequired]
        public string RootOu { get; set; }
        [LocRequired]
        public string ComputersRootOu { get; set; }
        public bool UseCentralNps { get; set; }
        public string CentralNps { get; set; }
        
        public bool AllowCollectionsImport { get; set; }
        /// <summary>
        /// AzureOrganizationItemId is an int and is zero when never set.
        /// </summary>
        public int AzureOrganizationItemId { get; set; }
        public bool IsAzureRds { get; set; }

        public string GpoName { get; set; }
        public string MFADuoGroupName { get; set; }

        public string RemoteAppTrustedRdpPublisherThumbprints { get; set; }
    }
}
