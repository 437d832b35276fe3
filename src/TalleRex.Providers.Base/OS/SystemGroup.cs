using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.OS
{
    /// <summary>A group of a server that a provider keeps for a hosting package (its Name is the group name).</summary>
    public class SystemGroup : ServiceProviderItem
    {
    }
}
