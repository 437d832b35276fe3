/*
 * Supplies country and state lists and the default country by delegating to an
 * esRegionalDataController built from the countries, states and system controllers. Each call runs
 * on the thread pool through Task.Run, and the list results are turned into arrays after the
 * await.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.RegionalData;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esRegionalData
    {
        private readonly esRegionalDataController _base;

        public esRegionalData(ICountriesController countriesController, IStatesController statesController, ISystemController systemController)
        {
            _base = new esRegionalDataController(countriesController, statesController, systemController);
        }

        public async Task<Country[]> GetAllCountriesAsync()
        {
            return (await Task.Run(() =>
            {
                return _base.GetAllCountries();
            })).ToArray();
        }

        /// <summary>
        /// Looking up by countryId here or by countryCode below gives the same array type. A null
        /// controller result throws in ToArray instead of returning null, and an empty result gives
        /// an empty array.
        /// </summary>
        public async Task<State[]> GetStatesByCountryIdAsync(int countryId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetStatesByCountryId(countryId);
            })).ToArray();
        }

        public async Task<State[]> GetStatesByCountryCodeAsync(string countryCode)
        {
            return (await Task.Run(() =>
            {
                return _base.GetStatesByCountryCode(countryCode);
            })).ToArray();
        }

        /// <summary>
        /// Returns the controller's string unchanged, with no ToArray step.
        /// </summary>
        public async Task<string> GetDefaultCountryAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetDefaultCountry();
            });
        }
    }
}
