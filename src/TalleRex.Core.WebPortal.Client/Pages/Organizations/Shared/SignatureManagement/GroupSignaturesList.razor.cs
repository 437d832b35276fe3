/*
 * Lets the user build a list of email signatures: a chosen signature ID is fetched through the
 * signature controller and appended, rows ticked in the table are removed, and a signature can be
 * previewed in a modal dialog. Each change replaces SelectedSignatures with a new array, reports
 * it through SelectedSignaturesChanged, and reloads the table so it shows the updated list.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;
using System.Threading.Tasks;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public partial class GroupSignaturesList : ComponentBase
{
    [Parameter]
    public EventCallback<EmailSignatureUi[]> SelectedSignaturesChanged { get; set; }

    private int? _signatureId;
    private SimpleTable<EmailSignatureUi> _table;

    private bool _isLoading = false;
    private ModalDialog _dialogRef;

    private EmailSignatureUi _signature;

    private MailFormatUi _contentType = MailFormatUi.Html;

    [Inject]
    public IOrganizationSignatureController SignatureController { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public EmailSignatureUi[] SelectedSignatures { get; set; } = [];

    #region Actions

    /// <summary>
    /// Appends the fetched signature to a new array rather than changing the old one; a null or
    /// non-positive ID does nothing. Duplicates are not checked here, as IsButtonDisabled covers
    /// that case.
    /// </summary>
    private async Task AddSelection()
    {
        if (_signatureId is > 0)
        {
            var s = SelectedSignatures;
            var selectedSignature = await SignatureController.GetEmailSignatureById(_signatureId!.Value);
            SelectedSignatures = [.. s, selectedSignature];

            if (SelectedSignaturesChanged.HasDelegate)
                await SelectedSignaturesChanged.InvokeAsync(SelectedSignatures);

            _table?.Reload(true);
        }
    }

    /// <summary>
    /// Keeps every signature whose ID matches no row ticked in the table, so [1, 2, 3] with 2
    /// ticked becomes [1, 3].
    /// </summary>
    private async Task RemoveSelection()
    {
        // Copy the list to create a new instance
        SelectedSignatures = [.. SelectedSignatures
            .Where(x => _table.Selected.All(y => y.ID != x.ID))];

        if (SelectedSignaturesChanged.HasDelegate)
            await SelectedSignaturesChanged.InvokeAsync(SelectedSignatures);

        _table?.Reload(true);
    }

    #endregion

    #region Download and fill template with data

    /// <summary>
    /// Sets _isLoading around the fetch; a non-positive ID keeps the previously loaded _signature.
    /// </summary>
    private async Task DownloadSignature(int signatureId)
    {
        _isLoading = true;
        if (signatureId > 0)
        {
            _signature = await SignatureController.GetEmailSignatureById(signatureId);
        }
        _isLoading = false;

        await Task.CompletedTask;
    }

    #endregion

    #region Actions
    /// <summary>
    /// Opens the dialog before fetching so it appears while content loads; nothing happens when the
    /// dialog reference is unset.
    /// </summary>
    private async Task ShowSignature(int signatureId)
    {
        if (_dialogRef is not null)
        {
            _dialogRef?.OpenDialog();
            await DownloadSignature(signatureId);
        }
    }

    /// <summary>
    /// Any format other than Html shows the plain text, and a null signature yields an empty
    /// string.
    /// </summary>
    private string GetSignatureContent()
        => _contentType != MailFormatUi.Html
            ? $"{_signature?.Text}"
            : $"{_signature?.Html}";

    /// <summary>
    /// Disables adding when the ID is 0 or is already in the selection.
    /// </summary>
    private bool IsButtonDisabled()
    {
        if (_signatureId is 0)
        {
            return true;
        }

        if (SelectedSignatures.Any(s => s.ID == _signatureId))
        {
            return true;
        }

        return false;
    }
    #endregion
}
