/*
 * Renders a customer summary page for the account given by UserId: an account header, a
 * create-customer button, and three collapsible panels showing the total customer count and counts
 * grouped by status and by role, each linked to the customer list filtered accordingly.
 * OnParametersSetAsync clears UsersSummary, awaits the home controller for the counts and stores
 * them, after which Blazor renders again. BuildRenderTree reads that shared field, so each panel
 * body shows a Spinner while it is null and the counts once it is set. All links and navigation
 * URLs are built through UrlInfo.BuildUrl with the same UserId.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home
{
    /// <summary>
    /// Lists the customers under UserId: a total, counts grouped by status and counts grouped by
    /// role, each linking to the customer list with the matching filter.
    /// </summary>
    [Layout(typeof(Shared.MainLayout))]
    public class Summary : ComponentBase
    {
        /// <summary>
        /// The user whose customers are summarized; a change to it refetches the counts, and it is
        /// placed in every URL the page builds.
        /// </summary>
        [Parameter] public int? UserId { get; set; }
        /// <summary>
        /// Only forwarded to AccountInfo; the counts and links do not use it.
        /// </summary>
        [Parameter] public int? OrgId { get; set; }
        [Inject] private IHomeController Home { get; set; } = null!;
        [Inject] private IStringLocalizer<Summary> Loc { get; set; } = null!;
        [Inject] private NavigationManager Nav { get; set; } = null!;
        /// <summary>
        /// Null means the counts are not loaded yet; every panel body checks it before reading the
        /// counts.
        /// </summary>
        private UsersSummary? UsersSummary { get; set; }

        /// <summary>
        /// Client-side navigation to the create-customer page for UserId: forceLoad false keeps the
        /// app loaded, and replace false adds a history entry so Back returns here.
        /// </summary>
        private void CreateCustomerClick() => 
            Nav.NavigateTo(
            UrlInfo.BuildUrl(
                Control.UserCustomersHome_CreateUser, 
                UserId), 
                forceLoad: false,
                replace:false);

        protected override async Task OnParametersSetAsync()
        {
            // The summary is fetched again whenever the parameters change. Until it arrives each
            // panel shows a spinner, because UsersSummary is null.
            var userId = UserId;
            // The id is captured before this point so the response can be matched to the
            // parameters that requested it; clearing the field makes the render during the await
            // show spinners rather than the previous user's counts.
            UsersSummary = null;
            var summary = await Home.GetUsersSummary(userId);
            // If UserId changed while this call was pending, a later call is fetching the newer
            // user's counts, so this stale result is dropped; for example, switching from user 5
            // to 7 while 5's request is pending leaves 5's result unused.
            if (userId == UserId)
                UsersSummary = summary;
            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match each position across
        /// renders; the spinner and the count span in the first panel use different numbers because
        /// they are alternate branches.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // AccountInfo receives both ids ahead of the heading.
            __builder.OpenComponent<AccountInfo>(0);
            __builder.AddComponentParameter(1, "UserId", UserId);
            __builder.AddComponentParameter(2, "OrgId", OrgId);
            __builder.CloseComponent();

            __builder.OpenElement(4, "h2");
            __builder.AddContent(5, Loc["Customers"].Value);
            __builder.CloseElement();

            __builder.OpenComponent<Button>(7);
            __builder.AddComponentParameter(8, "Style", ButtonStyle.Primary);
            __builder.AddComponentParameter(9, "IconClass", "fas fa-plus");
            __builder.AddComponentParameter(10, "Class", "waves-effect waves-themed mb-4");
            __builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, CreateCustomerClick));
            // The create button is passed the Write access level.
            __builder.AddComponentParameter(12, "Access", (AuthAccessType?)AuthAccessType.Write);
            // The button label is passed as its child content.
            __builder.AddAttribute(13, "ChildContent", (RenderFragment)(builder => builder.AddContent(14, Loc["CreateCustomer"].Value)));
            __builder.CloseComponent();

            __builder.OpenComponent<CollapsedPanel>(16);
            __builder.AddAttribute(17, "Header", (RenderFragment)(builder => builder.AddContent(18, Loc["AllCustomers"].Value)));
            __builder.AddAttribute(19, "Body", (RenderFragment)(builder =>
            {
                builder.OpenElement(20, "a");
                builder.AddAttribute(21, "href", UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId));
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "mr-1");
                builder.AddContent(24, Loc["AllCustomers"].Value);
                builder.CloseElement();
                if (UsersSummary == null)
                {
                    builder.OpenComponent<Spinner>(25);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(26, "span");
                    // Only the total count is inside the link, after the label. While loading, the
                    // spinner takes its place inside the same link.
                    builder.AddContent(27, $"({UsersSummary.All})");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<CollapsedPanel>(29);
            __builder.AddAttribute(30, "Header", (RenderFragment)(builder => builder.AddContent(31, Loc["ByStatus"].Value)));
            __builder.AddAttribute(32, "Body", (RenderFragment)(builder =>
            {
                if (UsersSummary == null)
                {
                    builder.OpenComponent<Spinner>(33);
                    builder.CloseComponent();
                    // Returning here leaves the panel with only the spinner; no status links
                    // render until the counts arrive.
                    return;
                }

                foreach (var status in UsersSummary.ByStatus)
                {
                    builder.OpenElement(34, "a");
                    builder.AddAttribute(35, "class", "mr-2");
                    // The key is cast to int for the filter value, so a status whose numeric value
                    // is 3 links with status filter "3", while the link text shows the key itself.
                    builder.AddAttribute(36, "href", UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId, null, null,
                        new QueryParams { { QueryParam.UserCustomers_All_StatusId, $"{(int)status.Key}" } }));
                    // The status name is shown as the link text, with its count after it in
                    // parentheses.
                    builder.AddContent(37, status.Key);
                    builder.AddContent(38, " (");
                    builder.AddContent(39, status.Value);
                    // A constant closing parenthesis, added as markup.
                    builder.AddMarkupContent(40, ")");
                    builder.CloseElement();
                }
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<CollapsedPanel>(42);
            __builder.AddAttribute(43, "Header", (RenderFragment)(builder => builder.AddContent(44, Loc["ByRole"].Value)));
            __builder.AddAttribute(45, "Body", (RenderFragment)(builder =>
            {
                if (UsersSummary == null)
                {
                    builder.OpenComponent<Spinner>(46);
                    builder.CloseComponent();
                    // Same loading rule as the status panel.
                    return;
                }

                foreach (var role in UsersSummary.ByRole)
                {
                    builder.OpenElement(47, "a");
                    builder.AddAttribute(48, "class", "mr-2");
                    // Each role link filters the customer list by the role's integer value,
                    // mirroring the status panel; the role key is the link text and its count
                    // follows in parentheses.
                    builder.AddAttribute(49, "href", UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId, null, null,
                        new QueryParams { { QueryParam.UserCustomers_All_RoleId, $"{(int)role.Key}" } }));
                    builder.AddContent(50, role.Key);
                    builder.AddContent(51, " (");
                    builder.AddContent(52, role.Value);
                    builder.AddMarkupContent(53, ")");
                    builder.CloseElement();
                }
            }));
            __builder.CloseComponent();
        }
    }
}
