/*
 * Base component for the public folder edit tabs. Initialization loads the folder's general
 * settings and whether mail-enabling is visible for the package, copies the mail-enabled flag, and
 * then calls the InitializeAsync hook for derived tabs. DoAction runs a change as a background
 * action under a modal spinner. It then repeats the whole initialization, so the tab shows fresh
 * data.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders.Tabs;

public class EditPublicFolderBase : ComponentBase
{
    protected EditPublicFolderBase()
    {
    }

    /// <summary>
    /// True for the span of OnInitializedAsync, including the reload that DoAction triggers.
    /// </summary>
    protected bool Loading { get; set; }

    /// <summary>
    /// True while DoAction runs. It is reset after the catch, so a failed action also clears it.
    /// </summary>
    protected bool Updating { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int PublicFolderId { get; set; }

    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    public IPublicFoldersController Controller { get; set; } = null!;

    [Inject]
    public IInnerJS<EditMailboxBase> Js { get; set; } = null!;

    public bool MailEnabledVisible { get; set; }

    public bool MailEnabled { get; set; }

    public PublicFolderUi? Model { get; set; } = null;

    protected override async Task OnInitializedAsync()
    {
        Loading = true;

        try
        {
            // If any step in this block throws, the later steps are skipped and the error is shown
            // as a toast. Loading is still cleared afterwards.
            Model = await Controller.GetGeneralSettings(OrgItemId, PublicFolderId);

            MailEnabledVisible = await Controller.MailEnabledVisible(PackageId);

            // MailEnabled is a separate copy of the loaded flag and is refreshed on every reload.
            MailEnabled = Model.MailEnabled;

            await InitializeAsync();

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        Loading = false;
    }

    /// <summary>
    /// Hook for derived tabs, called once Model and the mail-enabled values are set. The default
    /// does nothing.
    /// </summary>
    protected virtual async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }

    protected async Task DoAction(Func<Task> ruleAction, string initMessage, string successMessage)
    {
        Updating = true;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js, modal: true);

            // execute background action
            await BackgroundActions.RunActionAsync(ruleAction, initMessage, successMessage);

            // Running initialization again reloads Model after the action, so the tab reflects the
            // saved state. The spinner stays up until this block ends.
            await OnInitializedAsync();

            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        Updating = false;
    }
}
