/*
 * A dashboard widget with two secondary buttons that link to the user-creation and user-list
 * pages. The links are built from the widget's user, package and org item ids. The header's
 * Options component only offers removal of the widget. Nothing is loaded, so the widget renders
 * directly without a loading state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class OnBoarding : WidgetBase
{
    private const string ScopeId = "b-uus6jmnu44";

    /// <summary>
    /// The URL carries OrgItemId as well, so both buttons open pages scoped to the current org
    /// item.
    /// </summary>
    protected string BuildUrl(Control control)
    {
        return UrlInfo.BuildUrl(control, UserId, PackageId, OrgItemId);
    }

    private string GetText(string key)
    {
        return LocalizationHelper.Localize<OnBoarding>(this, key, null);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "onboarding");
        builder.AddAttribute(2, ScopeId);
        builder.OpenComponent<WidgetLayout>(3);
        builder.AddComponentParameter(4, "Title", GetText("Title"));
        builder.AddAttribute(5, "HeaderContent", (RenderFragment)BuildHeader);
        builder.AddAttribute(6, "BodyContent", (RenderFragment)BuildBody);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Options>(0);
        // Only OnRemove is supplied, so no filter data or clear action is offered for this widget.
        builder.AddComponentParameter(1, "OnRemove", EventCallback.Factory.Create(this, () => Remove("OnBoarding")));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "onboarding-buttons");
        builder.AddAttribute(2, ScopeId);
        // The button labelled with the "OnBoarding" key opens user creation, and the one labelled
        // "OffBoarding" opens the user list.
        AddButton(builder, 3, Control.SpaceExchangeServer_CreateUser, "OnBoarding");
        AddButton(builder, 4, Control.SpaceExchangeServer_Users, "OffBoarding");
        builder.CloseElement();
    }

    private void AddButton(RenderTreeBuilder builder, int sequence, Control control, string textKey)
    {
        // A region per button lets the inner sequence numbers repeat safely across calls.
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(2, "NavigateUrl", BuildUrl(control));
        // The child content is a fragment that writes the localized label as plain text.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, GetText(textKey))));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
