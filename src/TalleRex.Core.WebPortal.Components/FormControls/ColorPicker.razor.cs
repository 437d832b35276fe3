/*
 * Renders a color field made of a trigger button and a popup. The button shows a swatch and the
 * current value. While open, the popup offers a fixed palette, a six-digit hex text box and the
 * browser's native color input. The bound CurrentValue holds the color without a leading '#';
 * CurrentValueHex adds the '#' for display and for the native input, and strips it when written
 * back. Choosing a palette cell or clicking the backdrop closes the popup, while hex and native
 * edits leave it open.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class ColorPicker : InputComponentBase<string>
{
    /// <summary>
    /// Whether the popup and backdrop are shown. Only Toggle, Close and SelectColor change it.
    /// </summary>
    private bool _open;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // _widthClass adds w-100 unless Class already carries a w- width token. The is-disabled
        // and is-open classes let styles react to the current state.
        __builder.AddAttribute(1, "class", "color-picker " + _widthClass + " " + Class + " " + (Disabled ? "is-disabled" : "") + " " + (_open ? "is-open" : ""));
        // Clicks anywhere inside the picker stop here, so enclosing elements do not react to them.
        Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 2, "onclick", true);
        __builder.AddAttribute(3, "b-sdgrpi5cm6");
        __builder.OpenElement(4, "button");
        __builder.AddAttribute(5, "type", "button");
        __builder.AddAttribute(6, "class", "color-picker-trigger");
        __builder.AddAttribute<MouseEventArgs>(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new System.Action(Toggle)));
        __builder.AddAttribute(8, "disabled", Disabled);
        __builder.AddAttribute(9, "b-sdgrpi5cm6");
        __builder.OpenElement(10, "span");
        __builder.AddAttribute(11, "class", "color-picker-swatch");
        // A blank value paints the swatch transparent instead of writing a background with no
        // color.
        __builder.AddAttribute(12, "style", "background:" + (string.IsNullOrWhiteSpace(CurrentValueHex) ? "transparent" : CurrentValueHex));
        __builder.AddAttribute(13, "b-sdgrpi5cm6");
        __builder.CloseElement();
        __builder.AddMarkupContent(14, "\r\n        ");
        __builder.OpenElement(15, "span");
        __builder.AddAttribute(16, "class", "color-picker-text mb-0");
        __builder.AddAttribute(17, "b-sdgrpi5cm6");
        __builder.AddContent(18, CurrentValueHex ?? string.Empty);
        __builder.CloseElement();
        __builder.AddMarkupContent(19, "\r\n        ");
        __builder.AddMarkupContent(20, "<span class=\"color-picker-caret\" b-sdgrpi5cm6><svg width=\"10\" height=\"6\" viewBox=\"0 0 10 6\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" b-sdgrpi5cm6><path d=\"M1 1l4 4 4-4\" stroke=\"currentColor\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-sdgrpi5cm6></path></svg></span>");
        __builder.CloseElement();
        // The popup needs both conditions. If Disabled turns true while the popup is open, the
        // popup disappears but _open stays true, so it reappears once the picker is enabled again.
        if (_open && !Disabled)
        {
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "color-picker-popup");
            Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 23, "onclick", true);
            __builder.AddAttribute(24, "b-sdgrpi5cm6");
            __builder.OpenElement(25, "div");
            __builder.AddAttribute(26, "class", "color-picker-palette");
            __builder.AddAttribute(27, "b-sdgrpi5cm6");
            string[] palette = Palette;
            foreach (string hex in palette)
            {
                // The comparison ignores case, so a value from the native input or typed in upper
                // case still highlights the matching lowercase palette entry.
                bool isSelected = string.Equals(CurrentValue, hex, StringComparison.OrdinalIgnoreCase);
                __builder.OpenElement(28, "button");
                __builder.AddAttribute(29, "type", "button");
                __builder.AddAttribute(30, "class", "color-picker-cell " + (isSelected ? "is-selected" : ""));
                __builder.AddAttribute(31, "style", "background:#" + hex);
                __builder.AddAttribute(32, "title", "#" + hex.ToUpperInvariant());
                // Each foreach iteration has its own hex variable, so every cell's handler selects
                // its own color.
                __builder.AddAttribute<MouseEventArgs>(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    SelectColor(hex);
                }));
                __builder.AddAttribute(34, "b-sdgrpi5cm6");
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(35, "\r\n            ");
            __builder.OpenElement(36, "div");
            __builder.AddAttribute(37, "class", "color-picker-hex-row");
            __builder.AddAttribute(38, "b-sdgrpi5cm6");
            __builder.AddMarkupContent(39, "<span class=\"color-picker-hex-prefix\" b-sdgrpi5cm6>#</span>\r\n                ");
            __builder.OpenElement(40, "input");
            __builder.AddAttribute(41, "type", "text");
            __builder.AddAttribute(42, "class", "color-picker-hex-input");
            __builder.AddAttribute(43, "maxlength", "6");
            __builder.AddAttribute(44, "value", CurrentValue);
            // Fires only when the text box's edit is committed. OnHexInputChanged accepts the text
            // only when it is a full six-digit hex value.
            __builder.AddAttribute<ChangeEventArgs>(45, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnHexInputChanged));
            __builder.AddAttribute(46, "b-sdgrpi5cm6");
            __builder.CloseElement();
            __builder.AddMarkupContent(47, "\r\n                ");
            __builder.OpenElement(48, "label");
            __builder.AddAttribute(49, "class", "color-picker-native-trigger");
            __builder.AddAttribute(50, "title", "Custom color");
            __builder.AddAttribute(51, "b-sdgrpi5cm6");
            __builder.AddMarkupContent(52, "<svg width=\"16\" height=\"16\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\" b-sdgrpi5cm6><path d=\"M12 2C6.48 2 2 6.48 2 12c0 5.52 4.48 10 10 10 1.1 0 2-.9 2-2 0-.51-.2-.97-.52-1.32-.31-.34-.5-.79-.5-1.28 0-1.1.9-2 2-2h2.36C19.83 15.4 22 13.21 22 10.5 22 5.81 17.52 2 12 2z\" fill=\"currentColor\" opacity=\"0.85\" b-sdgrpi5cm6></path></svg>\r\n                    ");
            __builder.OpenElement(53, "input");
            __builder.AddAttribute(54, "type", "color");
            __builder.AddAttribute(55, "class", "color-picker-native-input");
            __builder.AddAttribute(56, "value", CurrentValueHex);
            // Listening to both oninput and onchange updates the value while the native picker is
            // being dragged, and again when the choice is confirmed.
            __builder.AddAttribute<ChangeEventArgs>(57, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnNativeChanged));
            __builder.AddAttribute<ChangeEventArgs>(58, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnNativeChanged));
            __builder.AddAttribute(59, "b-sdgrpi5cm6");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
        // The backdrop is rendered as a sibling of the root div, outside its stop-propagation
        // handler. Clicking it closes the popup.
        if (_open && !Disabled)
        {
            __builder.OpenElement(60, "div");
            __builder.AddAttribute(61, "class", "color-picker-backdrop");
            __builder.AddAttribute<MouseEventArgs>(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new System.Action(Close)));
            __builder.AddAttribute(63, "b-sdgrpi5cm6");
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// The 32 entries are stored as six lowercase hex digits without '#'. That is the same form
    /// CurrentValue uses, so a selected cell can be compared directly.
    /// </summary>
    private static readonly string[] Palette = new string[32]
    {
        "ffffff", "f1f3f5", "dee2e6", "adb5bd", "6c757d", "343a40", "212529", "000000", "e74c3c", "ed5d23",
        "f39c12", "f6c23e", "f1c40f", "27ae60", "1cc88a", "16a085", "1abc9c", "36b9cc", "3498db", "4e73df",
        "5b6af0", "2980b9", "6f42c1", "9b59b6", "e83e8c", "d63384", "e91e63", "c2185b", "d35400", "c0392b",
        "8e44ad", "495057"
    };

    /// <summary>
    /// Example: Class "w-50 mt-2" gives an empty string, while a null Class or "mt-2" gives w-100.
    /// Tokens are split on single spaces and must start with w-, so mw-100 does not count.
    /// </summary>
    private string _widthClass
    {
        get
        {
            string? cls = Class;
            System.Collections.Generic.IEnumerable<string>? split = ((cls != null) ? cls.Split(' ') : null);
            if (!((split != null) ? Enumerable.Any(split, (string o) => o.StartsWith("w-")) : false))
            {
                return "w-100";
            }
            return "";
        }
    }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Example: CurrentValue 1a2b3c reads as #1a2b3c, and a blank value is returned unchanged.
    /// Writing #1a2b3c stores 1a2b3c. A value without a leading '#' is stored as given, and only
    /// one '#' is removed.
    /// </summary>
    private string CurrentValueHex
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(CurrentValue))
            {
                return "#" + CurrentValue;
            }
            return CurrentValue;
        }
        set
        {
            if (value != null && value.StartsWith('#'))
            {
                CurrentValue = value.Substring(1);
                return;
            }
            CurrentValue = value;
        }
    }

    /// <summary>
    /// Ignored while Disabled, so a disabled picker cannot be opened.
    /// </summary>
    private void Toggle()
    {
        if (!Disabled)
        {
            _open = !_open;
        }
    }

    private void Close()
    {
        _open = false;
    }

    private void SelectColor(string hex)
    {
        CurrentValue = hex;
        _open = false;
    }

    private void OnHexInputChanged(ChangeEventArgs e)
    {
        // Example: " #ABCDEF " is trimmed to "#ABCDEF", and all leading '#' are removed to give
        // "ABCDEF". That passes both checks and is stored as "abcdef". Input such as "abc" or
        // "ggg000" fails, and CurrentValue keeps its old value.
        string? raw = e.Value?.ToString()?.Trim().TrimStart('#');
        if (raw == null)
        {
            raw = string.Empty;
        }
        if (raw.Length == 6 && IsHex(raw))
        {
            CurrentValue = raw.ToLowerInvariant();
        }
    }

    private void OnNativeChanged(ChangeEventArgs e)
    {
        string? raw = e.Value?.ToString();
        // A blank value from the native input is ignored. Otherwise the CurrentValueHex setter
        // strips the '#' before storing the color.
        if (!string.IsNullOrWhiteSpace(raw))
        {
            CurrentValueHex = raw;
        }
    }

    /// <summary>
    /// Uri.IsHexDigit accepts 0-9, a-f and A-F. An empty string returns true, which is why the
    /// caller checks the length first.
    /// </summary>
    private static bool IsHex(string s)
    {
        string str = s;
        for (int i = 0; i < str.Length; i++)
        {
            if (!Uri.IsHexDigit(str[i]))
            {
                return false;
            }
        }
        return true;
    }
}
