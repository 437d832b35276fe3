/*
 * Renders a read-only Windows Hello auth method as two labelled rows, display name and device
 * model, with labels taken from the injected localizer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class WindowsHelloAuthMethod : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(0);
        __builder.AddComponentParameter(1, "Label", (object?)(string)L["Display name"]);
        __builder.AddComponentParameter(2, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(3, "Body", (RenderFragment)((__builder2) => {
            // The null-conditional lets a missing Model render an empty row instead of throwing,
            // even though the parameter defaults to null!.
            __builder2.AddContent(4, Model?.DisplayName);
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(5, "\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(6);
        __builder.AddComponentParameter(7, "Label", (object?)(string)L["Model"]);
        __builder.AddComponentParameter(8, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(9, "Body", (RenderFragment)((__builder2) => {
            // Here Model.Model is the DTO's own Model property, not the component parameter, and
            // it uses the same null guard.
            __builder2.AddContent(10, Model?.Model);
        }));
        __builder.CloseComponent();
    }

    [Inject] 
    private IStringLocalizer<WindowsHelloAuthMethod> L { get; set; } = null!;

    [Parameter] public WindowsHelloForBusinessAuthMethodUi Model { get; set; } = null!;
}
