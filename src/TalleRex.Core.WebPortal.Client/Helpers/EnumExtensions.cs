/*
 * Turns enum values into dropdown items labelled with localized text, and reads a value's
 * DescriptionAttribute text through reflection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class EnumExtensions
{
    public static DropdownItem<TEnum>[] GetDropdownItems<TEnum>() where TEnum : struct, Enum
    {
        // Covers every declared value, in the order Enum.GetValues returns them.
        return GetDropdownItems(Enum.GetValues<TEnum>());
    }

    public static DropdownItem<TEnum>[] GetDropdownItems<TEnum>(TEnum[] values) where TEnum : struct, Enum
    {
        return values.Select(item => new DropdownItem<TEnum>(item, LocalizationHelper.Localize(item)))
            .ToArray();
    }

    public static DropdownItem<TEnum> GetDropdownItem<TEnum>(TEnum value) where TEnum : struct, Enum
    {
        return new DropdownItem<TEnum>(value, LocalizationHelper.Localize(value));
    }

    public static string GetDescription<T>(this T value) where T : Enum
    {
        // T may be System.Enum itself, so a null reference can arrive and is rejected here.
        if (value == null)
            throw new NullReferenceException("Value is null");

        // Finds the field named by ToString; a combined flags value or an undefined number has no
        // such field, so it ends in the InvalidOperationException below.
        var member = value.GetType().GetField(value.ToString());
        var attributes = (DescriptionAttribute[])member?.GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes == null || attributes.Length <= 0)
            throw new
                InvalidOperationException("Element need DescriptionAttribute");

        // Only the first DescriptionAttribute is used.
        return attributes[0].Description;
    }
}
