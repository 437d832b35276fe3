/*
 * Routes the /settings/policies/index page, which lists the policy groups for one user. On each
 * parameter update it works out which user to show: if the query gives no userId or 0, it falls
 * back to the effective user returned by HomeController. It then loads that user only when they
 * differ from the cached SelectedUser and fetches all policy groups for them. BuildRenderTree
 * shows each group as an expanded CollapsedPanel containing a link for each policy item.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Helpers;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Each generated element gets this as a valueless attribute, so stylesheet rules scoped to it
    /// match. If the value changes, those styles no longer apply.
    /// </summary>
    private const string CssScope = "b-fib678wzxp";

    /// <summary>
    /// Starts empty, so a render before loading finishes shows the panel with no body.
    /// </summary>
    private IEnumerable<SettingPolicyGoupUi> _policies = new List<SettingPolicyGoupUi>();
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    [Inject]
    private IUsersController UsersController { get; set; }
    [Inject]
    private IPoliciesController PoliciesController { get; set; }
    [Inject]
    private IHomeController HomeController { get; set; }

    protected UserUi SelectedUser { get; set; }

    /// <summary>
    /// The user is looked up on first display and whenever the userId query names another user;
    /// the order matters: Init fills in UserId before the user lookup runs. A null SelectedUser
    /// asks for policies with a null id.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Example: with userId=5 and no cached user, null != 5, so Init does nothing and the user
        // is fetched. A later update that still has 5 skips both calls. With userId missing or 0,
        // Init always runs, but the lookup runs only if the effective user differs from
        // SelectedUser.
        if (SelectedUser?.UserId != UserId || UserId is null or 0)
        {
            await Init();

            if (SelectedUser?.UserId != UserId)
            {
                await GetUsersAsync();
            }
        }

        // Runs on every parameter update, even when the user was not reloaded.
        var policies = await PoliciesController.GetPoliciesAll(SelectedUser?.UserId);
        _policies = policies;
    }

    private async Task GetUsersAsync()
    {
        SelectedUser = await UsersController.GetUserInfo(UserId);
    }

    private async Task Init()
    {
        if (UserId is null or 0)
        {
            var effectiveUserEditDetails = await HomeController.GetEffectiveUserEditDetails();
            // Only the property changes, not the query string. On the next parameter update the
            // property goes back to null or 0, so Init runs again.
            UserId = effectiveUserEditDetails.UserId;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(0);
        builder.AddComponentParameter(1, "Title", UserAccountPolicySettings_Index.Title);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(UserAccountPolicySettings_Index.Icon));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            // With no groups the panel stays empty.
            if (!_policies.Any())
            {
                return;
            }

            foreach (var policy in _policies)
            {
                // Sequence numbers repeat on each loop pass. Because no keys are set, Blazor
                // matches the groups by their position.
                contentBuilder.OpenComponent<CollapsedPanel>(4);
                // Every group starts expanded.
                contentBuilder.AddComponentParameter(5, "Collapsed", false);
                contentBuilder.AddAttribute(6, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(7, policy.Name);
                }));
                contentBuilder.AddAttribute(8, "Body", (RenderFragment)(bodyBuilder =>
                {
                    foreach (var item in policy.PolicyItems)
                    {
                        bodyBuilder.OpenElement(9, "div");
                        bodyBuilder.AddAttribute(10, CssScope);
                        bodyBuilder.OpenElement(11, "a");
                        // The link target is item.Url exactly as the policies call returned it.
                        bodyBuilder.AddAttribute(12, "href", item.Url);
                        bodyBuilder.AddAttribute(13, CssScope);
                        bodyBuilder.OpenElement(14, "span");
                        bodyBuilder.AddAttribute(15, "class", "mr-1");
                        bodyBuilder.AddAttribute(16, CssScope);
                        bodyBuilder.AddContent(17, item.Name);
                        bodyBuilder.CloseElement();
                        bodyBuilder.CloseElement();
                        bodyBuilder.CloseElement();
                    }
                }));
                contentBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
