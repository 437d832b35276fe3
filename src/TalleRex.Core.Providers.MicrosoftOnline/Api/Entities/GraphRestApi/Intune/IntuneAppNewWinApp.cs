/*
 * Builds the request body for creating a Win32 line-of-business app in Intune. It carries the
 * install and uninstall command lines, installer file details, return codes, architecture and
 * hardware requirements, the minimum Windows release and detection rules. The "@odata.type" is
 * fixed to win32LobApp. Several requirement fields are typed as object, so callers decide their
 * JSON shape, and an unset one is written as null.
 */
using System.Collections.Generic;
using TalleRex.Providers.Base.Intune.Configs.WinApp;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class IntuneAppNewWinApp : IntuneAppNewBase    
    {
        /// <summary>
        /// Overrides the base type string, so every instance serializes as a Win32 app.
        /// </summary>
        [JsonProperty("@odata.type")]
        public override string OdataType => "#microsoft.graph.win32LobApp";

        [JsonProperty("displayVersion")]
        public string DisplayVersion { get; set; }

        [JsonProperty("installCommandLine")]
        public string InstallCommandLine { get; set; }

        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("installExperience")]
        public InstallExperience InstallExperience { get; set; }

        [JsonProperty("returnCodes")]
        public List<ReturnCode> ReturnCodes { get; set; }

        /// <summary>
        /// Typed as object, so any value, including null, is written through as given.
        /// </summary>
        [JsonProperty("allowedArchitectures")]
        public object AllowedArchitectures { get; set; }

        [JsonProperty("applicableArchitectures")]
        public WindowsArchitecture ApplicableArchitectures { get; set; }

        [JsonProperty("runAs32Bit")]
        public bool RunAs32Bit { get; set; }

        [JsonProperty("setupFilePath")]
        public string SetupFilePath { get; set; }

        [JsonProperty("allowAvailableUninstall")]
        public bool AllowAvailableUninstall { get; set; }

        [JsonProperty("uninstallCommandLine")]
        public string UninstallCommandLine { get; set; }

        /// <summary>
        /// The four hardware minimums are objects, so a caller can pass a number or null; no
        /// attribute omits them, so null is written.
        /// </summary>
        [JsonProperty("minimumFreeDiskSpaceInMB")]
        public object MinimumFreeDiskSpaceInMB { get; set; }

        [JsonProperty("minimumMemoryInMB")]
        public object MinimumMemoryInMB { get; set; }

        [JsonProperty("minimumNumberOfProcessors")]
        public object MinimumNumberOfProcessors { get; set; }

        [JsonProperty("minimumCpuSpeedInMHz")]
        public object MinimumCpuSpeedInMHz { get; set; }

        [JsonProperty("minimumSupportedWindowsRelease")]
        public MinimumSupportedWindowsRelease MinimumSupportedWindowsRelease { get; set; }

        [JsonProperty("msiInformation")]
        public object MsiInformation { get; set; }

        /// <summary>
        /// Holds rules through the IRuleNew interface, so file system, registry and generic rules
        /// can be mixed in one list. Newtonsoft serializes each entry by its runtime type.
        /// </summary>
        [JsonProperty("rules")]
        public List<IRuleNew> Rules { get; set; }
    }
}
