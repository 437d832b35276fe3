/*
 * Sealed pair of file manager settings: an optional list of editable extensions and a switch for
 * IIS request filtering.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public sealed class FileManagerSettingsUi
    {
        public string? EditableExtensions { get; set; }
        public bool DisableIISRequestFiltering { get; set; }
    }
}
