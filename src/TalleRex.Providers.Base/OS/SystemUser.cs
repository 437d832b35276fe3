using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.OS
{
    /// <summary>A user account of a server that a provider keeps for a hosting package (its Name is the user name).</summary>
    public class SystemUser : ServiceProviderItem
    {
    }
}
