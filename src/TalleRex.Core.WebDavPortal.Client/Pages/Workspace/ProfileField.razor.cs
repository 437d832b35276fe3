using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>
/// A labelled profile value — a compact DT/DD cell for the profile field grid,
/// showing an em-dash placeholder when the value is blank.
/// </summary>
public class ProfileField : ComponentBase
{
    private const string CssScope = "b-3s5juj0qy6";

    [Parameter, EditorRequired] public string Label { get; set; } = "";
    [Parameter] public string? Value { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Whitespace-only counts as blank, so "  " shows the placeholder rather than an invisible
        // value.
        var isBlank = string.IsNullOrWhiteSpace(Value);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "profile-field");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "dt");
        builder.AddAttribute(4, CssScope);
        builder.AddContent(5, Label);
        builder.CloseElement();

        builder.OpenElement(6, "dd");
        // A null class value makes Blazor omit the attribute entirely rather than render an empty
        // class.
        builder.AddAttribute(7, "class", isBlank ? "profile-field-empty" : null);
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, isBlank ? "—" : Value);
        builder.CloseElement();

        builder.CloseElement();
    }
}
