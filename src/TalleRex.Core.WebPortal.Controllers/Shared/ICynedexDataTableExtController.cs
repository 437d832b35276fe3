namespace TalleRex.Core.WebPortal.Controllers.Shared
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Actions of the WebPortal server's CynedexDataTableExtController, called by the client through its proxy.
    /// </summary>
    public interface ICynedexDataTableExtController
    {
        Task<int> GetItemsPerPageUserSetting();
    }
}
