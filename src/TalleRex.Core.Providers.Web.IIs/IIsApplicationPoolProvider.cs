using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The application pools of the IIS server.
    /// </summary>
    public interface IIsApplicationPoolProvider
    {
        ApplicationPoolInfo[] GetAllApplicationPools();

        string[] GetApplicationPoolNames();
    }
}
