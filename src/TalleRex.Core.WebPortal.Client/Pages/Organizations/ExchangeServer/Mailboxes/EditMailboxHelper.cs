/*
 * Maps each mailbox edit tab to the page control that both the page container and the tab links
 * use. It also converts a size in bytes to whole megabytes.
 */
using System;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

public static class EditMailboxHelper
{
  /// <summary>
  /// Any tab not listed, including UserGeneral, maps to the edit-user control.
  /// </summary>
  public static Control GetControl(EditTabs currentTab)
  {
    return currentTab switch
    {
      EditTabs.General => Control.SpaceExchangeServer_MailboxAdvanced,
      EditTabs.Settings => Control.SpaceExchangeServer_MailboxSettings,
      EditTabs.Rules => Control.SpaceExchangeServer_MailboxRules,
      EditTabs.EmailAddresses => Control.SpaceExchangeServer_MailboxAddresses,
      EditTabs.MailFlow => Control.SpaceExchangeServer_MailboxMailflow,
      EditTabs.Permissions => Control.SpaceExchangeServer_MailboxPermissions,
      EditTabs.OutOfOffice => Control.SpaceExchangeServer_MailboxOutofoffice,
      EditTabs.Setup => Control.SpaceExchangeServer_MailboxSetup,
      EditTabs.Mobile => Control.SpaceExchangeServer_MailboxMobile,
      EditTabs.MemberOf => Control.SpaceExchangeServer_MailboxMemberof,
      _ => Control.SpaceExchangeServer_EditUser
    };
  }

  /// <summary>
  /// Both divisions are integer divisions, so fractions are dropped. For example, 5,767,168 bytes
  /// is 5632 KB and then 5 MB, not 5.5. Convert.ToInt32 throws OverflowException if the result
  /// exceeds the int range.
  /// </summary>
  public static int ToMb(this long size)
  {
    return Convert.ToInt32(size / 1024L / 1024L);
  }
}
