/*
 * Renders a focusable colored dot with a popup describing a device's connection state, in one of
 * three ways chosen by which parameters are set. When PopupContent is given it replaces the whole
 * popup body. Otherwise, with IconModel set the component works in icon mode, taking label, icon
 * and colors from the model and listing its messages as chips; without IconModel, the label comes
 * from StatusLabel and the icon and colors from Status. The private computed properties hold all
 * of this selection, and BuildRenderTree only reads them.
 */
using DeviceConnectStatusUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceConnectStatusUi;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using IconWithPopover = TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

public class DeviceConnectStatusBadge : ComponentBase
{
    /// <summary>
    /// Scope attribute stamped on each element so this component's isolated styles apply.
    /// </summary>
    private const string CssScope = "b-ulwc8vc82w";

    #region Parameters

    [Parameter]
    public string StatusLabel { get; set; } = string.Empty;

    [Parameter]
    public DeviceConnectStatusUi Status { get; set; }

    [Parameter]
    public string InfoText { get; set; }

    /// <summary>
    /// A non-null model switches the label, icon and color logic to icon mode, even when Status is
    /// also set.
    /// </summary>
    [Parameter]
    public IconWithPopover.IconWithPopoverModel IconModel { get; set; }

    /// <summary>
    /// When set, this fragment becomes the popup body and StatusLabel, InfoText and the model's
    /// messages are not rendered; the trigger dot still takes its color from IconModel or Status.
    /// </summary>
    [Parameter]
    public RenderFragment PopupContent { get; set; }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "connect-status-wrapper");
        // A tabindex of 0 puts the wrapper in the keyboard tab order so it can receive focus.
        builder.AddAttribute(2, "tabindex", "0");
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "i");
        // The trigger icon is always a large circle; only its color class varies.
        builder.AddAttribute(5, "class", ComputedTriggerIcon + " " + ComputedColorClass);
        builder.AddAttribute(6, CssScope);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n    ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "connect-status-popup connect-status-popup--" + ComputedVariant);
        builder.AddAttribute(10, CssScope);
        if (PopupContent != null)
        {
            builder.AddContent(11, PopupContent);
        }
        else
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "connect-status-popup__chip");
            builder.AddAttribute(14, CssScope);
            builder.OpenElement(15, "i");
            builder.AddAttribute(16, "class", ComputedChipIcon + " connect-status-popup__wifi-icon " + ComputedChipIconColorClass);
            builder.AddAttribute(17, CssScope);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n                ");
            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "connect-status-popup__label");
            builder.AddAttribute(21, CssScope);
            builder.AddContent(22, ComputedLabel);
            builder.CloseElement();
            builder.CloseElement();

            // The InfoText chip appears in both icon and status modes, ahead of any model
            // messages.
            if (!string.IsNullOrEmpty(InfoText))
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "connect-status-popup__info-chip");
                builder.AddAttribute(25, CssScope);
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "connect-status-popup__info-text");
                builder.AddAttribute(28, CssScope);
                builder.AddContent(29, InfoText);
                builder.CloseElement();
                builder.CloseElement();
            }

            if (HasMessages)
            {
                // Each message becomes a chip, reusing the same sequence numbers every iteration;
                // danger messages keep the default chip style and all others add the neutral
                // modifier. No key is set, so chips are matched by position across renders.
                foreach (var message in IconModel.Messages)
                {
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "connect-status-popup__info-chip " + (message.IsDanger ? "" : "connect-status-popup__info-chip--neutral"));
                    builder.AddAttribute(32, CssScope);
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "connect-status-popup__info-text");
                    builder.AddAttribute(35, CssScope);
                    builder.AddContent(36, message.Message);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    #endregion

    #region Private Computed Properties

    private bool IsIconMode => IconModel != null;

    /// <summary>
    /// False when IconModel or its Messages is null, or when the array is empty.
    /// </summary>
    private bool HasMessages => IconModel?.Messages is { Length: > 0 };

    private string ComputedLabel
    {
        get
        {
            if (!IsIconMode) return StatusLabel;
            // In icon mode StatusLabel is ignored, and a null title becomes an empty label.
            return IconModel.Title ?? string.Empty;
        }
    }

    private string ComputedTriggerIcon => "fas fa-circle fa-lg";

    private string ComputedChipIcon
    {
        get
        {
            if (IsIconMode)
            {
                // Info, Warning and Warning900 share the info-circle icon, and unlisted styles
                // also fall back to it.
                return IconModel.ColorStyle switch
                {
                    IconWithPopover.ColorStyle.Success => "brilalin-rounded-mark",
                    IconWithPopover.ColorStyle.Info or
                    IconWithPopover.ColorStyle.Warning or
                    IconWithPopover.ColorStyle.Warning900 => "brilalin-info-circle",
                    IconWithPopover.ColorStyle.Danger or
                    IconWithPopover.ColorStyle.Fusion900 => "brilalin-circle-cross",
                    _ => "brilalin-info-circle"
                };
            }

            // In status mode both Offline and Unknown use the closed wifi icon.
            return Status == DeviceConnectStatusUi.Online ? "brilalin-wifi" : "brilalin-wifi-closed";
        }
    }

    private string ComputedColorClass
    {
        get
        {
            if (IsIconMode)
            {
                // Info is colored as warning, and unlisted styles default to warning as well.
                return IconModel.ColorStyle switch
                {
                    IconWithPopover.ColorStyle.Success => "status-badge-color-success",
                    IconWithPopover.ColorStyle.Info or
                    IconWithPopover.ColorStyle.Warning or
                    IconWithPopover.ColorStyle.Warning900 => "status-badge-color-warning",
                    IconWithPopover.ColorStyle.Danger or
                    IconWithPopover.ColorStyle.Fusion900 => "status-badge-color-danger",
                    _ => "status-badge-color-warning"
                };
            }

            // Unknown uses text-primary rather than a status color, and an unlisted value gets no
            // class.
            return Status switch
            {
                DeviceConnectStatusUi.Online => "status-badge-color-success",
                DeviceConnectStatusUi.Offline => "status-badge-color-danger",
                DeviceConnectStatusUi.Unknown => "text-primary",
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// In status mode only Online colors the chip icon, so for Offline the trigger dot is
    /// danger-colored while the chip icon stays uncolored.
    /// </summary>
    private string ComputedChipIconColorClass
        => IsIconMode
            ? ComputedColorClass
            : (Status == DeviceConnectStatusUi.Online ? "status-badge-color-success" : string.Empty);

    /// <summary>
    /// Precedence runs custom PopupContent first, then status mode (Unknown counts as offline),
    /// then icon mode with or without messages; for example an IconModel with two messages gives
    /// with-messages.
    /// </summary>
    private string ComputedVariant
    {
        get
        {
            if (PopupContent != null) return "with-messages";
            if (!IsIconMode) return Status == DeviceConnectStatusUi.Online ? "online" : "offline";
            return HasMessages ? "with-messages" : "icon-status";
        }
    }

    #endregion
}
