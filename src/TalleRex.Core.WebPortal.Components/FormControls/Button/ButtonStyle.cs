using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.FormControls.Button;

/// <summary>
/// Visual style of a button; the text is its CSS class.
/// </summary>
public enum ButtonStyle
{
    [Text("btn-default")] Default,
    [Text("btn-primary")] Primary,
    [Text("btn-secondary")] Secondary,
    [Text("btn-tertiary")] Tertiary,
    [Text("btn-success")] Success,
    [Text("btn-danger")] Danger,
    [Text("btn-warning")] Warning,
    [Text("btn-info")] Info,
    [Text("btn-light")] Light,
    [Text("btn-dark")] Dark,
    [Text("btn-link")] Link,
    [Text("btn-link btn-link-danger")] LinkDanger,
    [Text("btn-outline")] Outline,
    [Text("btn-outline-primary")] OutlinePrimary,
    [Text("btn-outline-secondary")] OutlineSecondary,
    [Text("btn-outline-danger")] OutlineDanger,
    [Text("btn-ghost")] Ghost,
    [Text("btn-icon")] Icon,
    [Text("btn-normal")] Normal,
    [Text("btn-cancel")] Cancel,
    [Text("btn-solid-green")] SolidGreen,
    [Text("btn-solid")] Solid,
    [Text("btn-light-info")] LightInfo,
    [Text("btn-outline-primary")] PrimaryOutline,
    [Text("btn-outline-danger")] Outline_Danger = OutlineDanger,
    // Names the settings pages give the styles above: boxed and plain variants share their class.
    [Text("btn-secondary")] Grey = Secondary,
    [Text("btn-default")] Standard = Default,
    [Text("btn-link")] LinkDark = Link,
    [Text("btn-outline-danger")] DestructiveSecondary = OutlineDanger,
    [Text("btn-danger")] DarkRed = Danger,
    [Text("btn-primary")] BoxedPrimary = Primary,
    [Text("btn-secondary")] BoxedSecondary = Secondary,
    [Text("btn-danger")] BoxedDanger = Danger,
    [Text("btn-tertiary btn-ghost")] TertiaryGhost = PrimaryOutline + 1,
    [Text("btn-transparent-on-hover")] TransparentOnHover,
    [Text("btn-secondary btn-ghost")] SecondaryGhost,
    // The remote-support button greyed out while it has nothing to connect to.
    [Text("btn-secondary disabled")] Disabled,
    [Text("btn-minimal")] Minimal,
    [Text("btn-error-outline-on-hover")] ErrorOutlineOnHover,
    [Text("btn-circle-rounded")] CircleRounded,
    [Text("btn-colored-tiny-square")] ColoredTinySquare,
    [Text("btn-sm")] Small,
    [Text("btn-black")] Black,
    [Text("btn-light-dark")] LightDark,
    [Text("btn-text")] Text,
    [Text("btn-outline-warning")] WarningOutline,
    // The scheduled task add/edit page's back and retry buttons, and the hosting add-ons list's outlined actions.
    [Text("btn-default")] Regular = Default,
    [Text("btn-primary")] AccentBlue = Primary,
    [Text("btn-outline-primary")] OutlineBlue = OutlinePrimary,
    [Text("btn-outline-success")] OutlineGreen = WarningOutline + 1,
    // The user roles page's access buttons and the domain edit panels' add (Filled), delete
    // (MonochromeXDanger, a plain button that shows danger) and neutral outlined buttons.
    [Text("btn-primary")] PrimaryAccess = Primary,
    [Text("btn-secondary")] SecondaryAccess = Secondary,
    [Text("btn-primary")] Filled = Primary,
    [Text("btn-link btn-link-danger")] MonochromeXDanger = LinkDanger,
    [Text("btn-outline-secondary")] NeutralOutlined = OutlineSecondary,
    // The main (primary) action of a split button: the user's licence buttons on a phone.
    [Text("btn-primary")] Main = Primary,
    // The PAM authorizer settings' cancel and save buttons, and the notes list's plain row actions.
    [Text("btn-cancel")] CancelAndExit = Cancel,
    [Text("btn-primary")] Save = Primary,
    [Text("btn-default")] Neutral = Default,
    // The peer role editor's light buttons with an icon (cancel, stop sharing) and its delete button.
    [Text("btn-light")] LightIcon = Light,
    [Text("btn-danger")] DangerIcon = Danger,
    // The subscription details tab's cancel action: the danger button (without its animation).
    [Text("btn-danger")] DangerNoani = Danger,
}
