/*
 * Describes an application pool as text for name, user name, identity type, managed runtime
 * version, pipeline mode and state, plus an auto-start flag; every string starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Database
{
    public class ApplicationPoolUserInfoUi
    {
        public string Name { get; set; } = string.Empty;
        public bool AutoStart { get; set; }
        public string UserName { get; set; } = string.Empty;
        public string IdentityType { get; set; } = string.Empty;
        public string ManagedRuntimeVersion { get; set; } = string.Empty;
        public string ManagedPipelineMode { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
    }
}
