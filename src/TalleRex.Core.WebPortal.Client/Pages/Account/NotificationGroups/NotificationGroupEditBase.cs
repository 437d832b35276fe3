/*
 * Base class for the notification-group edit tabs. It reads the group id and user id from the
 * query string, loads the group once during initialization, and gives derived pages the group
 * name, a localized description, a title and a cancel handler. Derived pages set CurrentTab and
 * may override InitializeAsync, which runs right after the group is fetched. IsLoading is true
 * from the start of the fetch until the hook finishes or an error has been shown as a toast.
 */
using System.Collections.Concurrent;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;

public class NotificationGroupEditBase : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int NotificationGroupId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [CascadingParameter]
    protected BackgroundActions GroupBackgroundActions { get; set; }

    /// <summary>
    /// Static, so it is shared by every instance of every tab. A name cached by one tab appears in
    /// another tab's header before that tab's own fetch completes.
    /// </summary>
    private static readonly ConcurrentDictionary<int, string>
        GroupNames = new();

    protected NotificationGroupTabs CurrentTab { get; set; }

    protected bool IsLoading { get; set; }

    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected INotificationGroupsController Controller { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IStringLocalizer<NotificationGroupEditBase> Localizer { get; set; }

    protected NotificationGroupUi NotificationGroup { get; set; }

    /// <summary>
    /// Uses the loaded group's name first, then the cached name. When neither exists, a
    /// non-breaking space keeps the heading from being empty.
    /// </summary>
    protected string NotificationGroupDisplayName
        => NotificationGroup?.Name
           ?? (GroupNames.TryGetValue(NotificationGroupId, out var cached) ? cached : "\u00A0");

    protected string NotificationGroupHeaderDescription => Localizer["HeaderDescription"];

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            NotificationGroup = await Controller.GetNotificationGroup(NotificationGroupId);
            UpdateCachedGroupName();
            await InitializeAsync();
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached after success and after a toasted error alike, so derived pages stop showing the
        // spinner in both cases.
        IsLoading = false;
    }

    protected virtual async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }

    protected void CancelClicked()
    {
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.NotificationGroups_Index, UserId));
    }

    /// <summary>
    /// The incoming title is ignored, so every tab shows the same localized edit title.
    /// </summary>
    protected string GetTitle(string title) => Localizer["EditTitle"];

    protected void UpdateCachedGroupName()
    {
        // A null name is not cached, so any name cached earlier for this id is kept.
        if (NotificationGroup?.Name is not null)
        {
            GroupNames[NotificationGroupId] = NotificationGroup.Name;
        }
    }
}
