/*
 * Renders and edits a Teams emergency calling policy model inside a collapsible panel, and reports
 * each edit to the parent through OnChange with the same Model instance. OnInitializedAsync first
 * aligns the model's notification mode with a parsed enum field. It then builds the notification
 * group dropdown from a placeholder plus the organization's users, which are shared across
 * instances through a static per-organization cache. BuildRenderTree shows the detailed fields
 * only while UseDefault is false. Each field handler writes into Model before invoking OnChange,
 * so the parent always receives the updated values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public class EmergencyCallingPolicy : ComponentBase
{
    [Inject] public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }
    [Inject] public IInnerJS<Index> Js { get; set; }

    [Parameter] public EmergencyCallingPolicyUi Model { get; set; }
    [Parameter] public EventCallback<EmergencyCallingPolicyUi> OnChange { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Dropdown items for the notification group, always starting with the placeholder entry that
    /// has a null key; the users for OrgItemId follow it.
    /// </summary>
    private List<DropdownItem<string>> _notificationGroupItems { get; set; } = new ();


    /// <summary>
    /// Static, so it is shared by every instance of this component and keeps its entries for the
    /// process lifetime; it is keyed by organization id and holds only user items, never the
    /// placeholder.
    /// </summary>
    private static Dictionary<int, List<DropdownItem<string>>> _cache = new();
    
    /// <summary>
    /// Typed copy of Model.NotificationMode, bound to the enum dropdown; OnNotificationModeChanged
    /// keeps the two in step.
    /// </summary>
    private NotificationModes? _notificationMode;
    protected override async Task OnInitializedAsync()
    {
        // Parses the model's stored string into the typed field; when the model had no mode yet,
        // the next line writes the parsed value's text back.
        _notificationMode = EnumHelper.ParseToEnum<NotificationModes>(Model.NotificationMode);
        Model.NotificationMode ??= _notificationMode.ToString();
        
        try
        {
            // The placeholder is added before the try body can fail, so the dropdown still has one
            // entry if loading users throws.
            _notificationGroupItems.Add(new DropdownItem<string>
            {
                Key = null,
                Label = LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "SelectUserOrGroup")
            });
            
            // An unset group is matched to the placeholder's key, so the dropdown shows the
            // placeholder as selected.
            Model.NotificationGroup ??= _notificationGroupItems[0].Key;

            // A cache hit skips the server call entirely, even for a different instance editing
            // the same organization.
            if (_cache.TryGetValue(OrgItemId, out var usersList))
            {
                _notificationGroupItems.AddRange(usersList);
            }
            else if (OrgItemId > 0)
            {
                // PageSize int.MaxValue with PageIndex 1 asks for every user in a single page,
                // with empty filter and ordering values.
                var filter = new TeamsUserTableFilter
                    { OrgItemId = OrgItemId, DisplayName = string.Empty, FilterColumn = string.Empty, FilterValue = string.Empty, OrderBy = string.Empty, PageSize = int.MaxValue, PageIndex = 1 };
                
                var teamsUsers = await MicrosoftTeamUsersController.GetTeamsUsersPaged(filter);
                // Empty results are not cached, so an organization with no users is queried again
                // the next time the component initializes.
                if (teamsUsers.Data.Any())
                {
                    // Users without a user principal name are dropped; for the rest the principal
                    // name serves as both key and label, so duplicates in the data would give
                    // duplicate keys.
                    var users = teamsUsers.Data.Where(x => !string.IsNullOrEmpty(x.UserPrincipalName))
                        .Select(x => new DropdownItem<string>
                        {
                            Key = x.UserPrincipalName, Label = x.UserPrincipalName
                        }).ToList();
                    
                    _notificationGroupItems.AddRange(users);
                    // Stores the same list that was just appended, after the placeholder was
                    // already added, so cached entries never include it.
                    _cache[OrgItemId] = users;
                }
            }
        }
        catch (System.Exception e)
        {
            // Any failure, including from the fetch, becomes a toast with timeout 5000, and
            // initialization continues to the base call with whatever items were already added.
            await JsHelper.ToastError(Js,e.Message, timeout: 5000);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The checkbox value is ignored here; Model.UseDefault is set by the checkbox's ValueChanged
    /// callback, and this only notifies the parent.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    /// <summary>
    /// Updates the typed field and the model string together, so the warning check in
    /// BuildRenderTree and the dropdown value agree after re-render.
    /// </summary>
    private async Task OnNotificationModeChanged(NotificationModes? value)
    {
        _notificationMode = value;
        Model.NotificationMode = value.ToString();
        await OnChange.InvokeAsync(Model);
    }

    /// <summary>
    /// Hand-written render tree; the sequence numbers are fixed literals that Blazor uses to diff
    /// renders, so they must stay unique and unchanged between renders when editing this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        // The panel starts collapsed.
        builder.AddComponentParameter(1, "Collapsed", true);
        builder.AddAttribute(2, "Header", (RenderFragment)(header =>
        {
            header.AddContent(3, LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "Title"));
        }));
        builder.AddAttribute(4, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<CheckBoxFor<bool>>(5);
            body.AddComponentParameter(6, "For", (Expression<Func<bool>>)(() => Model.UseDefault));
            body.AddComponentParameter(7, "OnChange", EventCallback.Factory.Create<bool>(this, HandleOnChange));
            body.AddComponentParameter(8, "Disabled", Disabled);
            body.AddComponentParameter(9, "Value", Model.UseDefault);
            body.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { Model.UseDefault = value; }));
            body.CloseComponent();

            // With UseDefault checked, every policy field below is hidden, but the model keeps its
            // previous values.
            if (!Model.UseDefault)
            {
                body.OpenComponent<TextBlock>(11);
                body.AddComponentParameter(12, "Description", LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "Description"));
                body.AddComponentParameter(13, "Link", "https://docs.microsoft.com/en-US/microsoftteams/manage-emergency-calling-policies?WT.mc_id=TeamsAdminCenterCSH");
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<string>>(14);
                body.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => Model.NotificationMode));
                body.AddComponentParameter(16, "Class", "flex items-center");
                body.AddComponentParameter(17, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<Popover>(18);
                    content.AddComponentParameter(19, "PopoverTitle", LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "NotificationModeTitle"));
                    content.AddComponentParameter(20, "Placement", PopoverPlacement.Right);
                    content.AddAttribute(21, "ChildContent", (RenderFragment)(icon =>
                    {
                        icon.AddMarkupContent(22, "<i class=\"fas fa-info-circle ml-1\"></i>");
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(23, "\r\n            ");
                    content.OpenComponent<DropdownEnum<NotificationModes>>(24);
                    content.AddComponentParameter(25, "Disabled", Disabled);
                    content.AddComponentParameter(26, "Value", _notificationMode);
                    content.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<NotificationModes?>(this, OnNotificationModeChanged));
                    content.CloseComponent();
                }));
                body.CloseComponent();

                // Compares the stored string with the name of the enum's default (zero) member;
                // when the mode is that member, a danger text says a notification group is
                // required.
                if (Model.NotificationMode == default(NotificationModes).ToString())
                {
                    body.OpenComponent<TextBlock>(28);
                    body.AddComponentParameter(29, "Description", LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "NotificationGroupIsRequired"));
                    body.AddComponentParameter(30, "IsDangerText", (bool?)true);
                    body.CloseComponent();
                }

                body.OpenComponent<EditorWithLabelFor<string>>(31);
                body.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => Model.NotificationDialOutNumber));
                body.AddComponentParameter(33, "Class", "flex items-center");
                body.AddComponentParameter(34, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<Popover>(35);
                    content.AddComponentParameter(36, "PopoverTitle", LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "NotificationDialOutNumberTitle"));
                    content.AddComponentParameter(37, "Placement", PopoverPlacement.Right);
                    content.AddAttribute(38, "ChildContent", (RenderFragment)(icon =>
                    {
                        icon.AddMarkupContent(39, "<i class=\"fas fa-info-circle ml-2\"></i>");
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(40, "\r\n            ");
                    content.OpenComponent<TextInput<string>>(41);
                    content.AddComponentParameter(42, "Disabled", Disabled);
                    content.AddComponentParameter(43, "Value", Model.NotificationDialOutNumber);
                    // Every keystroke change writes the number into the model and notifies the
                    // parent at once.
                    content.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string value) => { Model.NotificationDialOutNumber = value; await OnChange.InvokeAsync(Model); }));
                    content.CloseComponent();
                }));
                body.CloseComponent();

                // Same condition under which users are fetched; without a positive organization id
                // the group dropdown is not rendered at all.
                if (OrgItemId > 0)
                {
                    body.OpenComponent<EditorWithLabelFor<string>>(45);
                    body.AddComponentParameter(46, "For", (Expression<Func<string>>)(() => Model.NotificationGroup));
                    body.AddComponentParameter(47, "Class", "flex items-center");
                    body.AddComponentParameter(48, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<Popover>(49);
                        content.AddComponentParameter(50, "PopoverTitle", LocalizationHelper.Localize<EmergencyCallingPolicy>(this, "NotificationGroupTitle"));
                        content.AddComponentParameter(51, "Placement", PopoverPlacement.Right);
                        content.AddAttribute(52, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.AddMarkupContent(53, "<i class=\"fas fa-info-circle ml-1\"></i>");
                        }));
                        content.CloseComponent();
                        content.AddMarkupContent(54, "\r\n                ");
                        content.OpenComponent<Dropdown<string>>(55);
                        content.AddComponentParameter(56, "Items", (IEnumerable<DropdownItem<string>>)_notificationGroupItems);
                        content.AddComponentParameter(57, "Class", "mr-1");
                        content.AddComponentParameter(58, "Disabled", Disabled);
                        content.AddComponentParameter(59, "SelectedKey", Model.NotificationGroup);
                        // Selecting the placeholder sets NotificationGroup back to null before
                        // notifying the parent.
                        content.AddComponentParameter(60, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, async (string value) => { Model.NotificationGroup = value; await OnChange.InvokeAsync(Model); }));
                        content.CloseComponent();
                    }));
                    body.CloseComponent();
                }
            }
        }));
        builder.CloseComponent();
    }

}
