/*
 * Renders the icon shown next to a mailbox's display name. A VIP mailbox gets a fixed check icon
 * with no tooltip. Any other mailbox gets an icon chosen by its recipient type, wrapped in a
 * right-placed tooltip whose text is chosen by the same type. GetTitle and GetIconType both map
 * Mailbox.TypeDetails to localized strings, and BuildRenderTree calls them. Mailbox is
 * dereferenced directly, so it must be set before the component renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

public class DisplayNameIcon : ComponentBase
{
  [Parameter]
  public MailboxRow Mailbox { get; set; }

  /// <summary>
  /// UserMailbox and LinkedUser share the user tooltip, and any type not listed here falls to the
  /// Other text.
  /// </summary>
  private string GetTitle(RecipientTypeDetails typeDetails)
  {
    switch (typeDetails)
    {
      case RecipientTypeDetails.UserMailbox:
      case RecipientTypeDetails.LinkedUser:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "Tooltip.User");
      case RecipientTypeDetails.SharedMailbox:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "Tooltip.Shared");
      case RecipientTypeDetails.RoomMailbox:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "Tooltip.Room");
      case RecipientTypeDetails.EquipmentMailbox:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "Tooltip.Equipment");
      default:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "Tooltip.Other");
    }
  }

  /// <summary>
  /// Unlike GetTitle, there is no equipment case, so EquipmentMailbox gets the default envelope
  /// icon. Each icon name goes through LocalizationHelper.Localize before it is used as a CSS
  /// class.
  /// </summary>
  private string GetIconType(RecipientTypeDetails typeDetails)
  {
    switch (typeDetails)
    {
      case RecipientTypeDetails.UserMailbox:
      case RecipientTypeDetails.LinkedUser:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "fa-user");
      case RecipientTypeDetails.SharedMailbox:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "fa-user-friends");
      case RecipientTypeDetails.RoomMailbox:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "fa-door-closed");
      default:
        return LocalizationHelper.Localize<DisplayNameIcon>(this, "fa-envelope");
    }
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "span");
    // The VIP branch replaces the tooltip entirely, so VIP mailboxes show no type-specific icon or
    // title.
    if (Mailbox.IsVip)
    {
      builder.AddMarkupContent(1, "<span class='small-image'><i class='fas fa-user-check'></i></span>");
    }
    else
    {
      builder.OpenComponent<Tooltip>(2);
      builder.AddComponentParameter(3, "Title", GetTitle(Mailbox.TypeDetails));
      builder.AddComponentParameter(4, "Placement", TooltipPlacement.Right);
      builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(iconBuilder =>
      {
        iconBuilder.OpenElement(6, "i");
        // The class is the localized icon value placed between "fas" and "mr-2". For
        // SharedMailbox, the value for key fa-user-friends sits in the middle.
        iconBuilder.AddAttribute(7, "class", "fas " + GetIconType(Mailbox.TypeDetails) + " mr-2");
        iconBuilder.CloseElement();
      }));
      builder.CloseComponent();
    }
    builder.CloseElement();
  }
}
