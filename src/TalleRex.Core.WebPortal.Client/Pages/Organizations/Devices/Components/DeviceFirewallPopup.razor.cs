/*
 * Renders a firewall status popup: a title span, then one row per profile with a success or danger
 * icon chosen by the item's Enabled flag, followed by its label. The parent supplies Title and
 * Items; if Items is empty, only the title is rendered.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

public class DeviceFirewallPopup : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element built below, so the component's scoped CSS
    /// selectors match them.
    /// </summary>
    private const string ScopeAttribute = "b-s5vi407lpd";

    /// <summary>
    /// Заголовок всплывающего окна.
    /// </summary>
    [Parameter]
    public string? Title { get; set; }

    /// <summary>
    /// Состояния фаервола по профилям.
    /// </summary>
    [Parameter]
    public FirewallItem[] Items { get; set; } = Array.Empty<FirewallItem>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "firewall-popup__title");
        builder.AddAttribute(2, ScopeAttribute);
        builder.AddContent(3, Title);
        builder.CloseElement();

        // Sequence numbers 4 to 14 repeat on each pass because they identify the code position,
        // not the item. Rows carry no key, so a re-render matches rows by position.
        foreach (var item in Items)
        {
            var iconClass = item.Enabled
                ? "brilalin-rounded-mark status-badge-color-success"
                : "brilalin-circle-cross status-badge-color-danger";

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "firewall-popup__row");
            builder.AddAttribute(6, ScopeAttribute);

            builder.OpenElement(7, "i");
            builder.AddAttribute(8, "class", iconClass + " firewall-popup__icon");
            builder.AddAttribute(9, ScopeAttribute);
            builder.CloseElement();

            // Whitespace text between the icon and the label, so the two are not rendered flush
            // against each other.
            builder.AddMarkupContent(10, "\r\n        ");

            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "firewall-popup__label");
            builder.AddAttribute(13, ScopeAttribute);
            builder.AddContent(14, item.Label);
            builder.CloseElement();

            builder.CloseElement();
        }
    }

    /// <summary>
    /// Одна строка всплывающего окна — подпись профиля и состояние фаервола.
    /// </summary>
    /// <param name="Label">Подпись профиля</param>
    /// <param name="Enabled">Фаервол включен</param>
    public record FirewallItem(string Label, bool Enabled);
}
