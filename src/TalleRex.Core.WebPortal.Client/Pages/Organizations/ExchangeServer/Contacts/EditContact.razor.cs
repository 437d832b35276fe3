/*
 * Shared frame for the contact edit pages, generic over the editor model that the hosting page
 * passes in. It renders a tab for each EditTabs value except None, and each tab links to the
 * settings or mail flow page with the contact id in the query. On submit it shows a spinner and
 * lets the host copy values into the model. It validates only when asked, calls the host's
 * OnValidSubmit, and returns to the contacts list when the save-and-exit button was used.
 */
#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts;

[Authorize]
public partial class EditContact<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TEditorModel>
{
    [Parameter] public int PackageId { get; set; }

    [Parameter] public int OrgItemId { get; set; }

    [Parameter] public int ContactId { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public EditTabs CurrentTab { get; set; }
    
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = default!;

    [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }
    [Parameter] public EventCallback OnPopulateModel { get; set; }

    /// <summary>
    /// When false, IsValid returns true without running the form's validators.
    /// </summary>
    [Parameter] public bool ValidationRequired { get; set; }

    [Parameter] public string? PageTitle { get; set; }

    [Parameter] public TEditorModel? Model { get; set; }

    /// <summary>
    /// Rebuilt on each call; only the tab equal to CurrentTab is marked active.
    /// </summary>
    private NavTabItem[] GetNavigationTabs() => (from tab in Enum.GetValues<EditTabs>()
        where tab != EditTabs.None
        select new NavTabItem
        {
            Text = LocalizationHelper.Localize(tab), IsActive = tab == CurrentTab, Url = GetTabPage(tab)
        }).ToArray();

    private string GetTabPage(EditTabs tab)
    {
        var control = GetControl(tab);

        return UrlInfo.BuildUrl(control, packageId: PackageId, orgItemId: OrgItemId,
            queryParams: new QueryParams
                { { QueryParam.Id, ContactId.ToString(CultureInfo.InvariantCulture) } });
    }

    /// <summary>
    /// Only General maps to the settings page; every other value, None included, maps to the mail
    /// flow page.
    /// </summary>
    private static Control GetControl(EditTabs currentTab)
    {
        if (currentTab == EditTabs.General)
            return Control.SpaceExchangeServer_ContactSettings;

        return Control.SpaceExchangeServer_ContactMailflow;
    }

    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _editForm = null!;

    private SubmitButtonsPanel _submitButtons = null!;

    private bool _isUpdating;

    private async Task HandleSubmit(EditContext editContext)
    {
        // The spinner handle is disposed asynchronously when the method leaves by any path,
        // including an exception.
        await using var spinner = await JsHelper.ShowSpinner(JS);

        // Runs before validation so that the validators check the values the host has just copied
        // into the model.
        if (OnPopulateModel.HasDelegate) await OnPopulateModel.InvokeAsync();

        if (await IsValid())
        {
            if (OnValidSubmit.HasDelegate)
            {
                _isUpdating = true;
                // _isUpdating drives which button shows loading; it is reset even if the callback
                // throws.
                try
                {
                    await OnValidSubmit.InvokeAsync(editContext);
                }
                finally
                {
                    _isUpdating = false;
                }
            }

            // Checked even when no OnValidSubmit handler is set; if the handler throws, the
            // exception leaves the method and no navigation happens.
            if (_submitButtons.IsSaveAndExitSubmit)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Contacts,
                    packageId: PackageId,
                    orgItemId: OrgItemId));
            }
        }
    }

    private async Task<bool> IsValid()
    {
        if (!ValidationRequired) return true;

        return await _editForm.Validate();
    }
}
