using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.OS
{
    /// <summary>The home folder of a hosting package on a server (its Name is the folder's full path).</summary>
    public class HomeFolder : ServiceProviderItem
    {
    }
}
