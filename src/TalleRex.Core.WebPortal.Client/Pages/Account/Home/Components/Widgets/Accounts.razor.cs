/*
 * Renders a home-page widget that summarizes the current user's accounts. It shows a total count
 * that links to the account list, count tiles grouped by status or by role, and a radio switch
 * between the two groupings. OnInitializedAsync fetches the summary through HomeController, builds
 * the header's create button and filters, and subscribes to ChangeAccountStatusEvent on the
 * component bus. Each such event refetches the summary and re-renders, and Dispose removes the
 * subscription. BuildRenderTree wraps WidgetLayout, whose header and body fragments come from
 * BuildHeader and BuildBody, and the tiles are emitted by BuildStatusItem and BuildRoleItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class Accounts : WidgetBase, IDisposable
{
    /// <summary>
    /// Added as a valueless attribute to every element this class emits so that the component's
    /// isolated CSS selectors match; any new element needs it as well.
    /// </summary>
    private const string ScopeAttribute = "b-lzshzxhtb4";

    [Inject]
    private IHomeController HomeController { get; set; }
    /// <summary>
    /// Set in the finally block whether the fetch succeeds or fails, so BuildBody stops waiting
    /// after the first attempt; the spinner still shows while _usersSummary is null.
    /// </summary>
    private bool _isLoaded;

    /// <summary>
    /// Labels for the Radio component in the body; the key picked there is stored in
    /// _selectedFilter.
    /// </summary>
    private readonly IDictionary<UsersSummaryFilter, string> _radioFilter =
        new Dictionary<UsersSummaryFilter, string>
        {
            { UsersSummaryFilter.ByStatus, LocalizationHelper.Localize(UsersSummaryFilter.ByStatus) },
            { UsersSummaryFilter.ByRole, LocalizationHelper.Localize(UsersSummaryFilter.ByRole) }
        };

    /// <summary>
    /// Starts at the enum's default value; BuildBody shows status tiles when it equals ByStatus and
    /// role tiles for any other value.
    /// </summary>
    private UsersSummaryFilter _selectedFilter;

    /// <summary>
    /// Fixes which statuses can get a tile and in what order; a status not in this array is never
    /// shown, even if the summary counts it.
    /// </summary>
    private readonly UserStatusUi[] _userStatuses = new[]
    {
        UserStatusUi.Active, UserStatusUi.Inactive, UserStatusUi.Invited
    };

    /// <summary>
    /// Same rule for roles: only these two can appear as tiles, in this order.
    /// </summary>
    private readonly UserRoleUi[] _userRoles = new[]
    {
        UserRoleUi.Administrator, UserRoleUi.Customer
    };

    private UsersSummary _usersSummary;

    /// <summary>
    /// Label-to-URL map passed to ActionButtons; it stays null until SetButtonsAndFilters runs, and
    /// the event handler treats null as a sign that setup never happened.
    /// </summary>
    private IDictionary<string, string> _createButtons;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _usersSummary = await HomeController.GetUsersSummary(UserId);

            // Runs only after a successful fetch. If GetUsersSummary throws, the filters and
            // buttons stay unset until ChangeAccountStatusEventHandler sets them.
            SetButtonsAndFilters();
        }
        catch (Exception ex)
        {
            // Failures are shown as a toast instead of propagating, so the component still
            // renders; _usersSummary then stays null.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoaded = true;
        }

        // Subscribed after the try/finally so that the widget still receives status-change events,
        // and can recover, when the first fetch fails.
        Bus.Subscribe<ChangeAccountStatusEvent>(ChangeAccountStatusEventHandler);

        await base.OnInitializedAsync();
    }

    public void Dispose()
    {
        // Must pass the same method group as the Subscribe call so that the handler is removed and
        // the bus stops calling into a disposed component.
        Bus.UnSubscribe<ChangeAccountStatusEvent>(ChangeAccountStatusEventHandler);
    }
    
    /// <summary>
    /// There is no try/catch here, so a failing fetch propagates to the bus caller and the
    /// previously stored summary stays in place.
    /// </summary>
    private async Task ChangeAccountStatusEventHandler(MessageArgs message, CancellationToken cancellationToken)
    {
        _usersSummary = await HomeController.GetUsersSummary(UserId);

        // The first load may have failed before the buttons and filters were set.
        if (_createButtons == null)
        {
            SetButtonsAndFilters();
        }

        // Bus callbacks are not Blazor UI events, so the component is not re-rendered
        // automatically; this call requests the render.
        StateHasChanged();
    }

    /// <summary>
    /// Maps the single localized create-account label to the create-user URL for UserId and then
    /// calls FillFilters; the header's button and filter parameters both depend on this.
    /// </summary>
    private void SetButtonsAndFilters()
    {
        _createButtons = new Dictionary<string, string>
        {
            {
                LocalizationHelper.Localize(this, "CreateNewAccount"),
                UrlInfo.BuildUrl(Control.UserCustomersHome_CreateUser, UserId)
            }
        };

        FillFilters();
    }

    /// <summary>
    /// Sequence numbers are literals that must stay constant and distinct within the tree so the
    /// renderer can diff it; BodyContent takes 14 because BuildHeader uses 6 through 13, and
    /// BuildBody continues from 15.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "accounts");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenComponent<WidgetLayout>(3);
        builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize(this, "Title"));
        // The fragments are passed as delegates, so they run whenever WidgetLayout renders them
        // and read the fields' current values each time.
        builder.AddAttribute(5, "HeaderContent", (RenderFragment)BuildHeader);
        builder.AddAttribute(14, "BodyContent", (RenderFragment)BuildBody);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActionButtons>(6);
        // Null here when the first fetch failed and no status-change event has arrived since.
        builder.AddComponentParameter(7, "Items", _createButtons);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\r\n            ");
        builder.OpenComponent<Options>(9);
        builder.AddComponentParameter(10, "Data", Filters);
        builder.AddComponentParameter(11, "OnClear", EventCallback.Factory.Create(this, Clear));
        builder.AddComponentParameter(12, "OnChanged",
            EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
        builder.AddComponentParameter(13, "OnRemove",
            EventCallback.Factory.Create(this, new Func<Task>(() => Remove("Accounts"))));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // Shows a spinner before the first load finishes, and also while no summary is held, for
        // example after a failed first fetch, until ChangeAccountStatusEventHandler stores one.
        if (_usersSummary == null || !_isLoaded)
        {
            builder.OpenComponent<Spinner>(15);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "accounts__wrapper");
        builder.AddAttribute(18, ScopeAttribute);
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "accounts__wrapper__inner");
        builder.AddAttribute(21, ScopeAttribute);

        // Comparing the null-conditional result with true treats missing AccountsSettings as
        // hidden.
        if (Settings.AccountsSettings?.ShowNumberOfAccounts == true)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, ScopeAttribute);
            builder.OpenElement(24, "a");
            builder.AddAttribute(25, "href", UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId));
            builder.AddAttribute(26, "class", "accounts__count");
            builder.AddAttribute(27, ScopeAttribute);
            builder.AddContent(28, _usersSummary?.All);
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n                                ");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "accounts__number");
            builder.AddAttribute(32, ScopeAttribute);
            builder.AddContent(33, LocalizationHelper.Localize(this, "NumberOfAccounts"));
            builder.CloseElement();
            builder.CloseElement();
        }

        // The grid is emitted when either dictionary has entries, so an empty grid div renders
        // when only the unselected grouping has data.
        if (_usersSummary != null && (_usersSummary.ByStatus.Any() || _usersSummary.ByRole.Any()))
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "accounts__container accounts__container--grid");
            builder.AddAttribute(36, ScopeAttribute);

            if (_selectedFilter == UsersSummaryFilter.ByStatus)
            {
                foreach (var status in _userStatuses)
                {
                    // A tile needs a count in the summary, a non-zero count, and a Filters entry
                    // whose key contains the enum name and whose value is true. First matches by
                    // substring and throws InvalidOperationException when no key contains the
                    // name, so Filters must hold an entry for each listed status.
                    if (_usersSummary.ByStatus.TryGetValue(status, out var value) && value != 0 &&
                        Filters.First(x => x.Key.Contains(status.ToString())).Value)
                    {
                        BuildStatusItem(builder, status, value);
                    }
                }
            }
            else
            {
                foreach (var role in _userRoles)
                {
                    // Same three conditions as for statuses, matched by the role's enum name.
                    if (_usersSummary.ByRole.TryGetValue(role, out var value) && value != 0 &&
                        Filters.First(x => x.Key.Contains(role.ToString())).Value)
                    {
                        BuildRoleItem(builder, role, value);
                    }
                }
            }

            builder.CloseElement();
        }

        // Closes accounts__wrapper__inner; the radio switch below sits in the outer wrapper, which
        // closes at the end of the method.
        builder.CloseElement();

        if (Settings.AccountsSettings?.ShowOptionsByType == true)
        {
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "accounts__container accounts__container--flex");
            builder.AddAttribute(65, ScopeAttribute);
            builder.OpenComponent<Radio<UsersSummaryFilter>>(66);
            builder.AddComponentParameter(67, "Items", _radioFilter);
            builder.AddComponentParameter(68, "SelectedItem", _selectedFilter);
            builder.AddComponentParameter(69, "SelectedItemChanged",
                EventCallback.Factory.Create<UsersSummaryFilter>(this, value => _selectedFilter = value));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void BuildStatusItem(RenderTreeBuilder builder, UserStatusUi status, int value)
    {
        // The status enum's integer value, written as decimal text, goes into the query string so
        // the link opens the account list filtered to that status.
        var queryParams = new QueryParams
        {
            { QueryParam.UserCustomers_All_StatusId, $"{(int)status}" }
        };

        builder.OpenComponent<LinkButton>(37);
        builder.AddComponentParameter(38, "Url",
            UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId, null, null, queryParams));
        // Inactive and Invited share the inactive style; only Active gets the active one.
        builder.AddComponentParameter(39, "Class",
            status is UserStatusUi.Inactive or UserStatusUi.Invited
                ? "accounts__status accounts__status--inactive"
                : "accounts__status accounts__status--active");
        // The child content is built with its own builder when LinkButton renders it, and it
        // displays the count that was already checked to be non-zero.
        builder.AddAttribute(40, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(41, "h3");
            content.AddAttribute(42, "class", "accounts__status-title");
            content.AddAttribute(43, ScopeAttribute);
            content.AddContent(44, LocalizationHelper.Localize(status));
            content.CloseElement();
            content.AddMarkupContent(45, "\r\n                                                ");
            content.OpenElement(46, "p");
            content.AddAttribute(47, "class", "accounts__status-count");
            content.AddAttribute(48, ScopeAttribute);
            content.AddContent(49, value);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void BuildRoleItem(RenderTreeBuilder builder, UserRoleUi role, int value)
    {
        // Built like the status links, but the role's integer value is sent in the role query
        // parameter.
        var queryParams = new QueryParams
        {
            { QueryParam.UserCustomers_All_RoleId, $"{(int)role}" }
        };

        builder.OpenComponent<LinkButton>(50);
        builder.AddComponentParameter(51, "Url",
            UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId, null, null, queryParams));
        // Every role tile uses the active style, unlike status tiles.
        builder.AddComponentParameter(52, "Class", "accounts__status accounts__status--active");
        builder.AddAttribute(53, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(54, "h3");
            content.AddAttribute(55, "class", "accounts__status-title");
            content.AddAttribute(56, ScopeAttribute);
            content.AddContent(57, LocalizationHelper.Localize(role));
            content.CloseElement();
            content.AddMarkupContent(58, "\r\n                                                ");
            content.OpenElement(59, "p");
            content.AddAttribute(60, "class", "accounts__status-count");
            content.AddAttribute(61, ScopeAttribute);
            content.AddContent(62, value);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
