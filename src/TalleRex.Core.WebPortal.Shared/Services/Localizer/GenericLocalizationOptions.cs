/*
 * Extends the standard localization options with one flag, UseGenericResources, which defaults to
 * true.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace TalleRex.Core.WebPortal.Shared.Services.Localizer
{
    public class GenericLocalizationOptions: LocalizationOptions
    {
        public bool UseGenericResources { get; set; } = true;
    }
}
