/*
 * Edits the general settings of one dynamic distribution group, looked up by OrgItemId and
 * Identity. InitializeAsync fetches the group from Controller and seeds the single-user manager
 * picker from the stored ManagedBy path. The form binds the name, alias, notes, manager and
 * hidden-from-lists fields directly to _model. Member types and rules are edited in child
 * MembersSection and RulesSection components held by reference, and PopulateModel copies their
 * state back into _model. The editor sits inside an Authorize component set to Read access, and
 * SubmitAsync sends the filled model to UpdateDynamicDistributionGroup as a background action.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/dynamic-distribution-list/general")]
    public class General : EditBase
    {
        /// <summary>
        /// Limits the manager picker to User accounts; it is passed to UserSelector as
        /// AccountTypes.
        /// </summary>
        private readonly ExchangeAccountType[] _accountTypes =
        [
            ExchangeAccountType.User
        ];

        /// <summary>
        /// The group being edited. InitializeAsync assigns it from the controller when Identity is
        /// set, and the editors and RulesSection then change it in place.
        /// </summary>
        private DynamicDistributionGroupUi _model = null!;
        /// <summary>
        /// The current picker selection. It starts empty and holds at most one row, because the
        /// selector is rendered with Multiple set to false.
        /// </summary>
        private ExchangeAccountRow[] _accounts = Array.Empty<ExchangeAccountRow>();

        /// <summary>
        /// Both references are set by reference capture in BuildForm, so they stay null until the
        /// form renders past the loading spinner; PopulateModel dereferences both.
        /// </summary>
        private RulesSection? _rulesSection;
        private MembersSection? _membersSection;

        protected override async Task InitializeAsync()
        {
            if (Identity != null)
            {
                _model = await Controller.GetDynamicDistributionListByIdentity(OrgItemId, Identity);
                // Only the part after the last '/' goes into the picker, so "org/Users/name"
                // becomes "name". A value without any '/' gives null and leaves the picker empty.
                string managedByName = GetManagedByAccountNameOnly(_model.ManagedBy);
                if ((!string.IsNullOrEmpty(managedByName)))
                {
                    // A single row built from the name only; the other ExchangeAccountRow fields
                    // keep their defaults.
                    _accounts = [new ExchangeAccountRow { AccountName = managedByName } ];
                }
            }

            // Called last, once _model and _accounts are in place.
            await base.InitializeAsync();
        }

        /// <summary>
        /// An empty or null selection clears the picker and also clears ManagedBy on the model.
        /// </summary>
        private void OnUsersChanged(ExchangeAccountRow[] selection)
        {
            // A null selection is stored as an empty array, so the picker always receives a
            // non-null Users value.
            _accounts = selection ?? [];

            if (selection != null && selection.Any())
            {
                // Only the first row becomes ManagedBy, matching the single-select picker. It
                // stores the bare AccountName, not the slash path the value was loaded from.
                _model.ManagedBy = selection[0].AccountName;
            }
            else
            {
                _model.ManagedBy = string.Empty;
            }
        }

        /// <summary>
        /// Runs through OnPopulateModel before the submit. Both section references must already be
        /// captured, which happens only after BuildForm has rendered while not loading.
        /// </summary>
        private void PopulateModel()
        {
            _model.IncludedRecipients = _membersSection!.IncludedRecipientTypes;
            _rulesSection!.PopulateModel(); 
        }

        private async Task SubmitAsync()
        {
            try
            {
                // The update runs inside BackgroundActions with localized start, success and error
                // texts. Any exception that escapes is shown as a toast through ErrorHelper and is
                // not rethrown from the submit handler.
                await BackgroundActions.RunActionAsync(
                    async () =>
                    {
                        await Controller.UpdateDynamicDistributionGroup(OrgItemId, _model);
                    },
                    LocalizationHelper.Localize(this, "Init.General"),
                    LocalizationHelper.Localize(this, "Success.General"),
                    LocalizationHelper.Localize(this, "Error.General")
                );
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Returns null for null, empty or slash-free input. A trailing slash, as in "org/", gives
        /// an empty string, which InitializeAsync also treats as no manager.
        /// </summary>
        private static string? GetManagedByAccountNameOnly(string? managedBy)
        {
            if (string.IsNullOrEmpty(managedBy))
                return null;

            int lastSlashIndex = managedBy.LastIndexOf('/');
            if (lastSlashIndex < 0)
                return null;

            // Returns the part after the last '/'
            return managedBy.Substring(lastSlashIndex + 1);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Authorize is given the dynamic distribution lists control and Read access. The edit
            // form is its child content, a fragment that takes a RoleAccessTypeUi.
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_DynamicDistributionLists);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                // The shared editor shell gets the model, the selected tab and both submit
                // callbacks; the tab body comes from BuildForm.
                content.OpenComponent<EditDistributionList<DynamicDistributionGroupUi>>(4);
                content.AddComponentParameter(5, "OrgItemId", OrgItemId);
                content.AddComponentParameter(6, "PackageId", PackageId);
                content.AddComponentParameter(7, "Identity", Identity);
                content.AddComponentParameter(9, "CurrentTab", EditTabs.General);
                content.AddComponentParameter(10, "Model", _model);
                content.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                // OnPopulateModel copies the section state into the model before OnValidSubmit
                // sends it.
                content.AddComponentParameter(12, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
                content.AddComponentParameter(13, "ChildContent", (RenderFragment)BuildForm);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            // While loading, only the spinner renders, so neither section is created and their
            // references are not yet captured.
            if (IsLoading)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<EditorWithLabelFor<string>>(1);
            // For names the model property this labelled editor is tied to. The value itself moves
            // through the Value and ValueChanged pair on the inner input, which writes straight
            // into _model.
            builder.AddComponentParameter(2, "For", (Expression<Func<string>>)(() => _model.DisplayName));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(4);
                editor.AddComponentParameter(5, "Value", _model.DisplayName);
                editor.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.DisplayName = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(7);
            builder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => _model.Alias));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(10);
                editor.AddComponentParameter(11, "Value", _model.Alias);
                editor.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Alias = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(13);
            builder.AddComponentParameter(14, "For", (Expression<Func<string>>)(() => _model.Notes));
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(16);
                editor.AddComponentParameter(17, "Value", _model.Notes);
                editor.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Notes = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(19);
            builder.AddComponentParameter(20, "For", (Expression<Func<string>>)(() => _model.ManagedBy));
            builder.AddComponentParameter(21, "Class", "mt-3");
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(editor =>
            {
                // A single-select search over organization accounts of the types in _accountTypes.
                // Each change goes through OnUsersChanged, which updates both _accounts and
                // ManagedBy.
                editor.OpenComponent<UserSelector>(23);
                editor.AddComponentParameter(24, "AccountTypes", _accountTypes);
                editor.AddComponentParameter(25, "Users", _accounts);
                editor.AddComponentParameter(26, "UsersChanged", EventCallback.Factory.Create<ExchangeAccountRow[]>(this, OnUsersChanged));
                editor.AddComponentParameter(27, "OrgItemId", OrgItemId);
                editor.AddComponentParameter(28, "Multiple", false);
                editor.AddComponentParameter(29, "SearchOrganizationAccounts", true);
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CheckBoxFor<bool>>(30);
            builder.AddComponentParameter(31, "For", (Expression<Func<bool>>)(() => _model.HiddenFromAddressListsEnabled));
            // The checkbox is bound the same way as the text inputs, with both a For expression
            // and an explicit value callback.
            builder.AddComponentParameter(32, "Value", _model.HiddenFromAddressListsEnabled);
            builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.HiddenFromAddressListsEnabled = value));
            builder.CloseComponent();

            builder.OpenComponent<MembersSection>(34);
            // Only the starting IncludedRecipients value is passed in. Edits stay inside the
            // section until PopulateModel reads IncludedRecipientTypes back.
            builder.AddComponentParameter(35, "IncludedRecipients", _model.IncludedRecipients);
            builder.AddComponentReferenceCapture(36, section => _membersSection = (MembersSection)section);
            builder.CloseComponent();

            builder.OpenComponent<RulesSection>(37);
            // Unlike MembersSection, RulesSection is handed _model itself, and its own
            // PopulateModel writes the rules into it.
            builder.AddComponentParameter(38, "Model", _model);
            builder.AddComponentReferenceCapture(39, section => _rulesSection = (RulesSection)section);
            builder.CloseComponent();
        }
    }
}
