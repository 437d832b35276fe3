/*
 * Code-behind for a page that lists, adds and removes user role assignments on one Azure
 * subscription, identified by the orgItemId and id query values. Each time parameters are set, it
 * loads the user list once and reloads the role list for the current subscription into the
 * dropdown item arrays. The add dialog collects a user and role for CreateUserRoleAssignment, and
 * DeleteUserRoleAssignment removes one after confirmation. Both call the controller and then
 * reload the assignments table, so the dialog and table references must be set before these
 * handlers run. Failures are shown as error toasts and not rethrown.
 */
using System;
 using System.Linq;
 using System.Threading.Tasks;
 using Microsoft.AspNetCore.Components;
 using Microsoft.AspNetCore.Components.Rendering;
 using Microsoft.JSInterop;
 using TalleRex.Core.WebPortal.Client.Helpers;
 using TalleRex.Core.WebPortal.Components.FormControls;
 using TalleRex.Core.WebPortal.Components.FormControls.Button;
 using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
 using TalleRex.Core.WebPortal.Components.FormGroups;
 using TalleRex.Core.WebPortal.Components.Helpers;
 using TalleRex.Core.WebPortal.Components.SimpleTable;
 using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
 using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
 using TalleRex.Core.WebPortal.Dto.Shared;
 using TalleRex.Core.WebPortal.Shared.Helpers;

 namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSubscriptions;

 public partial class AzureSubscriptionAccess : ComponentBase
 {
     [Inject] public IAzureSubscriptionsController AzureSubscriptionsController { get; set; } = null!;
     [Inject] public IJSRuntime Js { get; set; } = null!;

     [Parameter]
     [SupplyParameterFromQuery(Name = "orgItemId")]
     public int OrgItemId { get; set; }

     [Parameter]
     [SupplyParameterFromQuery(Name = "id")]
     public string? SubscriptionId { get; set; }

     private DropdownSelectorItem<string>[] _users = [];
     private DropdownSelectorItem<string>[] _roles = [];

     private string? _selectedUser;
     private string? _selectedRole;

     private ModalDialog? _addRoleAssignmentDialog;
     private SimpleTable<AzureUserRoleAssignmentUi>? _userRoleAssignmentsTable;
     private bool _userRoleAssignmentCreating;

     /// <summary>
     /// _loaded and _loadedSubscriptionId record which subscription the dropdowns and table last
     /// reflect.
     /// </summary>
     private bool _loaded;
     private string? _loadedSubscriptionId;

     protected override async Task OnParametersSetAsync()
     {
         // The id comparison ignores case, so going from "abc" to "ABC" skips all work, while
         // "abc" to "def" refetches roles and reloads the table.
         if (_loaded && string.Equals(_loadedSubscriptionId, SubscriptionId, StringComparison.OrdinalIgnoreCase))
             return;

         // On the first pass the table has not been reloaded by this method yet, so only later
         // subscription changes trigger the explicit table reload below.
         bool reloadTable = _loaded;
         _loaded = true;
         _loadedSubscriptionId = SubscriptionId;

         try
         {
             // Users depend only on OrgItemId and are kept across subscription changes; an empty
             // result leaves the array empty, so the next parameter change fetches again.
             if (_users.Length == 0)
             {
                 var users = await AzureSubscriptionsController.GetUsers(OrgItemId);
                 _users = users
                     .Select(u => new DropdownSelectorItem<string>(u.Value, u.Text ?? u.Value))
                     .ToArray();
             }

             var roles = await AzureSubscriptionsController.GetRoles(OrgItemId, SubscriptionId!);
             _roles = roles
                 .Select(r => new DropdownSelectorItem<string>(r.Value, r.Text ?? r.Value))
                 .ToArray();
         }
         catch (Exception ex)
         {
             // A failed fetch only toasts; the table reload below still runs for a changed
             // subscription.
             await ErrorHelper.ToastError(Js, ex);
         }

         if (reloadTable)
             await _userRoleAssignmentsTable!.Reload(true);
     }

     private async Task OpenAddDialog()
     {
         // Clearing the selection makes each opening of the dialog start blank.
         _selectedUser = null;
         _selectedRole = null;
         await _addRoleAssignmentDialog!.OpenDialog();
     }

     private async Task CreateUserRoleAssignment()
     {
         // Ignores repeat clicks while a create request is still running.
         if (_userRoleAssignmentCreating)
             return;

         if (string.IsNullOrEmpty(_selectedUser) || string.IsNullOrEmpty(_selectedRole))
         {
             await JsHelper.ToastError(Js, LocalizationHelper.Localize<AzureSubscriptionAccess>(this, "SelectUserAndRole"));
             return;
         }

         _userRoleAssignmentCreating = true;
         // Re-renders before the await so the busy state is visible during the request.
         StateHasChanged();

         try
         {
             await AzureSubscriptionsController.AddUserRoleAssignment(OrgItemId, SubscriptionId!, _selectedUser, _selectedRole);
             // The dialog closes only after the controller call succeeds, so on failure it stays
             // open with the user's choices.
             await _addRoleAssignmentDialog!.Close();
             await _userRoleAssignmentsTable!.Reload(true);

             await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AzureSubscriptionAccess>(this, "RoleAssignmentCreated"));
         }
         catch (Exception ex)
         {
             await ErrorHelper.ToastError(Js, ex);
         }
         finally
         {
             // Runs on success and failure alike, so the button is always released.
             _userRoleAssignmentCreating = false;
             StateHasChanged();
         }
     }

     private async Task DeleteUserRoleAssignment(string userPrincipalName, string roleName)
     {
         // Rows with an empty user or role are ignored without any message.
         if (string.IsNullOrEmpty(userPrincipalName) || string.IsNullOrEmpty(roleName))
             return;

         string message = LocalizationHelper.LocalizeFormat<AzureSubscriptionAccess>(this, "AssignmentRemoveConfirm", userPrincipalName, roleName);
         bool confirmed = await JsHelper.Confirm(Js, message, "brilalin-trash");
         if (!confirmed)
             return;

         try
         {
             // await using disposes the spinner when the try block exits, including on an
             // exception, before the error toast appears.
             await using var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<AzureSubscriptionAccess>(this, "AssignmentRemoving"));
             await AzureSubscriptionsController.RemoveUserRoleAssignment(OrgItemId, SubscriptionId!, userPrincipalName, roleName);
             await _userRoleAssignmentsTable!.Reload(true);
             await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AzureSubscriptionAccess>(this, "RoleAssignmentRemoved"));
         }
         catch (Exception ex)
         {
             await ErrorHelper.ToastError(Js, ex);
         }
     }
 }
