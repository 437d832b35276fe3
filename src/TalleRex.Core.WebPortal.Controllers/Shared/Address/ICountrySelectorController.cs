namespace TalleRex.Core.WebPortal.Controllers.Shared.Address
{

    using TalleRex.Core.WebPortal.Dto.Shared.Address;

    /// <summary>
    /// Actions of the WebPortal server's CountrySelectorController, called by the client through its proxy.
    /// </summary>
    public interface ICountrySelectorController
    {
        Task<CountryUi[]> GetAllCountries();

        Task<string> GetDefaultCountry();
    }
}
