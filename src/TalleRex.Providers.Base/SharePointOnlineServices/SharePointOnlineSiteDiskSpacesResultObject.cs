using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.SharePointOnlineServices;

/// <summary>
/// A result carrying the disk space of each site collection of an organization.
/// </summary>
public class SharePointOnlineSiteDiskSpacesResultObject : ResultObject
{
    public SharePointOnlineSiteDiskSpace[] Value { get; set; }
}
