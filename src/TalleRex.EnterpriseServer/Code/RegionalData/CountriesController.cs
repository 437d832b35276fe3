using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

namespace TalleRex.EnterpriseServer.Code.RegionalData;

/// <summary>
/// The countries that MigrationManager seeds, for the address forms; open to anonymous callers (the portals call it
/// through RegionalDataNoSecure).
/// </summary>
public class CountriesController : ICountriesController
{
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _systemController;

    public CountriesController(EnterpriseServerContext db, ISystemController systemController)
    {
        _db = db;
        _systemController = systemController;
    }

    public List<Country> GetAllCountries() =>
        _db.Countries
            .OrderBy(c => c.Name)
            .Select(c => new Country
            {
                Code = c.Code,
                Name = c.Name,
                IsStateRequired = c.IsStateRequired,
                IsPostalCodeRequired = c.IsPostalCodeRequired,
                PostalCodePattern = c.PostalCodePattern,
            })
            .ToList();

    /// <summary>
    /// The country that the regional settings page saved, as the code of a known country; null when none is set, so
    /// that the forms leave the choice to the user.
    /// </summary>
    public string GetDefaultCountry()
    {
        var code = _systemController.GetSystemSettings(SystemSettings.RegionalSettings)?[SystemSettings.Country]?.Trim();
        if (string.IsNullOrEmpty(code))
            return null;

        var upper = code.ToUpperInvariant();
        return _db.Countries.Where(c => c.Code.ToUpper() == upper).Select(c => c.Code).FirstOrDefault();
    }
}
