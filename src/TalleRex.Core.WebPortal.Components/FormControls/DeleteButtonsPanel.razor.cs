/*
 * Renders a div with a Delete button and a Cancel button whose clicks are forwarded to DeleteClick
 * and CalcelClick. The cascaded ViewMode, through ViewModeHelper.GetIsVw, decides whether the div
 * gets the "vw" class and which of the two buttons is Primary and which is Secondary. The button
 * labels come from the localizer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class DeleteButtonsPanel : ComponentBase
{

    #region Properties

    [Parameter]
    public bool DeleteDisabled { get; set; }

    [Parameter]
    public EventCallback DeleteClick { get; set; }

    [Parameter]
    public EventCallback CalcelClick { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [CascadingParameter]
    private ViewMode ViewMode { get; set; }

    [Inject]
    private IStringLocalizer<DeleteButtonsPanel> L { get; set; } = null!;


    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Evaluated once per render so that the div class and both button styles agree. When isVw
        // is true, Delete is Secondary and Cancel is Primary; otherwise it is the other way round.
        bool isVw = ViewModeHelper.GetIsVw(ViewMode);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Class + " " + (isVw ? "vw" : ""));

        builder.OpenComponent<Button.Button>(3);
        // Only the Delete button takes a disabled flag; this panel always renders Cancel enabled.
        builder.AddComponentParameter(4, "Disabled", DeleteDisabled);
        builder.AddComponentParameter(5, "IconClass", "brilalin-trash");
        builder.AddComponentParameter(6, "Style", isVw ? ButtonStyle.Secondary : ButtonStyle.Primary);
        // Re-creates the parent's callback with this component as the receiver before handing it
        // to the Button.
        builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, DeleteClick));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, L["Delete"])));
        builder.CloseComponent();

        builder.AddMarkupContent(10, "\r\n    ");

        builder.OpenComponent<Button.Button>(11);
        builder.AddComponentParameter(12, "Style", isVw ? ButtonStyle.Primary : ButtonStyle.Secondary);
        builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, CalcelClick));
        builder.AddComponentParameter(14, "Class", "ml-2");
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, L["Cancel"])));
        builder.CloseComponent();

        builder.CloseElement();
    }

    #endregion
}
