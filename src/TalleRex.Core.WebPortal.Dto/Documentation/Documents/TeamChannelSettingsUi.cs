/*
 * Holds settings for a team and one of its channels: their ids, display names and web URLs, a
 * drive and folder id, an access token, a flag named IsMe, state, change, control, parent and
 * access method strings, login and service settings, and client certificate data as a raw value, a
 * Base64 string and a password, all as plain settable properties.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Documents
{
    public class TeamChannelSettingsUi
    {
        public string TeamId { get; set; }
        public string TeamDisplayName { get; set; }
        public string TeamWebUrl { get; set; }
        public string ChannelId { get; set; }
        public string ChannelDisplayName { get; set; }
        public string ChannelWebUrl { get; set; }
        public string DriveId { get; set; }
        public string FolderId { get; set; }
        public string TeamAccessToken { get; set; }
        public bool IsMe { get; set; }
        public string State { get; set; }
        public string Changed { get; set; }
        public string ControlId { get; set; }
        public string ParentId { get; set; }
        public string MethodAccess { get; set; }
        public string LoginSettings { get; set; }
        public string MSCommonService { get; set; }
        public string ClientCertificate { get; set; }
        public string ClientCertificateBase64 { get; set; }
        public string ClientCertificatePassword { get; set; }
    }
}
