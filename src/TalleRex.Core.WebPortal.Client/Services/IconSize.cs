namespace TalleRex.Core.WebPortal.Client.Services;

/// <summary>
/// Font Awesome size modifiers that IconsService.Class appends to an icon's classes; original adds none.
/// </summary>
public enum IconSize
{
    original,
    twoXSmall,
    xSmall,
    small,
    large,
    xLarge,
    twoXLarge,
    // The name the client's components pass to IconsService.Class: the same value as large.
    Large = large,
    // The names the page parts pass: Small and lg are small and large; Medium is the icon's own
    // size (Font Awesome has no size between sm and lg), so it adds no modifier.
    Small = small,
    Medium = original,
    lg = large
}
