using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds
{
    /// <summary>
    /// Describes one remote application, or the full desktop when IsFullDesktop is set, as shown
    /// and edited on the collection pages.
    /// </summary>
    public class RemoteApplicationUi
    {
        public string Alias { get; set; }

        /// <summary>
        ///     Gets or sets application name.
        /// </summary>
        [LocRequired]
        public string DisplayName { get; set; }

        /// <summary>
        ///     Gets or sets file path to application.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        ///     Gets or sets file virtual path for profile disks.
        /// </summary>
        public string FileVirtualPath { get; set; }

        /// <summary>
        ///     Gets or sets user groups application intended for.
        /// </summary>
        public string[] UserGroups { get; set; } = System.Array.Empty<string>();

        /// <summary>
        ///     Gets or sets a value indicating is published application should be
        ///     published on Web portal.
        /// </summary>
        public bool ShowInWebAccess { get; set; }

        /// <summary>
        ///     Gets or sets required command line.
        /// </summary>
        public string RequiredCommandLine { get; set; }

        /// <summary>
        ///     Gets or sets command line options settings.
        /// </summary>
        public CommandLineSettingsUi CommandLineSettings { get; set; }

        /// <summary>
        ///     Gets or sets is remote application is in collection or not.
        ///     Used when apps from server are list.
        /// </summary>
        public bool IsInCollection { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is fullDesktop.
        /// </summary>
        public bool IsFullDesktop { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to use all monitors for full desktop collection.
        /// </summary>
        public bool FullDesktopUseMultimoninor { get; set; }
    }
}
