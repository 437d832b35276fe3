using System.Globalization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebDavPortal.Client.Helpers;

public static class CultureExtensions
{
    /// <summary>
    /// Reads the locale from the browser and sets it as the current culture.
    /// </summary>
    /// <param name="jsRuntime">The IJSRuntime where the locale is retrieved.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public static async Task GetDefaultCulture(this IJSRuntime jsRuntime)
    {
        // A null result leaves the current culture unchanged.
        var result = await jsRuntime.InvokeAsync<string?>("culture.get");
        SetCulture(result);
    }

    /// <summary>
    /// Tells the browser to use the given culture and sets the returned locale as the current culture.
    /// </summary>
    /// <param name="jsRuntime">The IJSRuntime where the locale is retrieved.</param>
    /// <param name="culture">The culture.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public static async Task SetDefaultCulture(this IJSRuntime jsRuntime, CultureInfo culture)
    {
        var result = await jsRuntime.InvokeAsync<string?>("culture.set", culture.Name);
        SetCulture(result);
    }

    /// <summary>
    /// Sets the current culture.
    /// </summary>
    /// <param name="result">The result.</param>
    private static void SetCulture(string? result)
    {
        if (result is null)
        {
            return;
        }

        // An unknown culture name makes this constructor throw CultureNotFoundException, which
        // reaches the caller.
        var culture = new CultureInfo(result);

        // The defaults are set rather than the current thread's culture so that threads and async
        // continuations created afterwards also pick it up.
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
}
