/*
 * Maps a full Intune mobile app returned by Graph, putting common metadata and Win32-style install
 * fields in one flat class for Newtonsoft.Json. Nested parts are typed with DetectionRule,
 * InstallExperience, MimeContent, Rule, ReturnCode and MinimumSupportedOperatingSystem. Fields
 * whose JSON shape varies are typed dynamic and arrive as Json.NET tokens. A field missing from
 * the response keeps its default: null for references, and 0 or false for value types.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{

    public class IntuneAppApi
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        /// <summary>
        /// Typed as Guid, so an id that is not in GUID form makes deserialization throw.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("publisher")]
        public string Publisher { get; set; }
        [JsonProperty("largeIcon")]
        public MimeContent LargeIcon { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the offset Graph sends with each timestamp.
        /// </summary>
        [JsonProperty("createdDateTime")]
        public DateTimeOffset CreatedDateTime { get; set; }
        [JsonProperty("lastModifiedDateTime")]
        public DateTimeOffset LastModifiedDateTime { get; set; }
        [JsonProperty("isFeatured")]
        public bool IsFeatured { get; set; }
        [JsonProperty("privacyInformationUrl")]
        public string PrivacyInformationUrl { get; set; }
        [JsonProperty("informationUrl")]
        public string InformationUrl { get; set; }
        [JsonProperty("owner")]
        public string Owner { get; set; }
        [JsonProperty("developer")]
        public string Developer { get; set; }
        [JsonProperty("notes")]
        public string Notes { get; set; }
        /// <summary>
        /// Holds a numeric upload state, unlike PublishingState, which stays a string.
        /// </summary>
        [JsonProperty("uploadState")]
        public int UploadState { get; set; }
        [JsonProperty("publishingState")]
        public string PublishingState { get; set; }
        [JsonProperty("isAssigned")]
        public bool IsAssigned { get; set; }
        [JsonProperty("roleScopeTagIds")]
        public List<string> RoleScopeTagIds { get; set; }
        [JsonProperty("dependentAppCount")]
        public int DependentAppCount { get; set; }
        [JsonProperty("supersedingAppCount")]
        public int SupersedingAppCount { get; set; }
        [JsonProperty("supersededAppCount")]
        public int SupersededAppCount { get; set; }
        /// <summary>
        /// CommittedContentVersion, FileName and Size describe the uploaded package content as
        /// Graph reports it.
        /// </summary>
        [JsonProperty("committedContentVersion")]
        public string CommittedContentVersion { get; set; }
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        /// <summary>
        /// Typed as long so package sizes above the int limit of 2,147,483,647 bytes still fit.
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }
        [JsonProperty("installCommandLine")]
        public string InstallCommandLine { get; set; }
        [JsonProperty("uninstallCommandLine")]
        public string UninstallCommandLine { get; set; }
        [JsonProperty("applicableArchitectures")]
        public string ApplicableArchitectures { get; set; }
        /// <summary>
        /// Dynamic fields hold whatever JSON value Graph returns, such as a string, a number or an
        /// object, and stay null when the field is absent. Callers must check the runtime shape
        /// before using them.
        /// </summary>
        [JsonProperty("allowedArchitectures")]
        public dynamic? AllowedArchitectures { get; set; }
        [JsonProperty("minimumFreeDiskSpaceInMB")]
        public dynamic? MinimumFreeDiskSpaceInMB { get; set; }
        [JsonProperty("minimumMemoryInMB")]
        public dynamic? MinimumMemoryInMB { get; set; }
        [JsonProperty("minimumNumberOfProcessors")]
        public dynamic? MinimumNumberOfProcessors { get; set; }
        [JsonProperty("minimumCpuSpeedInMHz")]
        public dynamic? MinimumCpuSpeedInMHz { get; set; }
        [JsonProperty("msiInformation")]
        public dynamic? MsiInformation { get; set; }
        [JsonProperty("setupFilePath")]
        public string SetupFilePath { get; set; }
        [JsonProperty("minimumSupportedWindowsRelease")]
        public string MinimumSupportedWindowsRelease { get; set; }
        [JsonProperty("displayVersion")]
        public string DisplayVersion { get; set; }
        [JsonProperty("allowAvailableUninstall")]
        public bool AllowAvailableUninstall { get; set; }
        [JsonProperty("activeInstallScript")]
        public dynamic? ActiveInstallScript { get; set; }
        [JsonProperty("activeUninstallScript")]
        public dynamic? ActiveUninstallScript { get; set; }
        [JsonProperty("minimumSupportedOperatingSystem")]
        public MinimumSupportedOperatingSystem MinimumSupportedOperatingSystem { get; set; }
        [JsonProperty("detectionRules")]
        public List<DetectionRule> DetectionRules { get; set; }
        /// <summary>
        /// Elements typed as object come back as Json.NET objects, so each requirement rule keeps
        /// its raw JSON shape.
        /// </summary>
        [JsonProperty("requirementRules")]
        public List<object>?  RequirementRules { get; set; }
        [JsonProperty("rules")]
        public List<Rule> Rules { get; set; }
        [JsonProperty("installExperience")]
        public InstallExperience InstallExperience { get; set; }
        [JsonProperty("returnCodes")]
        public List<ReturnCode> ReturnCodes { get; set; }
        /// <summary>
        /// Declared nullable, so null is an expected value here when Graph omits these fields.
        /// </summary>
        [JsonProperty("manifestHash")]
        public string? ManifestHash { get; set; }
        [JsonProperty("packageIdentifier")]
        public string? PackageIdentifier { get; set; }
    }
}
