using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.RegionalData;

/// <summary>
/// The states of a country, for the address forms' state selector; a country with none seeded gives an empty list.
/// </summary>
public class StatesController : IStatesController
{
    private readonly EnterpriseServerContext _db;

    public StatesController(EnterpriseServerContext db)
    {
        _db = db;
    }

    public List<State> GetStatesByCountryId(int countryId) =>
        ToStates(_db.States.Where(s => s.CountryID == countryId));

    /// <summary>
    /// Matches the code in any case: the selectors pass what the country list gave, callers may pass it typed.
    /// </summary>
    public List<State> GetStatesByCountryCode(string countryCode)
    {
        if (string.IsNullOrWhiteSpace(countryCode))
            return [];

        var upper = countryCode.Trim().ToUpperInvariant();
        return ToStates(_db.States.Where(s => s.Country.Code.ToUpper() == upper));
    }

    private static List<State> ToStates(IQueryable<StatesEntity> states) =>
        states.OrderBy(s => s.Name).Select(s => new State { Code = s.Code, Name = s.Name }).ToList();
}
