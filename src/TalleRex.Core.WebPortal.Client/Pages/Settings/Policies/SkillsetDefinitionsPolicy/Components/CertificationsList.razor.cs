/*
 * Lets a user manage the certifications of the user chosen by the query string. It shows them in a
 * table, opens an edit modal for creating or editing, and deletes entries after a yes/no prompt.
 * The table reloads after each change. Controller errors are shown as error toasts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;

public partial class CertificationsList : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }

    /// <summary>
    /// Read from the "userId" query-string parameter; every controller call uses it to pick the
    /// user.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get;set; }

    private SimpleTable<CertificationUi> _table;
    private CertificationEditModal _editModal;
    /// <summary>
    /// Set before each OpenDialog call: a new blank object for create, or the record fetched by id
    /// for edit.
    /// </summary>
    private CertificationUi _selectedCertification;

    private async Task CreateCertification()
    {
        _selectedCertification = new CertificationUi();
        await _editModal?.OpenDialog();
    }

    private async Task DeleteCertification(int id)
    {
        try
        {
            // Delete, reload and success toast run only on a yes answer; a thrown error at any
            // step skips the rest and shows its message.
            if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize(this, "DeleteConfirm")))
            {
                await SkillsetDefinitionsController.DeleteCertification(UserId, id);
                await _table?.Reload(true);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "CertificationDeletedSuccessfully"));
            }
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message);
        }
    }

    private async Task EditCertification(int id)
    {
        try
        {
            _selectedCertification = await SkillsetDefinitionsController.GetCertification(UserId, id);
            await _editModal?.OpenDialog();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message);
        }
    }

    /// <summary>
    /// The certification argument is not used; the handler only reloads the table.
    /// </summary>
    private async Task OnCertificationUpdated(CertificationUi certification)
    {
        await _table?.Reload(true);
    }
}
