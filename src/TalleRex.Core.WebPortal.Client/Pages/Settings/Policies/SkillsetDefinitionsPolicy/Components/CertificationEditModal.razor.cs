/*
 * Edits a certification in a modal dialog and saves it as a new or an existing record. At
 * initialization it loads the skillset definitions available to UserId. OpenDialog makes sure the
 * bound Certification has an assignments array and then shows the dialog. The skillset selector
 * reports changes through OnSkillsetAssignmentsChanged, which writes them straight onto the same
 * Certification object. OnOkClick validates that object, sends it to the controller, and then
 * notifies the parent and reloads the table.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;

public partial class CertificationEditModal : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = null!;

    [Parameter]
    public CertificationUi? Certification { get; set; }

    [Parameter]
    public ISimpleTable? Table { get; set; }

    [Parameter]
    public EventCallback<CertificationUi> OnCertificationUpdated { get; set; }

    [Parameter]
    public int UserId { get; set; }

    private ModalDialog? _modalDialog;
    private CertificationSkillsetsSelector? _skillsetsSelector;
    private SkillsetDefinitionSettingsUi[] _availableSkillsets;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        // The list is loaded only once per component instance, using the UserId value present at
        // that point, and is not refreshed when the dialog is reopened.
        _availableSkillsets = await SkillsetDefinitionsController.GetSkillsetDefinitions(UserId);
    }

    public async Task OpenDialog()
    {
        // Ensure SkillsetAssignments is initialized to prevent null issues
        if (Certification?.SkillsetAssignments is null && Certification is not null)
        {
            Certification.SkillsetAssignments = Array.Empty<CertificationSkillsetAssignmentUi>();
        }

        // _modalDialog is assigned from the markup, so the component must have rendered before
        // this is called.
        await _modalDialog.OpenDialog();
        _skillsetsSelector?.Reload();
        StateHasChanged();
    }

    private void OnSkillsetAssignmentsChanged(CertificationSkillsetAssignmentUi[] assignments)
    {
        if (Certification is not null)
        {
            // A null coming from the selector is stored as an empty array, so OnOkClick sees zero
            // assignments and rejects the save.
            Certification.SkillsetAssignments = assignments ?? Array.Empty<CertificationSkillsetAssignmentUi>();
        }
    }
    
    private async Task OnOkClick()
    {
        // The checks run in this order: no certification, then a blank name, then no skillsets.
        // The first one that fails shows a five-second error toast and returns without saving.
        if (Certification is null)
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<CertificationEditModal>(this, "No_Certification_Selected"), timeout: 5000);
            return;
        }

        if (string.IsNullOrWhiteSpace(Certification.Name))
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<CertificationEditModal>(this, "Certification_Name_Required"), timeout: 5000);
            return;
        }

        if (Certification.SkillsetAssignments is null || !Certification.SkillsetAssignments.Any())
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<CertificationEditModal>(this, "AtLeastOneSkillsetRequired"), timeout: 5000);
            return;
        }

        try
        {
            // An existing certification has a non-zero Id
            if (Certification is not null && Certification.Id != 0)
            {
                await SkillsetDefinitionsController.UpdateCertification(UserId, Certification);
            }
            else
            {
                var result = await SkillsetDefinitionsController.AddCertification(UserId, Certification);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CertificationEditModal>(this, "Certification_Updated_Successfully"), timeout: 5000);


            // The parent receives the same Certification instance that was sent to the controller.
            await OnCertificationUpdated.InvokeAsync(Certification);

            // Reload the table
            if (Table is not null)
            {
                await Table.Reload(true);
            }
        }
        catch (Exception ex)
        {
            // An exception from the save, the callback or the table reload is shown as an error
            // toast with its message.
            await JsHelper.ToastError(Js, ex.Message, timeout: 5000);
        }
    }
}
