using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class ClientSettings
{
    /// <summary>
    /// The inverse of GetValueFromString: a bool is stored as "1" or "0", any other value as its invariant-culture
    /// text; null stays null (an unset setting).
    /// </summary>
    private static string? GetStringValue<T>(T value) => value switch
    {
        null => null,
        bool flag => flag ? "1" : "0",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    };
}
