/*
 * Provides a generic page shell for editing one disclaimer, with the actual save left to the
 * caller through OnValidSubmit. For navigation it builds one tab item per EditTabs value except
 * Disclaimers, and each tab links to the settings or users page for the same disclaimer. On submit
 * it shows a spinner and awaits the caller's callback, turning any exception into an error toast.
 * When the save-and-exit button started the submit, it then navigates to the page built from
 * RedirectControl.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class EditDisclaimer<TEditorModel> : ComponentBase
{
    private bool _isLoading;
    private bool _isUpdating;
    private SubmitButtonsPanel? _submitButtons;
    [Parameter] public int DisclaimerId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public TEditorModel? Model { get; set; }
    [Parameter] public Control RedirectControl { get; set; }
    [Parameter] public Control SettingsControl { get; set; }
    [Parameter] public Control UsersControl { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public EditTabs CurrentTab { get; set; }
    [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;

        await base.OnInitializedAsync();

        _isLoading = false;
    }

    private async Task HandleSubmit(EditContext editContext)
    {
        _isUpdating = true;
        // The flag is read before any await, so it reflects the button that started this submit.
        var saveExitSubmit = _submitButtons!.IsSaveAndExitSubmit;
        // The spinner is disposed when the method exits, whether the callback succeeded, threw or
        // was never registered.
        await using var spinner = await JsHelper.ShowSpinner(Js);

        // Without a delegate nothing is saved and no redirect happens.
        if (OnValidSubmit.HasDelegate)
            try
            {
                await OnValidSubmit.InvokeAsync(editContext);
                // The redirect runs only after the callback completes without throwing, so a
                // failed save keeps the user on the page.
                if (saveExitSubmit) RedirectBack();
            }
            catch (Exception ex)
            {
                // The exception is shown and not rethrown, so the reset of _isUpdating below still
                // runs.
                await ErrorHelper.ToastError(Js, ex);
            }

        _isUpdating = false;
    }

    private void RedirectBack()
    {
        var url = UrlInfo.BuildUrl(RedirectControl, UserId, PackageId, OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    private Control GetControl(EditTabs currentTab)
    {
        // Every tab other than Users, including Disclaimers, maps to SettingsControl.
        return currentTab switch
        {
            EditTabs.Users => UsersControl,
            _ => SettingsControl
        };
    }

    private string GetTabPage(EditTabs tab)
    {
        var control = GetControl(tab);

        // The user id is passed as null here, unlike in RedirectBack. The disclaimer id travels as
        // the Id query parameter and is formatted with the invariant culture, so 42 becomes "42"
        // in any locale.
        return UrlInfo.BuildUrl(control,
            null,
            PackageId,
            OrgItemId,
            new QueryParams { { QueryParam.Id, DisclaimerId.ToString(CultureInfo.InvariantCulture) } }
        );
    }

    private NavTabItem[] GetNavigationTabs()
    {
        // Tabs appear in enum declaration order, and IsActive marks only the one equal to
        // CurrentTab.
        return Enum.GetValues<EditTabs>()
            .Where(x => x != EditTabs.Disclaimers)
            .Select(x => new NavTabItem
            {
                Text = LocalizationHelper.Localize(x),
                IsActive = x == CurrentTab,
                Url = GetTabPage(x)
            })
            .ToArray();
    }
}
