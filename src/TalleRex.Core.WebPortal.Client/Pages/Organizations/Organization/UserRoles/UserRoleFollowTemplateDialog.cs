/*
 * A modal dialog that lets the user make one existing user role follow a self-service role
 * template. A parent calls OpenAsync with the role's id and name. That resets the per-open state,
 * opens the ModalDialog captured by reference and loads the templates for OrgItemId and PackageId.
 * The content shows one of four states: a spinner, a load error with retry, a no-templates notice
 * that may list roles already following a template, or a template dropdown. FollowAsync asks for a
 * JavaScript confirmation, adopts the chosen template, closes the dialog and invokes OnFollowed.
 * The _isLoading and _isSaving flags keep loads, opens and saves from overlapping.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles
{
    public class UserRoleFollowTemplateDialog : ComponentBase
    {
        /// <summary>
        /// OrgItemId and PackageId scope both read calls; AdoptUserRoleTemplate receives only
        /// OrgItemId, with the role and template ids.
        /// </summary>
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public int PackageId { get; set; }

        /// <summary>
        /// Raised only after a successful adoption and after the dialog has closed, so the parent
        /// can refresh its role list.
        /// </summary>
        [Parameter] public EventCallback OnFollowed { get; set; }

        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private IStringLocalizer<UserRoleFollowTemplateDialog> L { get; set; } = null!;
        [Inject] private IUserRolesController UserRolesController { get; set; } = null!;

        /// <summary>
        /// _templates keeps the server's order and is what FollowAsync searches by id;
        /// _templateItems is the name-sorted copy that feeds the dropdown.
        /// </summary>
        private UserRoleDefinitionUi[] _templates = Array.Empty<UserRoleDefinitionUi>();
        private DropdownSelectorItem<int>[] _templateItems = Array.Empty<DropdownSelectorItem<int>>();
        /// <summary>
        /// Filled only when the template list comes back empty; otherwise it stays an empty array.
        /// </summary>
        private UserRoleDefinitionUi[] _followingRoles = Array.Empty<UserRoleDefinitionUi>();
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the first
        /// render and OpenAsync must not be called earlier.
        /// </summary>
        private ModalDialog _dialog = null!;
        private int _userRoleId;
        private string _userRoleName = string.Empty;
        /// <summary>
        /// Zero means no selection, and the Follow button stays disabled while it is zero.
        /// </summary>
        private int _selectedTemplateId;
        private bool _isLoading;
        private bool _loadFailed;
        private bool _isSaving;

        /// <summary>
        /// The dialog's own OK and Cancel buttons are hidden and CloseOnOk is off, because
        /// BuildDialogContent renders its own Cancel and Follow buttons. The sequence numbers are
        /// fixed literals so Blazor can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "Scrollable", true);
            builder.AddComponentParameter(2, "ShowMessageBox", true);
            builder.AddComponentParameter(3, "ShowOkButton", false);
            builder.AddComponentParameter(4, "ShowCancelButton", false);
            builder.AddComponentParameter(5, "ShowCloseButton", true);
            builder.AddComponentParameter(6, "CloseOnOk", false);
            builder.AddComponentParameter(7, "Width", "560px");
            builder.AddComponentParameter(8, "Title", L["Title"].Value);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildDialogContent);
            builder.AddComponentReferenceCapture(63, value => _dialog = (ModalDialog)value);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "p");
            builder.AddContent(11, this.LocalizeFormat("Intro", _userRoleName));
            builder.CloseElement();

            // The branches are checked in priority order, so a running load hides an earlier
            // failure and the empty-list notice only appears after a load that succeeded.
            if (_isLoading)
            {
                builder.OpenComponent<Spinner>(12);
                builder.AddComponentParameter(13, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else if (_loadFailed)
            {
                builder.OpenComponent<Alert>(14);
                builder.AddComponentParameter(15, "Style", AlertStyle.Danger);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, L["LoadFailed"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(18, "\r\n            ");
                builder.OpenComponent<Button>(19);
                builder.AddComponentParameter(20, "Style", ButtonStyle.Secondary);
                // Retry calls LoadTemplatesAsync directly, keeping the current role and selection
                // rather than going through OpenAsync.
                builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, LoadTemplatesAsync));
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(content => content.AddContent(23, L["Retry"].Value)));
                builder.CloseComponent();
            }
            else if (_templates.Length == 0)
            {
                builder.OpenComponent<Alert>(24);
                builder.AddComponentParameter(25, "Style", AlertStyle.Info);
                builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, L["NoTemplates"].Value)));
                builder.CloseComponent();

                // This list comes from ReadFollowingRolesAsync. That method swallows its own
                // errors, so a failed read only leaves the list out and the notice still shows.
                if (_followingRoles.Length != 0)
                {
                    builder.OpenElement(28, "p");
                    builder.AddContent(29, L["AlreadyFollowing"].Value);
                    builder.CloseElement();

                    foreach (var role in _followingRoles)
                    {
                        builder.OpenElement(30, "p");
                        builder.AddAttribute(31, "class", "mb-1");
                        // Null role or template names are passed as empty strings, so the
                        // formatted line still renders.
                        builder.AddContent(32, this.LocalizeFormat("AlreadyFollowingItem", role.Name ?? string.Empty, role.TemplateName ?? string.Empty));
                        builder.CloseElement();
                    }
                }
            }
            else
            {
                builder.OpenComponent<EditorWithLabel>(33);
                builder.AddComponentParameter(34, "Label", L["Template"].Value);
                builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<DropdownSelector<int>>(36);
                    content.AddComponentParameter(37, "Items", (System.Collections.Generic.IReadOnlyList<DropdownSelectorItem<int>>)_templateItems);
                    content.AddComponentParameter(38, "SelectedValue", _selectedTemplateId);
                    // An EventCallback created with this component as receiver re-renders it after
                    // the handler runs, so the Follow button's enabled state updates once a
                    // template is picked.
                    content.AddComponentParameter(39, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnTemplateSelected));
                    content.AddComponentParameter(40, "DefaultLabel", L["Template_Placeholder"].Value);
                    content.AddComponentParameter(41, "Class", "styled-as-input");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(42, "\r\n            ");
                builder.OpenComponent<Note>(43);
                builder.AddComponentParameter(44, "Text", L["Hint"].Value);
                builder.AddComponentParameter(45, "Class", "d-block mb-2");
                builder.CloseComponent();
            }

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "vw-dialog-buttons");

            builder.OpenComponent<Button>(48);
            builder.AddComponentParameter(49, "Style", ButtonStyle.Secondary);
            // Cancel closes without raising OnFollowed and is disabled during a save, so the
            // dialog cannot be closed mid-request from this button.
            builder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, () => _dialog.Close()));
            builder.AddComponentParameter(51, "Disabled", _isSaving);
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(content => content.AddContent(53, L["Cancel"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(54, "\r\n            ");

            builder.OpenComponent<Button>(55);
            builder.AddComponentParameter(56, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, FollowAsync));
            builder.AddComponentParameter(58, "IsLoading", _isSaving);
            // For example, after a load with no pick, _selectedTemplateId is 0 and the button
            // stays disabled even though loading and saving are both false.
            builder.AddComponentParameter(59, "Disabled", _isSaving || _isLoading || _selectedTemplateId == 0);
            builder.AddComponentParameter(60, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddAttribute(61, "ChildContent", (RenderFragment)(content => content.AddContent(62, L["Follow"].Value)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Ignored while a load or save is running, so a second open cannot swap the role under an
        /// active request. All per-open state is cleared and _isLoading is set before rendering.
        /// The dialog therefore opens showing the new role name and a spinner, not the previous
        /// role's templates. Opening comes before loading so the spinner is visible during the
        /// fetch.
        /// </summary>
        public async Task OpenAsync(int userRoleId, string userRoleName)
        {
            if (_isLoading || _isSaving)
            {
                return;
            }

            _userRoleId = userRoleId;
            _userRoleName = userRoleName ?? string.Empty;
            _selectedTemplateId = 0;
            _templates = Array.Empty<UserRoleDefinitionUi>();
            _templateItems = Array.Empty<DropdownSelectorItem<int>>();
            _followingRoles = Array.Empty<UserRoleDefinitionUi>();
            _loadFailed = false;
            _isLoading = true;
            StateHasChanged();

            await _dialog.OpenDialog();
            await LoadTemplatesAsync();
        }

        /// <summary>
        /// Sets the loading flags itself so it can also serve as the Retry handler. Sorting ignores
        /// case: server names "beta", "Alpha" become dropdown items "Alpha", "beta". Following
        /// roles are fetched only when no templates exist.
        /// </summary>
        private async Task LoadTemplatesAsync()
        {
            _isLoading = true;
            _loadFailed = false;
            StateHasChanged();

            try
            {
                _templates = await UserRolesController.GetSelfServiceTemplates(OrgItemId, PackageId);
                _templateItems = _templates
                    .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(t => new DropdownSelectorItem<int>(t.Id, t.Name ?? string.Empty))
                    .ToArray();
                _followingRoles = _templates.Length == 0
                    ? await ReadFollowingRolesAsync()
                    : Array.Empty<UserRoleDefinitionUi>();
            }
            catch (Exception ex)
            {
                _templates = Array.Empty<UserRoleDefinitionUi>();
                _templateItems = Array.Empty<DropdownSelectorItem<int>>();
                _loadFailed = true;
                await Client.Helpers.ErrorHelper.ToastError(Js, ex, L["LoadFailed"], 5000);
            }
            finally
            {
                _isLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Returns every role with a TemplateId, sorted by name ignoring case. Any exception yields
        /// an empty array instead of propagating to LoadTemplatesAsync.
        /// </summary>
        private async Task<UserRoleDefinitionUi[]> ReadFollowingRolesAsync()
        {
            try
            {
                return (await UserRolesController.GetUserRoles(OrgItemId, PackageId))
                    .Where(r => r.TemplateId.HasValue)
                    .OrderBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
                    .ToArray();
            }
            catch
            {
                return Array.Empty<UserRoleDefinitionUi>();
            }
        }

        /// <summary>
        /// Only stores the id; the re-render comes from the EventCallback.
        /// </summary>
        private Task OnTemplateSelected(int templateId)
        {
            _selectedTemplateId = templateId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The template is looked up by the selected id in _templates, so a stale or zero id finds
        /// nothing and the method returns without saving.
        /// </summary>
        private async Task FollowAsync()
        {
            var template = _templates.FirstOrDefault(t => t.Id == _selectedTemplateId);
            if (_isSaving || template is null)
            {
                return;
            }

            // _isSaving is set before the confirmation prompt, so both buttons are disabled while
            // the user decides.
            _isSaving = true;
            StateHasChanged();

            try
            {
                var templateName = template.Name ?? string.Empty;
                var confirmed = await Components.Helpers.JsHelper.Confirm(Js,
                    this.LocalizeFormat("Confirm", _userRoleName, templateName));
                // Declining returns from inside the try, and the finally block still clears
                // _isSaving.
                if (!confirmed)
                {
                    return;
                }

                await UserRolesController.AdoptUserRoleTemplate(OrgItemId, _userRoleId, template.Id);
                await Components.Helpers.JsHelper.ToastSuccess(Js,
                    this.LocalizeFormat("Success", _userRoleName, templateName));
                await _dialog.Close();
                await OnFollowed.InvokeAsync();
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSaving = false;
                StateHasChanged();
            }
        }
    }
}
