/*
 * Loads, shows and saves the general settings of an Exchange Online distribution list or
 * mail-enabled security group on one routed Blazor page. OnInitializedAsync fetches the settings
 * through the injected controller, using the OrgItemId and Name query values, and then clears the
 * loading flag. BuildRenderTree draws the page container, the heading, the tab strip and either a
 * spinner or the edit form. Each input's ValueChanged callback writes straight into
 * GroupGeneralSettings, so that same object is what SaveSubmit sends back. The current URI decides
 * whether the distribution-list or the security-group controls apply, both for access checks and
 * for the exit target.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.Components
{
    /// <summary>
    /// Both routes lead to this one component; PageControl, AccessControl and SaveSubmit tell them
    /// apart by the URI.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-online/distribution-lists/general-settings")]
    [Route("/organizations/exchange-online/mail-enabled-security-groups/general-settings")]
    /// <summary>
    /// Represents the General Settings tab for an Exchange Online distribution list or mail-enabled security group,
    /// allowing users to view and edit its general configuration.
    /// </summary>
    public class GeneralSettingsTab : ComponentBase
    {
        /// <summary>
        /// Query-string inputs: OrgItemId goes to every controller call, Name identifies the group,
        /// and PackageId is used only for the tabs and the exit URL.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "name")] public string? Name { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; } = null!;

        /// <summary>
        /// Starts true so the container shows its spinner until loading finishes, and goes back to
        /// true while saving; if the load throws, it is not reset.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// Stays null until the load succeeds; the form edits this instance in place rather than a
        /// copy.
        /// </summary>
        private EODistributionGroupGeneralSettings? GroupGeneralSettings { get; set; }
        /// <summary>
        /// Set by the reference capture when the ManagedBy selector renders; OnInitializedAsync
        /// calls Reload on it only if it is already set.
        /// </summary>
        private EOAccountSelector? _selector;

        /// <summary>
        /// Limits the ManagedBy selector to mailboxes; the same instance is passed to Reload.
        /// </summary>
        private readonly EOAccountOptions Options = new()
        {
            Mailboxes = true
        };

        /// <summary>
        /// Lists every account kind the Members list may offer.
        /// </summary>
        private readonly EOAccountOptions AccountListOptions = new()
        {
            DistributionLists = true,
            Mailboxes = true,
            Contacts = true,
            GuestUsers = true,
            DynamicDistributionLists = true,
            MailEnabledSecurityGroups = true
        };
        private EOAccountList? _accountsList;
        /// <summary>
        /// Shows a loading state on whichever submit button was pressed.
        /// </summary>
        private bool _isSaving = false;
        /// <summary>
        /// Captured from the rendered panel; its IsSaveAndExitSubmit tells SaveSubmit and the
        /// render code which button submitted.
        /// </summary>
        private SubmitButtonsPanel? _buttonsPanel;
        /// <summary>
        /// Copied from Name only after a successful load, so the tab strip appears once the
        /// settings have loaded.
        /// </summary>
        private string _emailDlist = string.Empty;

        /// <summary>
        /// A URI containing the distribution-list general-settings URL picks that control; any
        /// other URI, including the security-group route, falls through to the security-group
        /// control.
        /// </summary>
        private Control PageControl => NavigationManager.Uri.Contains(Control.SpaceExchangeServer_EoDlistsGeneralSettings.BlazorUrl) ?
                               Control.SpaceExchangeServer_EoDlistsGeneralSettings : Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsGeneralSettings;

        /// <summary>
        /// Access is checked against the parent list control for the same kind of group, chosen by
        /// the same URI test.
        /// </summary>
        private Control AccessControl => NavigationManager.Uri.Contains(Control.SpaceExchangeServer_EoDlistsGeneralSettings.BlazorUrl) ?
                               Control.SpaceExchangeServer_EoDlists : Control.SpaceExchangeServer_EoMailEnabledSecurityGroups;

        /// <summary>
        /// The sequence numbers are fixed literals so the renderer can match frames between
        /// renders; gaps are allowed, but a number must not change or be reused within a builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", PageControl);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            builder.AddComponentParameter(3, "AccessControl", AccessControl);
            // Viewing the page needs only Read; the save buttons separately require Write.
            builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                // Tests the Name query value but shows the loaded DisplayName, so before loading
                // the heading renders empty.
                if (Name != null)
                {
                    content.OpenElement(6, "h1");
                    content.AddAttribute(7, "class", "mb-3");
                    content.OpenElement(8, "strong");
                    content.AddContent(9, GroupGeneralSettings?.DisplayName);
                    content.CloseElement();
                    content.CloseElement();
                }

                if (!string.IsNullOrEmpty(_emailDlist))
                {
                    content.OpenComponent<DListTabs>(10);
                    content.AddComponentParameter(11, "ActiveTab", DistributionListViewTab.GeneralSettings);
                    content.AddComponentParameter(12, "OrgItemId", OrgItemId);
                    content.AddComponentParameter(13, "PackageId", PackageId);
                    content.AddComponentParameter(14, "Name", _emailDlist);
                    content.CloseComponent();
                }

                // Returning here ends only the child content, so the spinner replaces the form
                // while the container stays open.
                if (GroupGeneralSettings is null)
                {
                    content.OpenComponent<Spinner>(15);
                    content.AddComponentParameter(16, "DisplayLabel", true);
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<EditForm>(17);
                content.AddComponentParameter(18, "Model", GroupGeneralSettings);
                // SaveSubmit runs only when the EditForm reports the model as valid.
                content.AddComponentParameter(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveSubmit));
                content.AddAttribute(20, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<EditorWithLabelFor<string>>(21);
                    // The For expression points the label wrapper at the model property it labels.
                    form.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => GroupGeneralSettings!.DisplayName));
                    form.AddComponentParameter(23, "Class", "mt-3");
                    form.AddComponentParameter(24, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(25);
                        editor.AddComponentParameter(26, "Value", GroupGeneralSettings!.DisplayName);
                        // The new text goes directly into the loaded settings object, and it stays
                        // there even if a later save fails.
                        editor.AddComponentParameter(27, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, value => GroupGeneralSettings!.DisplayName = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<CheckBoxFor<bool>>(29);
                    form.AddComponentParameter(30, "For", (Expression<Func<bool>>)(() => GroupGeneralSettings!.HiddenFromAddressBook));
                    form.AddComponentParameter(31, "Value", GroupGeneralSettings!.HiddenFromAddressBook);
                    form.AddComponentParameter(32, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => GroupGeneralSettings!.HiddenFromAddressBook = value));
                    form.CloseComponent();

                    form.OpenComponent<EditorWithLabelFor<EOAccount[]>>(34);
                    form.AddComponentParameter(35, "For", (Expression<Func<EOAccount[]>>)(() => GroupGeneralSettings!.ManagedBy));
                    form.AddComponentParameter(36, "Class", "mt-3");
                    form.AddComponentParameter(37, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<EOAccountSelector>(38);
                        editor.AddComponentParameter(39, "OrgItemId", OrgItemId);
                        editor.AddComponentParameter(40, "Options", Options);
                        // MailboxesOnly and Options both restrict the ManagedBy choices to
                        // mailboxes.
                        editor.AddComponentParameter(41, "MailboxesOnly", true);
                        editor.AddComponentParameter(42, "Multiple", true);
                        editor.AddComponentParameter(43, "Class", "mb-3");
                        editor.AddComponentParameter(44, "SelectedAccounts", GroupGeneralSettings!.ManagedBy);
                        // The selector hands back a whole new array, which replaces ManagedBy.
                        editor.AddComponentParameter(45, "SelectedAccountsChanged",
                            EventCallback.Factory.Create<EOAccount[]>(this, value => GroupGeneralSettings!.ManagedBy = value));
                        editor.AddComponentReferenceCapture(46, reference => _selector = (EOAccountSelector)reference);
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<EditorWithLabelFor<List<EOAccount>>>(48);
                    form.AddComponentParameter(49, "For", (Expression<Func<List<EOAccount>>>)(() => GroupGeneralSettings!.Members));
                    form.AddComponentParameter(50, "Class", "mt-3");
                    form.AddComponentParameter(51, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<EOAccountList>(52);
                        editor.AddComponentParameter(53, "Options", AccountListOptions);
                        editor.AddComponentParameter(54, "OrgItemId", OrgItemId);
                        editor.AddComponentParameter(55, "Accounts", GroupGeneralSettings!.Members);
                        // The list hands back a whole new list, which replaces Members.
                        editor.AddComponentParameter(56, "AccountsChanged",
                            EventCallback.Factory.Create<List<EOAccount>>(this, value => GroupGeneralSettings!.Members = value));
                        editor.AddComponentReferenceCapture(57, reference => _accountsList = (EOAccountList)reference);
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<EditorWithLabelFor<string>>(59);
                    form.AddComponentParameter(60, "For", (Expression<Func<string>>)(() => GroupGeneralSettings!.Notes));
                    form.AddComponentParameter(61, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(62);
                        editor.AddComponentParameter(63, "Value", GroupGeneralSettings!.Notes);
                        editor.AddComponentParameter(64, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, value => GroupGeneralSettings!.Notes = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<SubmitButtonsPanel>(66);
                    form.AddComponentParameter(67, "ShowSaveButton", true);
                    form.AddComponentParameter(68, "ShowSaveAndExitButton", true);
                    // The && stops _buttonsPanel from being read until _isSaving is true, which
                    // happens only after a submit from the panel. A Save and exit click, for
                    // example, gives true here and false for IsSaveLoading, so only that button
                    // spins.
                    form.AddComponentParameter(69, "IsSaveAndExitLoading", _isSaving && _buttonsPanel!.IsSaveAndExitSubmit);
                    form.AddComponentParameter(70, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
                    form.AddComponentParameter(71, "IsSaveLoading", _isSaving && !_buttonsPanel!.IsSaveAndExitSubmit);
                    form.AddComponentReferenceCapture(72, reference => _buttonsPanel = (SubmitButtonsPanel)reference);
                    form.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The Reload step runs only if _selector is already set, because the form, and with it the
        /// selector, renders only once GroupGeneralSettings is set.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // A missing Name query value is sent as an empty string.
                GroupGeneralSettings = await ExchangeOnlineDistributionListsController
                                               .GetExchangeOnlineDistributionGroupGeneralSettings(OrgItemId, Name ?? "");
                _emailDlist = Name ?? string.Empty;

                // Null entries and entries without a primary email address are skipped.
                if (GroupGeneralSettings.ManagedBy is not null)
                {
                    foreach (var field in GroupGeneralSettings.ManagedBy)
                    {
                        if (field is not null && field.PrimaryEmailAddress is not null)
                        {
                            // needed for preselecting contacts
                            field.OrgItemId = OrgItemId;
                        }
                    }
                }

                // needed to update checkbox state after change from contact
                if (_selector is not null)
                {
                    await _selector.Reload(Options);
                }

                // Clearing the flag and calling StateHasChanged renders the loaded form right
                // away.
                _isLoading = false;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // On failure the error appears as a toast, GroupGeneralSettings may stay null, and
                // the spinner stays visible.
                await ErrorHelper.ToastError(Js, ex);
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Called by the EditForm on a valid submit; it sets both flags so the container and the
        /// pressed button show progress until the finally block.
        /// </summary>
        private async Task SaveSubmit()
        {
            _isLoading = true;
            _isSaving = true;
            try
            {
                if (GroupGeneralSettings is not null)
                {
                    // The group is identified by the route's Name, not by the edited DisplayName.
                    GroupGeneralSettings.Name = Name;
                    await ExchangeOnlineDistributionListsController.SetDistributionGroupGeneralSettings(OrgItemId, GroupGeneralSettings);
                }

                // If the controller call throws, this toast and the navigation are skipped and
                // control goes to catch.
                await JsHelper.ToastSuccess(Js);

                // Only the Save and exit button leaves the page; plain Save stays on it with the
                // edited model.
                if (_buttonsPanel!.IsSaveAndExitSubmit)
                {
                    // Goes back to the list page for the same kind of group, using the same URI
                    // test as AccessControl.
                    var url = NavigationManager.Uri.Contains(Control.SpaceExchangeServer_EoDlistsGeneralSettings.BlazorUrl) ?
                                Control.SpaceExchangeServer_EoDlists :
                                Control.SpaceExchangeServer_EoMailEnabledSecurityGroups;
                    // The second argument is null, and PackageId and OrgItemId are added to the
                    // list URL.
                    var routeToGo = UrlInfo.BuildUrl(url, null, PackageId, OrgItemId);
                    NavigationManager.NavigateTo(routeToGo);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Runs after success or failure, so the spinner and button states are cleared
                // either way.
                _isLoading = false;
                _isSaving = false;
            }
        }
    }
}
