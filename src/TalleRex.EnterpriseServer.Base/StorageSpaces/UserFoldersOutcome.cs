using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// The cloud folders of a user split into those that resolved and those whose mapped drive gave an error.
/// </summary>
public class UserFoldersOutcome
{
    public List<SystemFile> Folders { get; set; }
    public List<SystemFile> Errors { get; set; }
}
