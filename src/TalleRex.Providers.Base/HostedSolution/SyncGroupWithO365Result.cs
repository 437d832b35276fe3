namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The outcome of syncing a panel security group to Microsoft 365: the directory object id of the
/// group (null when it was neither found nor created) and the messages of the member changes.
/// </summary>
public class SyncGroupWithO365Result
{
    public string? AzureObjectId { get; set; }
    public string[] ResultMessages { get; set; }
}
