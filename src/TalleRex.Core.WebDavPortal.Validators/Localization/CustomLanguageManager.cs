/*
 * Serves FluentValidation's message templates from an embedded resource table; lookups ignore the
 * culture argument and use the current UI culture.
 */
using System.Globalization;
using System.Resources;
using FluentValidation.Resources;

namespace TalleRex.Core.WebDavPortal.Validators.Localization;

public class CustomLanguageManager : ILanguageManager
{
    public string GetString(string key, CultureInfo culture = null)
    {
        return CustomLanguageManagerResource.ResourceManager.GetString(key);
    }

    public bool Enabled { get; set; }
    public CultureInfo Culture { get; set; }
}
