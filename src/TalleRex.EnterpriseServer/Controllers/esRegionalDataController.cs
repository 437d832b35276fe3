using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Code.RegionalData;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esRegionalData: holds the services that esRegionalData hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esRegionalDataController
{
    private readonly ICountriesController _countriesController;
    private readonly IStatesController _statesController;
    private readonly ISystemController _systemController;

    public esRegionalDataController(ICountriesController countriesController, IStatesController statesController, ISystemController systemController)
    {
        _countriesController = countriesController;
        _statesController = statesController;
        _systemController = systemController;
    }

    public List<Country> GetAllCountries() => _countriesController.GetAllCountries();

    public List<State> GetStatesByCountryId(int countryId) => _statesController.GetStatesByCountryId(countryId);

    public List<State> GetStatesByCountryCode(string countryCode) => _statesController.GetStatesByCountryCode(countryCode);

    public string GetDefaultCountry() => _countriesController.GetDefaultCountry();
}
