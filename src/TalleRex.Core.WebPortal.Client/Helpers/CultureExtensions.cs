/*
 * Asks the browser through JS interop either for its culture name or to store a given one, then
 * applies the name that comes back as the default culture and UI culture for threads created
 * afterwards.
 */
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class CultureExtensions
{
    public static async Task GetDefaultCulture(this IJSRuntime jsRuntime)
    {
        var result = await jsRuntime.InvokeAsync<string>("culture.get");
        SetCulture(result);
    }

    public static async Task SetDefaultCulture(this IJSRuntime jsRuntime, CultureInfo culture)
    {
        var result = await jsRuntime.InvokeAsync<string>("culture.set", culture.Name);
        SetCulture(result);
    }

    private static void SetCulture(string? result)
    {
        // A null reply leaves the existing defaults as they are; a name CultureInfo does not
        // recognise makes the constructor throw.
        if (result is null)
            return;

        var culture = new CultureInfo(result);
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
}
