namespace TalleRex.Core.WebPortal.Controllers.Shared.Address
{

    using TalleRex.Core.WebPortal.Dto.Shared.Address;

    /// <summary>
    /// Actions of the WebPortal server's StateSelectorController, called by the client through its proxy.
    /// </summary>
    public interface IStateSelectorController
    {
        Task<StateUi[]> GetStatesByCountryCode(string countryCode);
    }
}
