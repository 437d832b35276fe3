/*
 * Blazor tab page that loads the groups a mailbox belongs to, lets the user edit them in an
 * accounts list and saves them back. InitializeAsync fetches the members model and copies its
 * accounts into a separate working list. AccountsList edits that list through a two-way binding.
 * PopulateModel, passed to the editor as OnPopulateModel, writes the list back into the model.
 * SubmitData sends the model to the controller. The render tree is built by hand inside the shared
 * EditMailbox component.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/mailboxes/members")]
    public class Members : EditMailboxBase
    {
        /// <summary>
        /// One options instance, reused on every render, that tells the accounts list to include
        /// distribution lists and security groups.
        /// </summary>
        private readonly ExchangeAccountOptions _accountsOptions = new()
        {
            DistributionLists = true,
            SecurityGroups = true
        };
        private MailboxMembersUi _model;
        private List<ExchangeAccountUi> _accounts;

        protected override async Task InitializeAsync()
        {
            _model = await MailboxController.GetMailboxMembers(OrgItemId, PackageId, MailboxId);
            // A null Accounts array becomes an empty list, so the accounts list is never bound to
            // null.
            _accounts = _model.Accounts?.ToList() ?? new List<ExchangeAccountUi>();
        }

        private async Task SubmitData()
        {
            // Any exception that escapes the background action is caught here and shown as a toast
            // rather than propagating to the form.
            try
            {
                await BackgroundActions.RunActionAsync(
                    async () =>
                    {
                        await MailboxController.UpdateMailboxMembers(OrgItemId, MailboxId, _model);
                    },
                    this.Localize("Init.Members"),
                    this.Localize("Success.Members"),
                    ""
                );
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private void PopulateModel()
        {
            // The model keeps an array while the UI edits a list, so the array is rebuilt from the
            // list; a null list stores an empty array.
            _model.Accounts = _accounts?.ToArray() ?? [];
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are constant literals, unique within each builder, so Blazor's
            // diffing can match frames between renders.
            builder.OpenComponent<EditMailbox<MailboxMembersUi>>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "MailboxId", (int?)MailboxId);
            builder.AddComponentParameter(4, "CurrentTab", EditTabs.MemberOf);
            builder.AddComponentParameter(5, "Model", _model);
            builder.AddComponentParameter(6, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitData));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                // While the base page is still loading, only the spinner is rendered and the panel
                // with its list is skipped.
                if (IsLoading)
                {
                    content.OpenComponent<Spinner>(9);
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<CollapsedPanel>(10);
                content.AddAttribute(11, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(12, this.Localize("Header.Groups"));
                }));
                content.AddAttribute(13, "Body", (RenderFragment)(body =>
                {
                    body.OpenComponent<AccountsList>(14);
                    body.AddComponentParameter(15, "Options", _accountsOptions);
                    body.AddComponentParameter(16, "HideIfGridEmpty", true);
                    body.AddComponentParameter(17, "OrgItemId", OrgItemId);
                    body.AddComponentParameter(18, "Accounts", _accounts);
                    // The component reports a new list, and the callback replaces the working list
                    // reference with it, so the next PopulateModel copies the edited selection.
                    body.AddComponentParameter(19, "AccountsChanged",
                        EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _accounts = value));
                    body.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
