using System.IO;
using System.Linq;
using System.Text.Json;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.DataBase
{
    public partial class MigrationManager
    {
        private const string RegionalDataResource = "TalleRex.EnterpriseServer.DataBase.RegionalData.json";

        /// <summary>
        /// Adds the ISO 3166-1 countries, with the address rules of the few that have them and the states of those whose
        /// address forms ask for one, from the data file that ships in this assembly. Saved by the caller.
        /// </summary>
        private void SeedRegionalData()
        {
            if (_db.Countries.Any())
                return;

            using var stream = typeof(MigrationManager).Assembly.GetManifestResourceStream(RegionalDataResource)
                ?? throw new InvalidDataException($"The resource {RegionalDataResource} is missing from the assembly.");
            var countries = JsonSerializer.Deserialize<RegionalCountry[]>(stream, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
                ?? [];

            foreach (var country in countries)
            {
                _db.Countries.Add(new CountriesEntity
                {
                    Code = country.Code,
                    Name = country.Name,
                    IsStateRequired = country.StateRequired,
                    IsPostalCodeRequired = country.PostalCodeRequired,
                    // The column is NOT NULL; the postal-code checks take an empty pattern as none.
                    PostalCodePattern = country.PostalCodePattern ?? "",
                    States = (country.States ?? []).Select(s => new StatesEntity { Code = s.Code, Name = s.Name }).ToList(),
                });
            }
        }

        private sealed record RegionalCountry(string Code, string Name, bool StateRequired, bool PostalCodeRequired,
            string? PostalCodePattern, RegionalState[]? States);

        private sealed record RegionalState(string Code, string Name);
    }
}
