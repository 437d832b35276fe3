/*
 * Loads the client settings of one RDS collection, selected by ids from the query string, and
 * shows them for editing inside a shared edit shell. On initialization the model comes from the
 * injected controller, and a spinner stands in for the settings form until it arrives. The shell
 * receives the ids, the model and the submit callback. A valid submit sends the model to the
 * controller, shows a success toast and reloads the model. A failed save shows an error toast and
 * rethrows.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/rds/collections/edit/client-settings")]
public class ClientSettingsTab : ComponentBase
{
    [Inject]
    protected IRdsSettingsController Controller { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;
    
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "collectionId")]
    public int CollectionId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    
    /// <summary>
    /// Starts true so that the first render, which can happen before the awaited load finishes,
    /// shows the spinner instead of the empty placeholder model.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Starts as an empty instance so the shell has a non-null model before loading. LoadData
    /// replaces the whole instance, so the next render passes a new reference.
    /// </summary>
    private EditCollectionClientSettingsUi Model { get; set; } = new EditCollectionClientSettingsUi();
    
    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        await LoadData();
        _isLoading = false;
        await base.OnInitializedAsync();
    }
    
    private async Task LoadData()
    {
        Model = await Controller.GetCollectionClientSettings(OrgItemId, CollectionId);
    }
    
    private async Task DoSubmit()
    {
        try
        {
            // The spinner is disposed when the try block ends, including when an exception leaves
            // it, so it is hidden before the error toast in the catch runs.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await Controller.UpdateCollectionClientSettings(Model);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<ClientSettingsTab>(this, "Message_SaveCollectionSettingsSuccess"));
            // The model is reloaded after the update so the form shows what the controller
            // returns, not only what was typed.
            await LoadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<ClientSettingsTab>(this, "Message_SaveCollectionSettingsFailed"));
            // Rethrown after the toast so the editor's submit sees the failure and stays on the page.
            throw;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Edit<EditCollectionClientSettingsUi>>(0);
        builder.AddComponentParameter(1, "AccountId", AccountId);
        builder.AddComponentParameter(2, "CollectionId", CollectionId);
        builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "ActiveTab", EditTab.ClientSettings);
        builder.AddComponentParameter(6, "ShowSaveButton", true);
        builder.AddComponentParameter(7, "Model", Model);
        // Passed as the shell's OnValidSubmit callback. DoSubmit ignores the EditContext argument.
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, DoSubmit));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
        {
            // While loading, only the spinner is rendered, and the return skips the settings form.
            if (_isLoading)
            {
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "rcst-spinner");
                content.OpenComponent<Spinner>(13);
                content.AddComponentParameter(14, "DisplayLabel", true);
                content.CloseComponent();
                content.CloseElement();
                return;
            }

            // The form edits only Model.CustomSettings, while the shell holds the whole Model that
            // DoSubmit saves.
            content.OpenComponent<ClientSettings>(15);
            content.AddComponentParameter(16, "Model", Model.CustomSettings);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
