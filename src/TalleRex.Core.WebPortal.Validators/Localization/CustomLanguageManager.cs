/*
 * Provides FluentValidation's message text by looking up each key in the project's own resource
 * file.
 */
using System.Globalization;
using FluentValidation.Resources;

namespace TalleRex.Core.WebPortal.Validators.Localization;

public class CustomLanguageManager : ILanguageManager
{
    /// <summary>
    /// The culture argument is not passed on, so lookup follows the current thread's UI culture.
    /// </summary>
    public string? GetString(string key, CultureInfo? culture = null)
    {
        // Get the string from ResourceManager using the provided key
        return Localization.CustomLanguageManagerResource.ResourceManager.GetString(key);
    }

    public bool Enabled { get; set; }
    public CultureInfo Culture { get; set; }
}
