/*
 * Plain holder for MS SQL server settings: addresses, collation, sa credentials, database location
 * and browse options, all unvalidated.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MsSqlSettingsUi
    {
        public string InternalAddress { get; set; }
        public string ExternalAddress { get; set; }
        public string DatabaseCollation { get; set; }
        public bool UseTrustedConnection { get; set; }
        public string SaLogin { get; set; }
        public string SaPassword { get; set; }
        /// <summary>
        /// Nullable, so this flag can be left unset, unlike UseTrustedConnection; DatabaseLocation
        /// is a separate string.
        /// </summary>
        public bool? UseDefaultDatabaseLocation { get; set; }
        public string DatabaseLocation { get; set; }
        public string BrowseUrl { get; set; }
        public string BrowseMethod { get; set; }
        public string BrowseParameters { get; set; }
    }
}
