/*
 * Renders a sized badge showing up to two uppercase initials taken from Name. It carries a CSS
 * class for the role, and its font size scales with Size.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Shared.Ui;

public class Avatar : ComponentBase
{
    public enum AvatarRole
    {
        Technician,
        Customer
    }

    [Parameter] public AvatarRole Role { get; set; } = AvatarRole.Technician;
    [Parameter] public string Name { get; set; } = "?";
    [Parameter] public int Size { get; set; } = 32;

    /// <summary>
    /// Any role other than Customer gets the "tech" class.
    /// </summary>
    private string RoleClass => Role == AvatarRole.Customer ? "customer" : "tech";

    private string Initials
    {
        get
        {
            // A null, empty or whitespace name shows "?".
            if (string.IsNullOrWhiteSpace(Name))
            {
                return "?";
            }
            var split = Name.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            // Empty parts are dropped, and the first character of each of the first two words is
            // taken. For example, "blue  sky team" becomes "BS".
            return new string(split.Take(2).Select(p => p[0]).ToArray()).ToUpperInvariant();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", $"avatar {RoleClass}");
        // The font is 38% of Size, rounded. For example, Size 32 gives 12.16, which becomes 12px.
        builder.AddAttribute(2, "style", $"width: {Size}px; height: {Size}px; font-size: {Math.Round(Size * 0.38)}px");
        builder.AddContent(3, Initials);
        builder.CloseElement();
    }
}
