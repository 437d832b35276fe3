using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.EnterpriseServer.Code.RegionalData;

/// <summary>
/// Service that esRegionalDataController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface ICountriesController
{
    List<Country> GetAllCountries();

    string GetDefaultCountry();
}
