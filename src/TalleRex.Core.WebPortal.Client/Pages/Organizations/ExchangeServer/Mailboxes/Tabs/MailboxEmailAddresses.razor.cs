/*
 * Shows the email addresses of one mailbox and lets the user add an address, make one selected
 * address primary, or delete selected non-primary addresses. InitializeAsync loads the list into
 * _emailAddresses. The table reads that field through a data callback, so each change refreshes by
 * replacing the field first and then calling Reload on the captured table. The table's selection
 * callback keeps _selectedAddresses current, and PrimaryDisabled and DeleteDisabled derive the
 * button states from it on every render. All three changes run through the inherited DoAction
 * while a global spinner is held.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;

/// <summary>
/// [Authorize] makes the router require an authenticated user before the page renders, and
/// MainLayout wraps it.
/// </summary>
[Route("/organizations/exchange-server/mailboxes/emails")]
[Layout(typeof(MainLayout))]
[Authorize]
public class MailboxEmailAddresses : EditMailboxBase
{
    /// <summary>
    /// Null until InitializeAsync has finished. While it is null, the list section is not rendered
    /// and SetPrimaryAddress sends nothing. After an add or delete, the whole array is replaced
    /// rather than edited.
    /// </summary>
    private ExchangeEmailAddressUi[] _emailAddresses;

    /// <summary>
    /// Starts as an empty array rather than null, so Length and Any can be read before the table
    /// has reported a selection. It holds whatever array the table last passed to
    /// OnSelectionChanged.
    /// </summary>
    private ExchangeEmailAddressUi[] _selectedAddresses = Array.Empty<ExchangeEmailAddressUi>();

    /// <summary>
    /// Set by the component reference capture when the editor renders. It is null before that,
    /// which is why AddEmailAddress checks it before reading Email.
    /// </summary>
    private EOEmailAdressEditor _emailEditor;
    /// <summary>
    /// Captured the same way when the table renders. The null-conditional Reload calls skip the
    /// refresh when the table has not been rendered yet, for example while loading or before the
    /// list exists.
    /// </summary>
    private ISimpleTable _table;

    /// <summary>
    /// Replaces the array with the server's current list. Add and delete call it again before
    /// Reload, so the table's data callback returns the new rows.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        _emailAddresses = await MailboxController.GetMailboxEmailAddresses(OrgItemId, MailboxId);
    }

    private async Task SetPrimaryAddress()
    {
        // Applies the same rule as PrimaryDisabled, exactly one selected row. For example, 0 or 2
        // selected rows show a warning and return without any server call.
        if (_selectedAddresses.Length != 1)
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Warning.SetPrimary"));
            return;
        }

        // When the loaded list is null or empty, nothing is sent and the table is not reloaded.
        if (_emailAddresses != null && _emailAddresses.Any())
        {
            await SetPrimary();
            // The flags are not rewritten locally. A successful call fetches the list again in
            // DoAction, and a failed one leaves the flags as the server holds them.
            _table?.Reload(true);
        }
    }

    
    private async Task SetPrimary()
    {
        // The single selected address is the one sent. With none selected, nothing is sent and no
        // spinner is shown.
        ExchangeEmailAddressUi primary = _selectedAddresses.FirstOrDefault();
        if (primary != null)
        {
            // await using disposes the spinner asynchronously when the method leaves this block,
            // after DoAction has completed.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            await DoAction(async () =>
            {
                // primary is a local captured by the lambda, so the address sent is the one picked
                // before the spinner appeared, even if the selection changes while awaiting. A
                // null EmailAddress is passed as an empty string.
                await MailboxController.SetPrimaryEmailAddress(OrgItemId, MailboxId, primary.EmailAddress ?? string.Empty);
            },
            LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Init.SetPrimary"),
            LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Success.SetPrimary"));
        }
    }

    /// <summary>
    /// Sends the address built by the editor. On success it clears the editor input, reloads the
    /// list and refreshes the table, all inside one DoAction.
    /// </summary>
    private async Task AddEmailAddress()
    {
        if (_emailEditor != null)
        {
            // The emptiness check reads AccountName, while the value sent is Email.Email. An empty
            // or null account name shows a warning and stops before any spinner or server call.
            if (string.IsNullOrEmpty(_emailEditor.Email.AccountName))
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Warning.EmailEmpty"));
                return;
            }
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            await DoAction(async () =>
            {
                // The three steps after this call run only if it returns without throwing.
                // InitializeAsync must replace _emailAddresses before Reload, because the table's
                // data callback reads the field at reload time.
                await MailboxController.AddEmailAddress(OrgItemId, MailboxId, _emailEditor.Email.Email);
                // Clearing the account name empties the editor's input, ready for the next entry.
                _emailEditor.Email.AccountName = string.Empty;
                await InitializeAsync();
                _table?.Reload(true);
            },
            LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Init.AddAddress"),
            LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Success.AddAddress"));
        }
    }

    /// <summary>
    /// The table passes the full current selection each time, not a change. Because the callback is
    /// created with this as receiver, the page re-renders afterwards, which recomputes the Disabled
    /// flags of both action buttons.
    /// </summary>
    private void OnSelectionChanged(ExchangeEmailAddressUi[] selectedItems)
    {
        _selectedAddresses = selectedItems;
    }

    private async Task DeleteAddresses()
    {
        // With nothing selected, the method does nothing: no spinner, no call.
        if (_selectedAddresses.Any())
        {
            // Primary addresses are dropped from the request. For example, selecting the primary
            // plus two aliases sends only the two aliases. Where is lazy and only runs at ToArray
            // inside the action, over the array this field held when this line ran.
            var toDelete = _selectedAddresses.Where(s => s.IsPrimary == false);
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            await DoAction(async () =>
            {
                await MailboxController.DeleteEmailAddresses(OrgItemId, MailboxId, toDelete.Select(e => e.EmailAddress).ToArray());
                await InitializeAsync();
                _table?.Reload(true);
            },
            LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Init.DeleteAddresses"),
            LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Success.DeleteAddresses"));
        }
    }

    /// <summary>
    /// The Set primary button is enabled only for exactly one selected row. For example, 0 selected
    /// gives true (disabled), 1 gives false, and 3 gives true.
    /// </summary>
    private bool PrimaryDisabled()
    {
        return _selectedAddresses.Length != 1;
    }

    /// <summary>
    /// Delete is disabled when nothing is selected or when every selected row is primary. For
    /// example, [primary] gives true, [primary, alias] gives false, and delete then sends just the
    /// alias.
    /// </summary>
    private bool DeleteDisabled()
    {
        if (_selectedAddresses.Any())
        {
            return Array.TrueForAll(_selectedAddresses, s => s.IsPrimary);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Builds the page: the user header, the tab strip, and then either a loading spinner or the
    /// editor and address table. The sequence numbers are fixed literals that the renderer uses to
    /// match elements between renders when diffing, so they must stay constant per position and
    /// must not be computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "mailbox-email-addresses-page");
        __builder.AddAttribute(2, "b-o6ehvl1ync");
        __builder.OpenComponent<PageContainerExt>(3);
        // The page container takes its Control from EditMailboxHelper for the EmailAddresses tab.
        __builder.AddComponentParameter(4, "Control", (object)RuntimeHelpers.TypeCheck<Control>(EditMailboxHelper.GetControl(EditTabs.EmailAddresses)));
        __builder.AddAttribute(5, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // The header shows the mailbox's account with ShowVip set, using the same ids the tabs
            // get.
            __builder2.OpenComponent<UserInfo>(6);
            __builder2.AddComponentParameter(7, "OrgItemId", (object)RuntimeHelpers.TypeCheck<int>(OrgItemId));
            __builder2.AddComponentParameter(8, "AccountId", (object)RuntimeHelpers.TypeCheck<int?>(MailboxId));
            __builder2.AddComponentParameter(9, "PackageId", (object)RuntimeHelpers.TypeCheck<int>(PackageId));
            __builder2.AddComponentParameter(10, "ShowVip", (object)RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\r\n        ");
            // The tab strip marks EmailAddresses as current and gets the org, mailbox, package and
            // user ids to build the other tabs.
            __builder2.OpenComponent<EditMailboxTabs>(12);
            __builder2.AddComponentParameter(13, "OrgItemId", (object)RuntimeHelpers.TypeCheck<int>(OrgItemId));
            __builder2.AddComponentParameter(14, "MailboxId", (object)RuntimeHelpers.TypeCheck<int?>(MailboxId));
            __builder2.AddComponentParameter(15, "CurrentTab", (object)RuntimeHelpers.TypeCheck<EditTabs>(EditTabs.EmailAddresses));
            __builder2.AddComponentParameter(16, "PackageId", (object)RuntimeHelpers.TypeCheck<int>(PackageId));
            __builder2.AddComponentParameter(17, "UserId", (object)RuntimeHelpers.TypeCheck<int>(UserId));
            __builder2.CloseComponent();

            // The return leaves only this child-content lambda, so the header and tabs still
            // render. The editor and table are skipped, and their references are not captured on
            // this pass.
            if (IsLoading)
            {
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "mailbox-email-addresses-loading");
                __builder2.AddAttribute(20, "b-o6ehvl1ync");
                __builder2.OpenComponent<Spinner>(21);
                __builder2.AddComponentParameter(22, "DisplayLabel", (object)RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                return;
            }

            __builder2.OpenElement(23, "div");
            __builder2.AddAttribute(24, "class", "mailbox-email-addresses-content");
            __builder2.AddAttribute(25, "b-o6ehvl1ync");
            __builder2.OpenElement(26, "section");
            __builder2.AddAttribute(27, "class", "mailbox-email-addresses-editor");
            __builder2.AddAttribute(28, "aria-labelledby", "mailbox-email-addresses-add-title");
            __builder2.AddAttribute(29, "b-o6ehvl1ync");
            __builder2.OpenElement(30, "div");
            __builder2.AddAttribute(31, "class", "mailbox-email-addresses-section-heading");
            __builder2.AddAttribute(32, "b-o6ehvl1ync");
            __builder2.OpenElement(33, "h2");
            __builder2.AddAttribute(34, "id", "mailbox-email-addresses-add-title");
            __builder2.AddAttribute(35, "b-o6ehvl1ync");
            __builder2.AddContent(36, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "AddAddressTitle"));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(37, "\r\n                        ");
            __builder2.OpenElement(38, "p");
            __builder2.AddAttribute(39, "b-o6ehvl1ync");
            __builder2.AddContent(40, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "AddAddressDescription"));
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(41, "\r\n\r\n                    ");
            __builder2.OpenElement(42, "div");
            __builder2.AddAttribute(43, "class", "mailbox-email-addresses-editor-row");
            __builder2.AddAttribute(44, "b-o6ehvl1ync");
            __builder2.OpenElement(45, "div");
            __builder2.AddAttribute(46, "class", "mailbox-email-addresses-editor-control");
            __builder2.AddAttribute(47, "b-o6ehvl1ync");
            // The editor gets the organization id, which it may need for the domain choices shown
            // with the dropdown selector. Its instance is captured into _emailEditor, which
            // AddEmailAddress reads.
            __builder2.OpenComponent<EOEmailAdressEditor>(48);
            __builder2.AddComponentParameter(49, "OrgItemId", (object)RuntimeHelpers.TypeCheck<int>(OrgItemId));
            __builder2.AddComponentParameter(50, "UseDropdownSelector", (object)RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddComponentReferenceCapture(51, (Action<object>)(__value => _emailEditor = (EOEmailAdressEditor)__value));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(52, "\r\n                        ");
            // The Add button's handler is AddEmailAddress, which does its own empty check and is
            // never disabled here.
            __builder2.OpenComponent<Button>(53);
            __builder2.AddComponentParameter(54, "Style", (object)RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Primary));
            __builder2.AddComponentParameter(55, "IconClass", (object)"fas fa-plus");
            __builder2.AddComponentParameter(56, "OnClick", (object)RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, AddEmailAddress)));
            __builder2.AddComponentParameter(57, "Class", (object)"mailbox-email-addresses-add");
            __builder2.AddAttribute(58, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.AddContent(59, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Button.AddAddress"));
            }));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();

            // The list section, including the table and its action buttons, renders only after the
            // first load has produced an array. An empty array still renders it, with a count of
            // zero.
            if (_emailAddresses != null)
            {
                __builder2.OpenElement(60, "section");
                __builder2.AddAttribute(61, "class", "mailbox-email-addresses-list");
                __builder2.AddAttribute(62, "aria-labelledby", "mailbox-email-addresses-list-title");
                __builder2.AddAttribute(63, "b-o6ehvl1ync");
                __builder2.OpenElement(64, "div");
                __builder2.AddAttribute(65, "class", "mailbox-email-addresses-list-heading");
                __builder2.AddAttribute(66, "b-o6ehvl1ync");
                __builder2.OpenElement(67, "div");
                __builder2.AddAttribute(68, "b-o6ehvl1ync");
                __builder2.OpenElement(69, "h2");
                __builder2.AddAttribute(70, "id", "mailbox-email-addresses-list-title");
                __builder2.AddAttribute(71, "b-o6ehvl1ync");
                __builder2.AddContent(72, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "List.Addresses"));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(73, "\r\n                                ");
                __builder2.OpenElement(74, "p");
                __builder2.AddAttribute(75, "b-o6ehvl1ync");
                // The count is the length of the whole loaded array, not the number of rows on the
                // current page.
                __builder2.AddContent(76, LocalizationHelper.LocalizeFormat<MailboxEmailAddresses>(this, "AddressesCount", _emailAddresses.Length));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();

                __builder2.AddMarkupContent(77, "\r\n\r\n                        ");
                __builder2.OpenComponent<SimpleTable<ExchangeEmailAddressUi>>(78);
                // The callback reads _emailAddresses each time the table asks for data, which is
                // why refreshing only needs the field replaced and then Reload called.
                __builder2.AddComponentParameter(79, "Data", (object)(Func<Task<ExchangeEmailAddressUi[]>>)(() => SimpleTableDataHelper.ForSimpleTable(_emailAddresses.AsEnumerable())));
                __builder2.AddComponentParameter(80, "ShowColumnVisibility", (object)RuntimeHelpers.TypeCheck<bool>(false));
                __builder2.AddComponentParameter(81, "ShowInPanel", (object)RuntimeHelpers.TypeCheck<bool>(false));
                // A pager is shown with a fixed page size of 10 and no size selector, so an 11th
                // address goes to page two.
                __builder2.AddComponentParameter(82, "ShowPager", (object)RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddComponentParameter(83, "ShowPageSize", (object)RuntimeHelpers.TypeCheck<bool>(false));
                __builder2.AddComponentParameter(84, "DefaultPageSize", RuntimeHelpers.TypeCheck<SimpleTablePageSize?>(SimpleTablePageSize.Size10));
                __builder2.AddComponentParameter(85, "Selectable", (object)RuntimeHelpers.TypeCheck<bool>(true));
                // Selection changes flow to OnSelectionChanged, which is the only place
                // _selectedAddresses is updated.
                __builder2.AddComponentParameter(86, "OnSelectedChanged", (object)RuntimeHelpers.TypeCheck<EventCallback<ExchangeEmailAddressUi[]>>(EventCallback.Factory.Create<ExchangeEmailAddressUi[]>(this, OnSelectionChanged)));
                __builder2.AddComponentParameter(87, "ActionsBarClass", (object)"mailbox-email-addresses-table-actions");
                __builder2.AddAttribute(88, "ActionsBar", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(89, "div");
                    __builder3.AddAttribute(90, "class", "mailbox-email-addresses-actions");
                    __builder3.AddAttribute(91, "b-o6ehvl1ync");
                    __builder3.OpenComponent<Button>(92);
                    __builder3.AddComponentParameter(93, "Style", (object)RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Primary));
                    __builder3.AddComponentParameter(94, "IconClass", (object)"fas fa-check");
                    __builder3.AddComponentParameter(95, "OnClick", (object)RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, SetPrimaryAddress)));
                    // PrimaryDisabled runs on each render of the actions bar, so the button state
                    // follows the latest selection.
                    __builder3.AddComponentParameter(96, "Disabled", (object)RuntimeHelpers.TypeCheck<bool>(PrimaryDisabled()));
                    __builder3.AddAttribute(97, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.AddContent(98, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Button.SetPrimary"));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(99, "\r\n                                    ");
                    __builder3.OpenComponent<Button>(100);
                    __builder3.AddComponentParameter(101, "Style", (object)RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Secondary));
                    __builder3.AddComponentParameter(102, "IconClass", (object)"fas fa-trash");
                    __builder3.AddComponentParameter(103, "OnClick", (object)RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, DeleteAddresses)));
                    // DeleteDisabled keeps Delete off for an empty or all-primary selection, so
                    // DeleteAddresses is never reached from the button with nothing left to send.
                    __builder3.AddComponentParameter(104, "Disabled", (object)RuntimeHelpers.TypeCheck<bool>(DeleteDisabled()));
                    __builder3.AddAttribute(105, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.AddContent(106, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Button.DeleteSelected"));
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }));
                __builder2.AddAttribute(107, "Columns", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<SimpleColumn<ExchangeEmailAddressUi>>(108);
                    __builder3.AddComponentParameter(109, "Width", (int?)70);
                    __builder3.AddComponentParameter(110, "WidthUnit", SizeUnit.Percent);
                    __builder3.AddComponentParameter(111, "Title", LocalizationHelper.Localize<MailboxEmailAddresses>(this, "EmailAddress"));
                    __builder3.AddComponentParameter(112, "Property", "EmailAddress");
                    __builder3.AddComponentParameter(113, "ChildContent", (RenderFragment<ExchangeEmailAddressUi>)(context => __builder4 =>
                    {
                        __builder4.OpenElement(114, "span");
                        __builder4.AddAttribute(115, "class", "mailbox-email-address-value");
                        __builder4.AddAttribute(116, "b-o6ehvl1ync");
                        __builder4.AddContent(117, context.EmailAddress);
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(118, "\r\n                                ");
                    __builder3.OpenComponent<SimpleColumn<ExchangeEmailAddressUi>>(119);
                    __builder3.AddComponentParameter(120, "Width", (int?)30);
                    __builder3.AddComponentParameter(121, "WidthUnit", SizeUnit.Percent);
                    __builder3.AddComponentParameter(122, "Title", LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Status"));
                    __builder3.AddComponentParameter(123, "Property", "IsPrimary");
                    __builder3.AddComponentParameter(124, "ChildContent", (RenderFragment<ExchangeEmailAddressUi>)(context => __builder4 =>
                    {
                        // The status column shows the primary label with a check icon for the
                        // primary address, and the Alias label for every other address.
                        if (context.IsPrimary)
                        {
                            __builder4.OpenElement(125, "span");
                            __builder4.AddAttribute(126, "class", "mailbox-email-address-primary");
                            __builder4.AddAttribute(127, "b-o6ehvl1ync");
                            __builder4.AddMarkupContent(128, "<i class=\"fas fa-check\" aria-hidden=\"true\" b-o6ehvl1ync></i>\r\n                                            ");
                            __builder4.AddContent(129, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Primary"));
                            __builder4.CloseElement();
                        }
                        else
                        {
                            __builder4.OpenElement(130, "span");
                            __builder4.AddAttribute(131, "class", "mailbox-email-address-secondary");
                            __builder4.AddAttribute(132, "b-o6ehvl1ync");
                            __builder4.AddContent(133, LocalizationHelper.Localize<MailboxEmailAddresses>(this, "Alias"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                }));
                // Captures the table into _table so the action methods can call Reload after
                // changing _emailAddresses.
                __builder2.AddComponentReferenceCapture(134, (Action<object>)(__value => _table = (SimpleTable<ExchangeEmailAddressUi>)__value));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }

            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
