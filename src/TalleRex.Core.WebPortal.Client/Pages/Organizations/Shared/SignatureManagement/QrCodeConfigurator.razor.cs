/*
 * Builds a checklist of QR code fields from the supplied field names and marks those already named
 * in a comma-separated selection string. It also fills the signature's QR colors with black and
 * white hex defaults when they are empty. OpenDialog shows the modal, and OnOkClicked joins the
 * checked names back into a comma-separated string for the OkCliked callback.
 */
using System.Drawing;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public class QrCodeFieldItem
{
    public string? Name { get; set; }

    public bool Selected { get; set; }
}

public partial class QrCodeConfigurator : ComponentBase
{
    [Parameter]
    public string[]? AvailableFields { get; set; }

    [Parameter]
    public string? SelectedFields { get; set; }

    [Parameter]
    public EventCallback<string> OkCliked { get; set; }

    [Parameter]
    public EmailSignatureUi? Signature { get; set; }

    private static readonly Color DefaultPrimaryColor = Color.Black;

    private static readonly Color DefaultSecondaryColor = Color.White;

    private QrCodeFieldItem[] _qrCodeFields = [];

    protected override void OnInitialized()
    {
        // If either parameter is missing, nothing is set up and the checklist stays empty, so
        // confirming would pass an empty string.
        if (AvailableFields == null || Signature is null)
        {
            return;
        }

        if (string.IsNullOrEmpty(Signature.QrCodeColor))
        {
            Signature.QrCodeColor = ToHex(DefaultPrimaryColor);
        }

        if (string.IsNullOrEmpty(Signature.QrCodeSecondaryColor))
        {
            Signature.QrCodeSecondaryColor = ToHex(DefaultSecondaryColor);
        }

        // Entries are trimmed, so "Phone, Fax" still checks "Fax"; a null selection checks
        // nothing. Matching is case-sensitive, so "fax" does not check "Fax".
        string[] selected =
            SelectedFields?.Split(',').Select(s => s.Trim()).ToArray() ?? [];

        foreach (string field in AvailableFields)
        {
            _qrCodeFields = _qrCodeFields.Append(new QrCodeFieldItem
            {
                Name = field,
                Selected = Array.Exists(selected, s => s.Equals(field, StringComparison.InvariantCulture))
            }).ToArray();
        }

        base.OnInitialized();
    }

    private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog? _modalDialog;

    public async Task OnOkClicked()
    {
        await OkCliked.InvokeAsync(


            string.Join(",", _qrCodeFields.Where(s => s.Selected).Select(s => s.Name ?? string.Empty)));
    }

    public async Task OpenDialog()
    {
        // The dialog reference exists only after the component has rendered; before that, opening
        // does nothing.
        if (_modalDialog is null)
        {
            return;
        }

        await _modalDialog.OpenDialog();
    }

    /// <summary>
    /// Gives six uppercase hex digits with no leading '#' and no alpha, e.g. Color.White gives
    /// "FFFFFF" and Color.Black gives "000000".
    /// </summary>
    private static string ToHex(Color color) => $"{color.R:X2}{color.G:X2}{color.B:X2}";
}
