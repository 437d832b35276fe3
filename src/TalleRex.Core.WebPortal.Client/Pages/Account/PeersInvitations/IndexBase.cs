/*
 * Renders a peer-invitations page for one user taken from the userId query value. It loads that
 * user's info once, showing a spinner until it arrives. It then renders a paged table whose data
 * delegate asks the peers-invitations controller for rows filtered by that user. Subclasses supply
 * only the Control that drives authorization, title and icon. Row buttons resend or delete an
 * invitation through the controller, with a spinner during the call and a toast afterwards, then
 * reload the table through the reference captured when it rendered.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeersInvitations;

public abstract class IndexBase : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute on every element this class renders itself, including the two
    /// markup constants; child components such as Spinner and LinkButton are not given it here.
    /// </summary>
    private const string CssScope = "b-2ephe43glh";
    /// <summary>
    /// Dash placeholder for empty email, created and expiry cells; it is raw markup, so it goes in
    /// through AddMarkupContent rather than as text.
    /// </summary>
    private const string EmptyValueMarkup = "<span class=\"peer-invitation-empty\" " + CssScope + ">—</span>";
    private const string CustomerIconMarkup = "<i class=\"far fa-building\" aria-hidden=\"true\" " + CssScope + "></i>";

    /// <summary>
    /// A new filter is built on each access, so it always carries the current UserId; the table's
    /// data delegate merges it with the table's own paging filter.
    /// </summary>
    private PeerInvitationTablePagedFilter Filter => new()
    {
        UserId = UserId
    };

    /// <summary>
    /// Starts true so the first render shows the spinner; only OnInitializedAsync clears it, after
    /// the user info has arrived.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Assigned by the reference capture once the table renders; it stays null while the spinner is
    /// shown, which is why ReloadData checks it.
    /// </summary>
    private SimpleTable<PeerInvitationUi> _table = null!;
    private UserUi _user = null!;

    protected abstract Control PeersInvitationsIndexControl { get; }

    [Inject] protected IPeersInvitationsController PeerController { get; set; }

    [Inject] protected IUsersController UserController { get; set; }

    [Inject] protected IJSRuntime JS { get; set; } = null!;

    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Read from the userId query value; when the query lacks it the value stays 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Picks the first non-blank label: company name, then first and last name, then user name.
    /// Example: CompanyName "  ", FirstName "Ana", LastName null gives "Ana". With no user loaded
    /// every branch yields null.
    /// </summary>
    private string? CustomerContext =>
        (string.IsNullOrWhiteSpace(_user?.CompanyName) ? null : _user.CompanyName) ??
        GetFullName(_user) ??
        _user?.UserName;

    /// <summary>
    /// Super admins, and administrators who are not peers, see the customer column; other roles and
    /// a not-yet-loaded user do not.
    /// </summary>
    private bool IsCustomerNameVisible =>
        _user is { Role: UserRoleUi.SuperAdmin } ||
        (_user is { Role: UserRoleUi.Administrator, IsPeer: false });

    protected override async Task OnInitializedAsync()
    {
        // The flag is cleared only after this await, so the column set and the customer label are
        // never built before the user is known.
        _user = await UserController.GetUserInfo(UserId);
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private static string? GetFullName(UserUi? user)
    {
        if (user is null)
        {
            return null;
        }

        // Blank parts are dropped before joining, so "Ana" and "" give "Ana" with no trailing
        // space. If both are blank, the empty result becomes null, so CustomerContext falls
        // through to the user name.
        var fullName = string.Join(
            " ",
            new[] { user.FirstName, user.LastName }
                .Where(value => !string.IsNullOrWhiteSpace(value)));

        return !string.IsNullOrWhiteSpace(fullName)
            ? fullName
            : null;
    }

    private async Task ReloadData()
    {
        // Skips the reload while no table has been captured yet.
        if (_table is not null)
        {
            await _table.Reload(true);
        }
    }

    private async Task ResendInvitation(PeerInvitationUi invitation)
    {
        try
        {
            // await using disposes the spinner whenever the try block is left, so on failure it is
            // disposed before the catch block's toast is shown.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            var publicLinkBase = UrlInfoAddressHelper.PublicLinks;
            // The public links path is made absolute against the app's base URI, so the controller
            // receives a full URL rather than a relative path.
            var absolutePublicLinkBase = NavigationManager.ToAbsoluteUri(publicLinkBase).ToString();

            await PeerController.ResendPeerInvitation(invitation.UserId, absolutePublicLinkBase);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<IndexBase>(this, "Message_ResendInvitationSuccess"));
            await ReloadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<IndexBase>(this, "Message_ResendInvitationFailed"));
        }
    }

    private async Task ConfirmDeletePeerInvitation(PeerInvitationUi invitation)
    {
        // Confirmation is asked before the try block and before the spinner, so cancelling returns
        // without any controller call or toast.
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<IndexBase>(this, "Message_ConfirmDeleteInvitation")))
        {
            return;
        }

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await PeerController.DeletePeerInvitation(invitation.UserId);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<IndexBase>(this, "Message_DeleteInvitationSuccess"));
            await ReloadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<IndexBase>(this, "Message_DeleteInvitationFailed"));
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals, as the render-tree diff expects. This method uses 0–6,
    /// the page content 7–19 plus 98 and 114, the columns 20–97 and the actions bar 99–113; a
    /// change in one region must keep its numbers clear of the others.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-invitations-page");
        builder.AddAttribute(2, CssScope);
        // Content renders only inside the Authorize component with the page Control and View
        // access; the access context it hands to ChildContent is ignored.
        builder.OpenComponent<Authorize>(3);
        builder.AddComponentParameter(4, "Control", PeersInvitationsIndexControl);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(6, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => RenderPageContent));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "peer-invitations-loading");
            builder.AddAttribute(9, "role", "status");
            builder.AddAttribute(10, "aria-live", "polite");
            builder.AddAttribute(11, CssScope);
            builder.OpenComponent<Spinner>(12);
            builder.AddComponentParameter(13, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<SimpleTable<PeerInvitationUi>>(14);
        builder.AddComponentParameter(15, "Title", PeersInvitationsIndexControl.Title);
        builder.AddComponentParameter(16, "IconClass", IconsHelper.Class(PeersInvitationsIndexControl.Icon));
        // The table calls this delegate with its own paging, sorting and search filter. ToDto
        // combines that with Filter, so the request is limited to UserId, and the controller's
        // pending result is converted into the table's paged data.
        builder.AddComponentParameter(17, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<PeerInvitationUi>>>(async filter =>
                await TableDataHelper.ForSimpleTable<PeerInvitationUi>(PeerController.GetPeerInvitationsPaged(TableDataHelper.ToDto(filter, Filter)))));
        // The default ascending sort by customer name applies even when the customer column is
        // hidden for the current role.
        builder.AddComponentParameter(18, "DefaultOrderByAsc", (Expression<Func<PeerInvitationUi, object>>)(x => x.CustomerName));
        builder.AddAttribute(19, "Columns", (RenderFragment)RenderColumns);
        builder.AddAttribute(98, "ActionsBar", (RenderFragment)RenderActionsBar);
        // Captures the table instance so ReloadData can refresh it after a resend or delete.
        builder.AddComponentReferenceCapture(114, value => _table = (SimpleTable<PeerInvitationUi>)value);
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // This column has no template, so it takes only sequences 20–23 and the next column can
        // start at 24.
        if (IsCustomerNameVisible)
        {
            AddColumn(builder, 20, x => x.CustomerName, true, false);
        }

        // User name is the only searchable column.
        AddColumn(builder, 24, x => x.UserName, true, true, context => content =>
        {
            content.OpenElement(29, "span");
            content.AddAttribute(30, "class", "peer-invitation-user");
            content.AddAttribute(31, CssScope);
            content.AddContent(32, context.UserName);
            content.CloseElement();
        });

        AddColumn(builder, 34, x => x.Email, false, false, context => content =>
        {
            if (!string.IsNullOrWhiteSpace(context.Email))
            {
                content.OpenElement(39, "a");
                content.AddAttribute(40, "class", "peer-invitation-email");
                // Non-blank addresses become mailto links; blank ones get the dash placeholder
                // instead of an empty link.
                content.AddAttribute(41, "href", $"mailto:{context.Email}");
                content.AddAttribute(42, CssScope);
                content.AddContent(43, context.Email);
                content.CloseElement();
            }
            else
            {
                content.AddMarkupContent(44, EmptyValueMarkup);
            }
        });

        AddColumn(builder, 46, x => x.PrimaryPhone, false, false, context => content =>
        {
            content.OpenElement(51, "span");
            content.AddAttribute(52, CssScope);
            // Unlike the other cells, phone always renders a span and falls back to a plain-text
            // dash rather than the markup placeholder.
            content.AddContent(53, string.IsNullOrWhiteSpace(context.PrimaryPhone) ? "—" : context.PrimaryPhone);
            content.CloseElement();
        });

        AddColumn(builder, 55, x => x.CreatedCode, true, false, context => content =>
        {
            if (context?.CreatedCode != null)
            {
                content.OpenElement(60, "span");
                content.AddAttribute(61, "class", "peer-invitation-date");
                content.AddAttribute(62, CssScope);
                content.AddContent(63, context.CreatedCode.Value.ToShortDateString());
                content.CloseElement();
            }
            else
            {
                content.AddMarkupContent(64, EmptyValueMarkup);
            }
        });

        AddColumn(builder, 66, x => x.ExpiredCode, true, false, context => content =>
        {
            if (context?.ExpiredCode != null)
            {
                // Only the date parts are compared, so an invitation expiring today at any hour
                // still counts as active. One dated yesterday gets the expired modifier class.
                var isExpired = context.ExpiredCode.Value.Date < DateTime.Today;
                content.OpenElement(71, "span");
                content.AddAttribute(72, "class", isExpired ? "peer-invitation-expiry peer-invitation-expiry--expired" : "peer-invitation-expiry peer-invitation-expiry--active");
                content.AddAttribute(73, CssScope);
                content.AddContent(74, context.ExpiredCode.Value.ToShortDateString());
                content.CloseElement();
            }
            else
            {
                content.AddMarkupContent(75, EmptyValueMarkup);
            }
        });

        // The actions column is right-aligned at a fixed 104 px and has no For expression, so it
        // is not bound to a property.
        builder.OpenComponent<SimpleColumn<PeerInvitationUi>>(77);
        builder.AddComponentParameter(78, "Title", LocalizationHelper.Localize<IndexBase>(this, "Column_Actions"));
        builder.AddComponentParameter(79, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddComponentParameter(80, "Width", (int?)104);
        builder.AddComponentParameter(81, "WidthUnit", SizeUnit.Px);
        builder.AddAttribute(82, "Template", (RenderFragment<PeerInvitationUi>)(context => content =>
        {
            content.OpenElement(83, "div");
            content.AddAttribute(84, "class", "peer-invitation-actions");
            content.AddAttribute(85, CssScope);

            content.OpenComponent<LinkButton>(86);
            content.AddComponentParameter(87, "Class", "peer-invitation-action");
            content.AddComponentParameter(88, "IconClass", "brilalin-refresh");
            // Creating the callback with this as receiver makes the page re-render after the
            // handler finishes; each button captures its own row's invitation.
            content.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create(this, async () => await ResendInvitation(context)));
            content.AddComponentParameter(90, "Title", LocalizationHelper.Localize<IndexBase>(this, "Column_Resend"));
            content.CloseComponent();

            content.OpenComponent<LinkButton>(92);
            content.AddComponentParameter(93, "Class", "peer-invitation-action peer-invitation-action--danger");
            content.AddComponentParameter(94, "IconClass", "brilalin-trash");
            // Only the delete button passes an Access value, Delete; the resend button passes
            // none.
            content.AddComponentParameter(95, "Access", (AuthAccessType?)AuthAccessType.Delete);
            content.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create(this, async () => await ConfirmDeletePeerInvitation(context)));
            content.AddComponentParameter(97, "Title", LocalizationHelper.Localize<IndexBase>(this, "Column_Delete"));
            content.CloseComponent();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence through sequence+3, plus sequence+4 when a template is given. Callers
    /// therefore space their starting numbers at least five apart for templated columns and four
    /// otherwise. Template is added only when supplied.
    /// </summary>
    private static void AddColumn(
        RenderTreeBuilder builder,
        int sequence,
        Expression<Func<PeerInvitationUi, object>> propertyName,
        bool sortable,
        bool searchable,
        RenderFragment<PeerInvitationUi>? template = null)
    {
        builder.OpenComponent<SimpleColumn<PeerInvitationUi>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", propertyName);
        builder.AddComponentParameter(sequence + 2, "Sortable", sortable);
        builder.AddComponentParameter(sequence + 3, "Searchable", searchable);
        if (template is not null)
        {
            builder.AddAttribute(sequence + 4, "Template", template);
        }
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        // The toolbar renders only when CustomerContext is non-blank; otherwise the actions bar
        // stays empty.
        if (!string.IsNullOrWhiteSpace(CustomerContext))
        {
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "peer-invitations-toolbar");
            builder.AddAttribute(101, CssScope);

            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "peer-invitations-customer");
            // The label is also put in the title attribute, so the browser shows it as a tooltip.
            builder.AddAttribute(104, "title", CustomerContext);
            builder.AddAttribute(105, CssScope);
            builder.AddMarkupContent(106, CustomerIconMarkup);

            builder.OpenElement(107, "span");
            builder.AddAttribute(108, CssScope);
            builder.AddContent(109, LocalizationHelper.Localize<IndexBase>(this, "CustomerContext"));
            builder.CloseElement();

            builder.OpenElement(111, "strong");
            builder.AddAttribute(112, CssScope);
            builder.AddContent(113, CustomerContext);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
