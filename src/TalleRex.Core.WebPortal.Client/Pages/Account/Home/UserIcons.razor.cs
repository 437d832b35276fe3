/*
 * A page that shows the account header and the home-screen icon groups for a user, package and
 * organization. OnParametersSetAsync fetches the groups from IMenuController whenever the id
 * triple differs from the one last requested. BuildRenderTree shows a spinner until they arrive,
 * then renders each group as a heading over a grid of linked icons. loadedFor records which ids
 * the latest request was for, so a slower reply for older ids is thrown away.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home;

[Layout(typeof(Shared.MainLayout))]
public class UserIcons : ComponentBase
{
    [Parameter] public int? UserId {get;set;}
    [Parameter] public int? PackageId {get; set;}
    [Parameter] public int? OrgId {get;set;}

    [Inject] NavigationManager Nav { get; set; } = null!;
    [Inject] IStringLocalizer<UserIcons> Loc { get; set; } = null!;
    [Inject] IMenuController Menu { get; set; } = null!;
    [Inject] AuthStateProvider Auth { get; set; } = null!;

    //Fields
    private HomeIconGroup[] IconGroups { get; set; } = null!;
    /// <summary>
    /// Null until the first load, so the first comparison always differs and starts a fetch.
    /// </summary>
    private (int?, int?, int?)? loadedFor;

    //Methods
    protected override async Task OnParametersSetAsync()
    {
        // IconGroups stays null until the icons of the current ids have arrived, and
        // BuildRenderTree takes that null as "still loading".
        var key = (UserId, PackageId, OrgId);
        if (loadedFor != key)
        {
            loadedFor = key;
            // Cleared before awaiting, so the icons of the previous ids are not shown while the
            // new ones load.
            IconGroups = null!;
            var groups = await Menu.GetHomeIcons(UserId, PackageId, OrgId);
            // If the ids changed during the await, a newer call has already set loadedFor to its
            // own key. Example: with (1, null, null) and then (2, null, null) arriving before the
            // first reply, the first result is dropped.
            if (loadedFor == key)
                IconGroups = groups;
        }

        await base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The account header renders whether or not the icons have loaded.
        builder.OpenComponent<AccountInfo>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.AddComponentParameter(2, "OrgId", OrgId);
        builder.CloseComponent();

        // The first render happens while OnParametersSetAsync is still awaiting, so only the
        // spinner shows, under the account header.
        if (IconGroups == null)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "p-3 mb-2");
            builder.OpenComponent<Spinner>(5);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The null guard lets the loading render skip the groups and show only the spinner.
        foreach (var group in IconGroups ?? Array.Empty<HomeIconGroup>())
        {
            builder.OpenElement(7, "h4");
            builder.AddContent(8, group.Title);
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "auto-grid-columns mb-3");

            foreach (var item in group.Items)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "text-center");

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "hover-highlight p-3");

                builder.OpenElement(15, "a");
                builder.AddAttribute(16, "href", item.Url);

                builder.OpenElement(17, "i");
                // Items without an icon fall back to IconUi.Default, and fa-3x enlarges the icon.
                builder.AddAttribute(18, "class", IconsHelper.Class(item.Icon ?? IconUi.Default) + " fa-3x");
                builder.CloseElement();

                builder.AddMarkupContent(19, "<br>");
                builder.AddContent(20, item.Title);

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
