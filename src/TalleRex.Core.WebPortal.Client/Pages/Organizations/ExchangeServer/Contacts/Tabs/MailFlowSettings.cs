/*
 * Shows and saves a contact's mail flow settings as a routable, authorized Blazor page whose
 * markup is built by hand in a render tree. InitializeAsync loads the settings through the
 * inherited Controller, copies the accept and reject account lists into fields, and sets each
 * radio mode from whether its list has any entries. The radio, account-list and checkbox callbacks
 * write straight into those fields and into _model, and the re-render they trigger shows or hides
 * each account list. On valid submit, SubmitAsync builds the lists from the current modes, stops
 * with a toast if an account name appears in both, and otherwise sends a new settings object
 * through BackgroundActions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Tabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/contacts/mailflow")]
    public class MailFlowSettings : EditContactBase
    {
        private ContactsMailFlowUi _model;

        /// <summary>
        /// Passed to the accept AccountsList as its Options; it sets the same five flags to true as
        /// the reject options below, only in a different order.
        /// </summary>
        private readonly ExchangeAccountOptions _acceptAccountsOptions = new()
        {
            Mailboxes = true,
            Contacts = true,
            SharedMailboxs = true,
            Equipments = true,
            Rooms = true
        };

        private readonly ExchangeAccountOptions _rejectAccountsOptions = new()
        {
            Mailboxes = true,
            Contacts = true,
            SharedMailboxs = true,
            Rooms = true,
            Equipments = true
        };

        /// <summary>
        /// Both lists stay null when the loaded model has no list; GetAcceptAccounts and
        /// GetRejectAccounts turn null into an empty array.
        /// </summary>
        private List<ExchangeAccountUi> _acceptAccounts;
        private List<ExchangeAccountUi> _rejectAccounts;

        /// <summary>
        /// Set once from the loaded data and then by the radio callback; it decides whether
        /// _acceptAccounts is sent at all.
        /// </summary>
        private AcceptMessagesType _acceptMessagesFrom;

        private RejectMessagesType _rejectMessagesFrom;

        protected override async Task InitializeAsync()
        {
            _model = await Controller.GetContactMailFlowSettings(OrgItemId, ContactId);

            // For example, two loaded accept accounts give OnlySelected, while a null or empty
            // list gives All. The reject mode below follows the same rule with Sender and None.
            _acceptMessagesFrom = _model.AcceptAccounts is not null && _model.AcceptAccounts.Any()
                ? AcceptMessagesType.OnlySelected
                : AcceptMessagesType.All;

            _rejectMessagesFrom = _model.RejectAccounts is not null && _model.RejectAccounts.Any()
                ? RejectMessagesType.Sender
                : RejectMessagesType.None;

            // ToList makes a new list, so the page edits that list and not the collection held by
            // the model. When the model list is null the field is left as it was.
            if (_model.AcceptAccounts is not null)
            {
                _acceptAccounts = _model.AcceptAccounts.ToList();
            }

            if (_model.RejectAccounts is not null)
            {
                _rejectAccounts = _model.RejectAccounts.ToList();
            }

            await Task.CompletedTask;
        }

        private async Task SubmitAsync()
        {
            try
            {
                // The lists come from the modes, so accounts picked before switching back to All
                // or None are dropped from the save, although they stay in the fields.
                var acceptAccounts = GetAcceptAccounts();
                var rejectAccounts = GetRejectAccounts();

                // IntersectBy compares AccountName with the default string equality, so the match
                // is case-sensitive, and it returns each matching accept entry once. For example,
                // accept [a, b] and reject [b, c] give [b], and the toast names "b".
                var duplicate = acceptAccounts
                    .IntersectBy(rejectAccounts.Select(r => r.AccountName), a => a.AccountName)
                    .ToList();

                if (duplicate.Any())
                {
                    await Js.ToastError(string.Format(CultureInfo.InvariantCulture,
                        LocalizationHelper.Localize<MailFlowSettings>(this, "Error.Duplicates"),
                        string.Join(", ", duplicate.Select(d => d.AccountName))), null, 5000);

                    // Returning here means nothing is sent while any name is in both lists.
                    return;
                }

                // A new object carries only the two lists and RequireSenderAuthentication, which
                // the checkbox keeps on _model; the three localized strings are the start, success
                // and error messages.
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await Controller.UpdateContactMailFlowSettings(OrgItemId, ContactId, new ContactsMailFlowUi
                    {
                        AcceptAccounts = acceptAccounts,
                        RejectAccounts = rejectAccounts,
                        RequireSenderAuthentication = _model.RequireSenderAuthentication
                    });
                }, LocalizationHelper.Localize<MailFlowSettings>(this, "Init.MailFlow"),
                    LocalizationHelper.Localize<MailFlowSettings>(this, "Success.MailFlow"),
                    LocalizationHelper.Localize<MailFlowSettings>(this, "Error.MailFlow"));
            }
            catch (Exception ex)
            {
                // Catches exceptions that escape the duplicate check or RunActionAsync and shows
                // them as a toast instead of letting them reach the renderer.
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private ExchangeAccountUi[] GetAcceptAccounts()
        {
            // Only OnlySelected sends the selected accounts, and a null list becomes an empty
            // array. Any other mode sends an empty array.
            return _acceptMessagesFrom switch
            {
                AcceptMessagesType.OnlySelected => _acceptAccounts?.ToArray() ?? [],
                _ => []
            };
        }

        private ExchangeAccountUi[] GetRejectAccounts()
        {
            // Only Sender sends the chosen reject accounts, with null turned into an empty array;
            // None or any other value sends none.
            return _rejectMessagesFrom switch
            {
                RejectMessagesType.Sender => _rejectAccounts?.ToArray() ?? [],
                _ => []
            };
        }

        /// <summary>
        /// The sequence numbers are fixed per source position so Blazor's diffing can match frames
        /// between renders; they must not be computed or reused.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditContact<ContactsMailFlowUi>>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "ContactId", ContactId);
            builder.AddComponentParameter(4, "CurrentTab", EditTabs.MailFlow);
            builder.AddComponentParameter(5, "Model", _model);
            // Passing this as the receiver means the page re-renders after SubmitAsync completes.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
            {
                // While IsLoading is set, a spinner takes the place of both panels, so their
                // fragments do not run.
                if (IsLoading)
                {
                    content.OpenComponent<Spinner>(8);
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<CollapsedPanel>(9);
                content.AddAttribute(10, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(11, LocalizationHelper.Localize<MailFlowSettings>(this, "Header.AcceptMessages"));
                }));
                content.AddAttribute(12, "Body", (RenderFragment)(body =>
                {
                    body.OpenElement(13, "div");
                    body.AddAttribute(14, "class", "pb-1");
                    body.OpenComponent<RadioEnum<AcceptMessagesType>>(15);
                    body.AddComponentParameter(16, "Inline", false);
                    body.AddComponentParameter(17, "SelectedItem", _acceptMessagesFrom);
                    // Storing the value and letting the callback re-render this page is what makes
                    // the check just below show or hide the account list.
                    body.AddComponentParameter(18, "SelectedItemChanged",
                        EventCallback.Factory.Create<AcceptMessagesType>(this, value => _acceptMessagesFrom = value));
                    body.CloseComponent();
                    body.CloseElement();

                    if (_acceptMessagesFrom == AcceptMessagesType.OnlySelected)
                    {
                        body.OpenComponent<AccountsList>(19);
                        body.AddComponentParameter(20, "Options", _acceptAccountsOptions);
                        body.AddComponentParameter(21, "HideIfGridEmpty", true);
                        body.AddComponentParameter(22, "OrgItemId", OrgItemId);
                        // The field is passed as is, which may be null, and AccountsChanged
                        // replaces the field with the list the child sends back.
                        body.AddComponentParameter(23, "Accounts", _acceptAccounts);
                        body.AddComponentParameter(24, "AccountsChanged",
                            EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _acceptAccounts = value));
                        body.CloseComponent();
                    }

                    body.OpenComponent<CheckBoxFor<bool>>(25);
                    // ValueExpression points the checkbox at _model.RequireSenderAuthentication so
                    // the surrounding EditContext can name that field; Value and ValueChanged keep
                    // the two in step.
                    body.AddComponentParameter(26, "ValueExpression", (Expression<Func<bool>>)(() => _model.RequireSenderAuthentication));
                    body.AddComponentParameter(27, "Value", _model.RequireSenderAuthentication);
                    body.AddComponentParameter(28, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => _model.RequireSenderAuthentication = value));
                    body.CloseComponent();
                }));
                content.CloseComponent();

                // Adds only whitespace markup between the two panels.
                content.AddMarkupContent(29, "\r\n        ");

                content.OpenComponent<CollapsedPanel>(30);
                content.AddAttribute(31, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(32, LocalizationHelper.Localize<MailFlowSettings>(this, "Header.RejectMessages"));
                }));
                content.AddAttribute(33, "Body", (RenderFragment)(body =>
                {
                    body.OpenElement(34, "div");
                    body.AddAttribute(35, "class", "pb-1");
                    body.OpenComponent<RadioEnum<RejectMessagesType>>(36);
                    body.AddComponentParameter(37, "Inline", false);
                    body.AddComponentParameter(38, "SelectedItem", _rejectMessagesFrom);
                    body.AddComponentParameter(39, "SelectedItemChanged",
                        EventCallback.Factory.Create<RejectMessagesType>(this, value => _rejectMessagesFrom = value));
                    body.CloseComponent();
                    body.CloseElement();

                    // Shown only in Sender mode, the same way the accept list appears only in
                    // OnlySelected mode.
                    if (_rejectMessagesFrom == RejectMessagesType.Sender)
                    {
                        body.OpenComponent<AccountsList>(40);
                        body.AddComponentParameter(41, "Options", _rejectAccountsOptions);
                        body.AddComponentParameter(42, "HideIfGridEmpty", true);
                        body.AddComponentParameter(43, "OrgItemId", OrgItemId);
                        body.AddComponentParameter(44, "Accounts", _rejectAccounts);
                        body.AddComponentParameter(45, "AccountsChanged",
                            EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _rejectAccounts = value));
                        body.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
