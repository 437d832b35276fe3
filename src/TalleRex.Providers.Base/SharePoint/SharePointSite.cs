using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.SharePoint
{
    /// <summary>A SharePoint site that a provider keeps for a hosting package (its Name is the site's).</summary>
    public class SharePointSite : ServiceProviderItem
    {
    }
}
