/*
 * Blazor page that edits which security groups and distribution lists a security group is a member
 * of. InitializeAsync loads the current memberships, sorted by display name, into
 * _selectedAccounts. BuildRenderTree wraps a GroupAccountsEditor in the shared Edit shell on the
 * MemberOf tab. The editor is bound two-way to _selectedAccounts, and Edit's save action calls
 * SubmitAsync, which sends the whole list back.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Tabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/groups/memberof")]
    public class MemberOf : EditSecurityGroupBase
    {
        /// <summary>
        /// A single options instance is kept for the page's lifetime and passed unchanged to the
        /// editor on every render, with both group kinds enabled.
        /// </summary>
        private readonly ExchangeAccountOptions _options = new ExchangeAccountOptions
        {
            SecurityGroups = true,
            DistributionLists = true
        };
        /// <summary>
        /// Holds the working membership list. It is empty until loaded, replaced whole by the
        /// editor's AccountsChanged callback, and sent as an array on save.
        /// </summary>
        private List<ExchangeAccountUi> _selectedAccounts = [];

        protected override async Task InitializeAsync()
        {
            var accounts = await Controller.GetSecurityGroupAccounts(OrgItemId, PackageId, SecurityGroupId);
            // OrderBy is stable, so accounts with equal display names keep the order the
            // controller returned them in.
            _selectedAccounts = accounts.OrderBy(x => x.DisplayName).ToList();
        }

        private async Task<bool> SubmitAsync()
        {
            try
            {
                // The update runs through BackgroundActions together with three localized messages
                // for the start, success and error states.
                await BackgroundActions.RunActionAsync(
                    async () => await Controller.UpdateSecurityGroupAccounts(OrgItemId, PackageId, SecurityGroupId, _selectedAccounts.ToArray()),
                    this.Localize("Init.MemberOf"),
                    this.Localize("Success.MemberOf"),
                    this.Localize("Error.MemberOf"));

                // True is returned once RunActionAsync completes without throwing. Any exception
                // it lets through is swallowed and turned into false for the Edit component.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The tree is built by hand. Sequence numbers must stay fixed per call site so Blazor can
        /// diff renders; gaps such as 19 and 22 are allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Edit>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "SecurityGroupId", SecurityGroupId);
            builder.AddComponentParameter(4, "CurrentTab", EditTabs.MemberOf);
            builder.AddComponentParameter(5, "Model", Model);
            builder.AddComponentParameter(6, "IsLoading", IsLoading);
            builder.AddComponentParameter(7, "LoadFailed", LoadFailed);
            // Retry re-runs LoadAsync, and the callback's receiver is this page, so the page
            // re-renders afterwards.
            builder.AddComponentParameter(8, "OnRetry", EventCallback.Factory.Create(this, LoadAsync));
            // The cast turns the method group into the Func<Task<bool>> delegate passed as OnSave.
            builder.AddComponentParameter(9, "OnSave", (Func<Task<bool>>)SubmitAsync);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                // While Model is null, only the shell renders, driven by the IsLoading and
                // LoadFailed parameters.
                if (Model != null)
                {
                    content.OpenElement(11, "section");
                    content.AddAttribute(12, "class", "group-edit-section group-edit-section--table");
                    // This value must match the h4 id below so screen readers label the section
                    // with its heading.
                    content.AddAttribute(13, "aria-labelledby", "group-edit-memberof");

                    content.OpenElement(14, "div");
                    content.AddAttribute(15, "class", "group-edit-section-heading");
                    content.OpenElement(16, "h4");
                    content.AddAttribute(17, "id", "group-edit-memberof");
                    content.AddContent(18, this.Localize("Groups"));
                    content.CloseElement();
                    content.OpenElement(20, "p");
                    content.AddContent(21, this.Localize("GroupsDescription"));
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenComponent<GroupAccountsEditor>(23);
                    content.AddComponentParameter(24, "Options", _options);
                    content.AddComponentParameter(25, "OrgItemId", OrgItemId);
                    content.AddComponentParameter(26, "Self", SelfAccount);
                    content.AddComponentParameter(27, "AddLabel", this.Localize("AddGroups"));
                    content.AddComponentParameter(28, "TableTitle", this.Localize("GroupsTable"));
                    content.AddComponentParameter(29, "EmptyTitle", this.Localize("NoGroups"));
                    content.AddComponentParameter(30, "EmptyHint", this.Localize("NoGroupsHint"));
                    content.AddComponentParameter(31, "ConfirmRemove", this.Localize("ConfirmRemoveGroup"));
                    content.AddComponentParameter(32, "ConfirmRemoveSelected", this.Localize("ConfirmRemoveGroups"));
                    content.AddComponentParameter(33, "Accounts", _selectedAccounts);
                    content.AddComponentParameter(34, "AccountsChanged",
                        EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _selectedAccounts = value));
                    content.CloseComponent();

                    content.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }
}
