using System.Net;
using System.Text.Json;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebDavPortal.Client.Helpers;

/// <summary>
/// Launches a feed-provided remote app by downloading its .rdp connection file so the user's
/// native RDP client opens the published app.
/// </summary>
public static class RemoteAppLauncher
{
    /// <summary>
    /// Shows an error toast instead of downloading when the feed gives no .rdp contents.
    /// </summary>
    public static async Task LaunchRemoteApp(this IJSRuntime js, FeedAppDto app)
    {
        if (string.IsNullOrEmpty(app.RdpContents))
        {
            await JsHelper.ToastError(js, string.Format(LocalizationHelper.Localize(typeof(RemoteAppLauncher), "ConnectionFileUnavailable"), WebUtility.HtmlEncode(app.Name)));
            return;
        }

        // Build a downloadable .rdp file client-side and click it, which triggers the
        // browser download.
        var contentsJs = JsonSerializer.Serialize(app.RdpContents);
        // JSON serialization turns both values into quoted JS literals, so quotes and newlines in
        // the app name or contents cannot break the script.
        var fileNameJs = JsonSerializer.Serialize($"{app.Name}.rdp");

        await js.InvokeVoidAsync(
            "eval",
            $"(function(){{" +
            $"var b=new Blob([{contentsJs}],{{type:'application/x-rdp'}});" +
            $"var u=URL.createObjectURL(b);" +
            $"var a=document.createElement('a');" +
            $"a.href=u;a.download={fileNameJs};" +
            $"document.body.appendChild(a);a.click();document.body.removeChild(a);" +
            $"URL.revokeObjectURL(u);" +
            $"}})();");
    }
}
