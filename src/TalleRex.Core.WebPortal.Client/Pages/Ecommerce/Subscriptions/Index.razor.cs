/*
 * Renders a user's e-commerce page, with read access, under Subscriptions, PaymentProfiles,
 * Transactions and Credit tabs. OnInitializedAsync loads three things in turn: whether credit
 * management is available, the signed-in user, and the user named by the userId query value. Until
 * all three are set, the page body shows a spinner instead of tabs. The credit flag also controls
 * whether the Credit tab is visible. A warning alert appears above the page when a reseller or
 * administrator is viewing their own account.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Authorize]
[Route("/account/ecommerce/subscriptions")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Null means the credit check has not completed yet; BuildPageContent waits for HasValue
    /// before rendering the tabs.
    /// </summary>
    private bool? _creditAllow;

    /// <summary>
    /// Set at the end of OnInitializedAsync. It is true only when the signed-in user has the
    /// Reseller or Administrator role and their UserId equals the selected user's UserId.
    /// </summary>
    private bool _featureIsNotAvailableInThisContext;

    private AuthUser? _user;

    private UserUi? _selectedUser;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "context")]
    public string? Context { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "tab")]
    public string? Tab { get; set; }

    [Inject]
    protected IEcommerceController EcommerceController { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Inject]
    public AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// The three awaits run one after another. Blazor renders once when the first await does not
    /// finish at once, so BuildRenderTree can run while these fields are still null. That is why
    /// BuildPageContent checks all three.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _creditAllow = await EcommerceController.IsCreditManagementAvailable();

        _user = await AuthStateProvider.GetCurrentUser();

        // UserId is 0 when the query has no userId, and that 0 is passed on as is.
        _selectedUser = await UsersController.GetUserInfo(UserId);

        // verify the feature is not available in current context
        _featureIsNotAvailableInThisContext = UserHelper.HasRole(_user, nameof(UserRoleUi.Reseller), nameof(UserRoleUi.Administrator))
            && _user.UserId == _selectedUser.UserId;
    }

    /// <summary>
    /// Same parsing as the edit page: the tab value must name an EcommerceViewTab member exactly,
    /// and a missing value selects Subscriptions.
    /// </summary>
    private EcommerceViewTab SelectedTab =>
        !string.IsNullOrEmpty(Tab)
            ? Enum.Parse<EcommerceViewTab>(Tab)
            : EcommerceViewTab.Subscriptions;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The alert sits outside and before the PageContainerExt. The alert uses sequence numbers
        // 0–3 and the container starts at 4, so the container frame keeps the same sequence
        // whether or not the alert is shown.
        if (_featureIsNotAvailableInThisContext)
        {
            builder.OpenComponent<Alert>(0);
            builder.AddComponentParameter(1, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(2, "Class", "my-2");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(message =>
                message.AddContent(0, LocalizationHelper.Localize(this, "FeatureIsNotAvailableInThisContext", null))));
            builder.CloseComponent();
        }

        builder.OpenComponent<PageContainerExt>(4);
        builder.AddComponentParameter(5, "Control", Control.Ecommerce_Subscriptions);
        // This list page asks only for Read access, while the edit page asks for Write.
        builder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(7, "Class", "root-panel redesigned");
        builder.AddComponentParameter(8, "ToolbarActions", (RenderFragment)BuildToolbarActions);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildToolbarActions(RenderTreeBuilder builder)
    {
        // The cart icon receives the raw userId and context query values.
        builder.OpenComponent<ShoppingCartIcon>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.AddComponentParameter(2, "Context", Context);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BriefInfo>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.CloseComponent();

        // Rendering the tabs is deferred until initialization has filled all three fields. The
        // return after the spinner skips the Tabs component entirely.
        if (_selectedUser is null || _user is null || !_creditAllow.HasValue)
        {
            builder.OpenComponent<Spinner>(2);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Tabs<EcommerceViewTab>>(3);
        // Tabs is rendered in Lazy mode here, where the edit page uses ActiveOnly.
        builder.AddComponentParameter(4, "RenderMode", TabsRenderMode.Lazy);
        builder.AddComponentParameter(5, "SelectedTabId", SelectedTab);
        builder.AddComponentParameter(6, "Class", "nav-pills");
        builder.AddComponentParameter(7, "EnableMobileMode", (bool?)true);
        builder.AddComponentParameter(8, "ContainerClass", "bottom-border");
        builder.AddComponentParameter(9, "Items", (RenderFragment)BuildTabItems);
        builder.AddComponentParameter(10, "Content", (RenderFragment)BuildTabPanels);
        builder.CloseComponent();
    }

    private void BuildTabItems(RenderTreeBuilder builder)
    {
        AddTab(builder, EcommerceViewTab.Subscriptions, null);
        AddTab(builder, EcommerceViewTab.PaymentProfiles, null);
        AddTab(builder, EcommerceViewTab.Transactions, null);
        // _creditAllow has a value here because this method is referenced only from
        // BuildPageContent, after its HasValue check. The fields are never set back to null.
        AddTab(builder, EcommerceViewTab.Credit, _creditAllow!.Value);
    }

    private void BuildTabPanels(RenderTreeBuilder builder)
    {
        // The user id is read once and captured by all four panel lambdas.
        var selectedUserId = _selectedUser!.UserId;

        // Each panel builds its own component with its own parameters, and only the Subscriptions
        // panel also gets the signed-in user.
        AddTabPanel(builder, EcommerceViewTab.Subscriptions, panel =>
        {
            panel.OpenComponent<SubscriptionsTab>(0);
            panel.AddComponentParameter(1, "User", _user);
            panel.AddComponentParameter(2, "SelectedUserId", selectedUserId);
            panel.CloseComponent();
        });
        AddTabPanel(builder, EcommerceViewTab.PaymentProfiles, panel =>
        {
            panel.OpenComponent<PaymentProfilesTab>(0);
            panel.AddComponentParameter(1, "SelectedUserId", selectedUserId);
            panel.CloseComponent();
        });
        AddTabPanel(builder, EcommerceViewTab.Transactions, panel =>
        {
            panel.OpenComponent<TransactionsTab>(0);
            panel.AddComponentParameter(1, "SelectedUserId", selectedUserId);
            panel.CloseComponent();
        });
        AddTabPanel(builder, EcommerceViewTab.Credit, panel =>
        {
            panel.OpenComponent<CreditTab>(0);
            panel.AddComponentParameter(1, "SelectedUserId", selectedUserId);
            panel.CloseComponent();
        });
    }

    /// <summary>
    /// Adds one tab header. Visible is set only when a value is given, and the title is the
    /// localized enum value.
    /// </summary>
    private static void AddTab(RenderTreeBuilder builder, EcommerceViewTab tab, bool? visible)
    {
        builder.OpenComponent<Tab<EcommerceViewTab>>(0);
        builder.AddComponentParameter(1, "Id", tab);
        if (visible.HasValue)
        {
            builder.AddComponentParameter(2, "Visible", visible.Value);
        }
        builder.AddComponentParameter(3, "ChildContent",
            (RenderFragment)(title => title.AddContent(0, LocalizationHelper.Localize(tab, null))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the caller's fragment in a TabPanel whose Id matches the tab header.
    /// </summary>
    private static void AddTabPanel(RenderTreeBuilder builder, EcommerceViewTab tab, RenderFragment content)
    {
        builder.OpenComponent<TabPanel<EcommerceViewTab>>(0);
        builder.AddComponentParameter(1, "Id", tab);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
    }
}
