/*
 * Shows the signature placeholder tags and copies a clicked tag to the clipboard with a localized
 * toast. The click also flags that tag in _availableVariables. A 700 ms timer then clears every
 * flag and re-renders, and the callback stops the timer so it fires once per start. The component
 * also opens the QR code configurator and stores the returned comma-separated field list on the
 * model.
 */
using System.Globalization;
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

using Timer = System.Timers.Timer;
#pragma warning disable BL0005 // Component parameter should not be set outside of its component
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public partial class SignatureContent : ComponentBase, IDisposable
{
    private string[] _variables =
    [
        "#PrimaryEmail#",
        "#ExternalEmail#",
        "#DisplayName#",
        "#FirstName#",
        "#LastName#",
        "#Company#",
        "#Phone#",
        "#MobilePhone#",
        "#HomePhone#",
        "#Fax#",
        "#StreetAddress#",
        "#City#",
        "#Country#",
        "#State#",
        "#PostalCode#",
        "#JobTitle#",
        "#Department#",
        "#Office#",
        "#LocationURL#",
        "#WebPage#",
        "#PhoneNumber1#",
        "#Extension1#",
        "#DirectPhone#",
        "#Extension2#",
        "#Custom1#",
        "#Custom2#",
        "#Custom3#",
        "#Custom4#",
        "#Custom5#",
        "#Custom6#",
        "#Custom7#",
        "#Custom8#",
        "#Custom9#",
        "#Custom10#"
    ];

    private Dictionary<string, bool> _availableVariables = [];
    private readonly Timer _timer = new(TimerInterval);

    private String[] _availableFields = [];

    private const int TimerInterval = 700;
    private const string QrCodeTag = "#QRCode#";

    protected override void OnInitialized()
    {
        // QR field names are the tags without '#', e.g. "#FirstName#" becomes "FirstName". This
        // runs before the QR tag is appended, so "#QRCode#" is never offered as a QR field.
        _availableFields = _variables.Select(v => v.Replace("#", string.Empty, StringComparison.InvariantCulture)).ToArray();
        _variables = _variables.Append(QrCodeTag).ToArray();
        // Every tag, including the QR tag, starts unflagged, and the keys match _variables one for
        // one.
        _availableVariables = _variables.ToDictionary(c => c, _ => false);
        // The handler is attached here, but the timer only runs after a tag is clicked.
        _timer.Elapsed += (_, _) => OnTimerCallback();
        base.OnInitialized();
    }

    private void OnTimerCallback()
    {
        _timer.Stop();
        // A new dictionary replaces the old one, so all flags are cleared together rather than
        // only the last clicked tag.
        _availableVariables = _variables.ToDictionary(c => c, _ => false);
        StateHasChanged();
    }

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Parameter]
    public EmailSignatureUi? Model { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    private async Task VariableClicked(string variable)
    {
        // The flag lets the markup show the tag as copied until the timer clears it. Setting
        // through the indexer adds a missing key instead of throwing.
        _availableVariables[variable] = true;
        await JsHelper.CopyToClipboard(Js, variable, false);

        // The localized text is a format string whose placeholder receives the copied tag.
        await JsHelper.ToastInfo(Js, string.Format(CultureInfo.InvariantCulture,
            LocalizationHelper.Localize<SignatureContent>(this, "Info.Copied"), variable), null, 5000);

        // The countdown starts only after both the copy and the toast calls have completed.
        _timer.Start();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            _timer.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Without a model, the configured field list is dropped.
    /// </summary>
    private void OnQrCodeConfigured(string qrCodeFields)
    {
        if (Model is null)
        {
            return;
        }

        Model.QrCodeFields = qrCodeFields;
    }

    private QrCodeConfigurator? _qrCodeConfigurator;

    private async Task ConfigureQrCodeFields()
    {
        if (_qrCodeConfigurator is null)
        {
            return;
        }

        await _qrCodeConfigurator.OpenDialog();
    }
}
