/*
 * Groups a country object with language and culture strings; Country starts null until assigned.
 */
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class RegionalSettingsModel
    {
        public CountryUi Country { get; set; }

        public string Language { get; set; }

        public string Culture { get; set; }
    }
}
