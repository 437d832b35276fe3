/*
 * Generic Blazor base for the public folder edit pages, wrapping a page-specific model with a tab
 * bar and a shared submit flow. The tabs come from the PublicFolderTabs values. Each tab links,
 * through UrlInfo, to the page for that tab with the folder id in the query. When mail-enabled
 * features are hidden, only the General tab remains. On submit it shows a spinner and lets the
 * page fill its model through OnPopulateModel. It then validates the form if ValidationRequired is
 * set and hands the edit context to OnValidSubmit. After that it returns to the folder list if the
 * save-and-exit button was used. The form and buttons-panel fields are read during submit but not
 * assigned in this code.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders;

// Base component for all public folder edit pages
// ReSharper disable once ClassNeverInstantiated.Global
// ReSharper disable once TypeParameterCanBeVariant
public partial class EditPublicFolder<TEditorModel> : ComponentBase
{
    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public int? PublicFolderId { get; set; }

    [Parameter, EditorRequired]
    public bool MailEnabledVisible { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    public IPublicFoldersController Controller { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; }

    [Parameter, EditorRequired]
    public TEditorModel Model { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public PublicFolderTabs CurrentTab { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter]
    public bool HideSaveButtons { get; set; }

    [Parameter]
    public EventCallback OnPopulateModel { get; set; }

    /// <summary>
    ///     Indicate of client side model state should be valid
    /// </summary>
    [Parameter]
    public bool ValidationRequired { get; set; }


    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// General and EmailAddresses have their own pages; every other value falls through to the mail
    /// flow page.
    /// </summary>
    private static Control GetControl(PublicFolderTabs currentTab) => currentTab switch
    {
        PublicFolderTabs.General => Control.SpaceExchangeServer_PublicFolderSettings,
        PublicFolderTabs.EmailAddresses => Control.SpaceExchangeServer_PublicFolderAddresses,
        _ => Control.SpaceExchangeServer_PublicFolderMailflow
    };

    private string GetTabPage(PublicFolderTabs tab)
    {
        var control = GetControl(tab);
        // When PublicFolderId is null, the Id query parameter is given a null value.
        return UrlInfo.BuildUrl(
            control,
            null,
            PackageId,
            OrgItemId,
            new QueryParams { { QueryParam.Id, PublicFolderId?.ToString(CultureInfo.InvariantCulture) } }
        );
    }

    private NavTabItem[] GetNavigationTabs()
    {
        // The member with value 0 is dropped here, so it never appears as a tab.
        var sourceValues = Enum.GetValues<PublicFolderTabs>().Where(x => x != 0);
        // With mail features hidden, only General is kept and the address and mail flow tabs
        // disappear.
        if (!MailEnabledVisible)
            sourceValues = sourceValues.Where(t => t == PublicFolderTabs.General);

        // A tab is marked active only when it equals CurrentTab; ToArray evaluates the filtered
        // sequence once.
        return sourceValues.Select(x => new NavTabItem
        {
            Text = LocalizationHelper.Localize(x),
            IsActive = x == CurrentTab,
            Url = GetTabPage(x)
        }).ToArray();
    }

    private void RedirectToList()
    {
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_PublicFolders, null, PackageId, OrgItemId),
            replace: false, forceLoad: false);
    }

    private async Task SubmitChanges(EditContext editContext)
    {
        _updating = true;
        // Read before any await, from the buttons panel, to decide at the end whether to leave the
        // page.
        var saveExitSubmit = _buttonsPanel.IsSaveAndExitSubmit;
        // ReSharper disable once PossiblyIncompleteUsingStatement
        await using (var spinner = await JsHelper.ShowSpinner(Js))
        {
            // Runs before validation so the page can copy its values into the model first and have
            // them checked.
            if (OnPopulateModel.HasDelegate)
                await OnPopulateModel.InvokeAsync();

            // With ValidationRequired false, the form is not validated here and OnValidSubmit runs
            // directly.
            if (ValidationRequired && !await _form.Validate())
            {
                _updating = false;
                return;
            }

            if (OnValidSubmit.HasDelegate)
                await OnValidSubmit.InvokeAsync(editContext);

            _updating = false;

            // The redirect happens only after OnValidSubmit has finished and only for
            // save-and-exit; a plain save stays on the page.
            if (saveExitSubmit)
                RedirectToList();
        }
    }
    /// <summary>
    /// Read in SubmitChanges, so it must refer to a rendered panel by the time a submit happens.
    /// </summary>
    private SubmitButtonsPanel _buttonsPanel;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form;
    private bool _updating;
}
