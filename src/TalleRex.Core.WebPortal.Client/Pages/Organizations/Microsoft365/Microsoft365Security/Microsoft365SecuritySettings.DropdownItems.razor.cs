/*
 * Builds the fixed option lists for the settings page's dropdowns, one property per anti-phishing
 * or anti-spam setting, each item pairing an enum value with a display label. Every property is
 * expression-bodied, so each read creates a fresh array and looks up every label again through
 * that setting's own Loc member, indexed by a literal key that matches the enum member's name.
 * Only the values listed in an array become items, so a new enum member must be added here by hand
 * before it can be offered. The Loc members these properties read are declared in another part of
 * the partial class.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Security
{
  public partial class Microsoft365SecuritySettings
  {
    //Dropdown Items
    private DropdownItem<Microsoft365SecurityAntiPhishDmarcRejectActionUi>[] DmarcRejectActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiPhishDmarcRejectActionUi>(Microsoft365SecurityAntiPhishDmarcRejectActionUi.Quarantine, LocDmarcRejectAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiPhishDmarcRejectActionUi>(Microsoft365SecurityAntiPhishDmarcRejectActionUi.Reject, LocDmarcRejectAction["Reject"])
    };

    /// <summary>
    /// Three states, Automatic, Manual and Off, in that array order. The keys are string literals
    /// rather than derived from the enum, so renaming an enum member leaves its key unchanged.
    /// Editing a key here changes which label is shown, since the label is whatever
    /// LocImpersonationProtectionState returns for that key.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>[] ImpersonationProtectionStateDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>(Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Automatic, LocImpersonationProtectionState["Automatic"]),
      new DropdownItem<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>(Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Manual, LocImpersonationProtectionState["Manual"]),
      new DropdownItem<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>(Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Off, LocImpersonationProtectionState["Off"])
    };

    /// <summary>
    /// Six mailbox intelligence actions. The same six member names, in the same order, recur in the
    /// two targeted protection lists below. Each list uses its own enum type and its own lookup, so
    /// the values and labels of one list can change without touching the others, and keeping the
    /// three aligned is done by hand.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>[] MailboxIntelligenceProtectionActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.NoAction, LocMailboxIntelligenceProtectionAction["NoAction"]),
      new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.BccMessage, LocMailboxIntelligenceProtectionAction["BccMessage"]),
      new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Delete, LocMailboxIntelligenceProtectionAction["Delete"]),
      new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.MoveToJmf, LocMailboxIntelligenceProtectionAction["MoveToJmf"]),
      new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Quarantine, LocMailboxIntelligenceProtectionAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Redirect, LocMailboxIntelligenceProtectionAction["Redirect"])
    };

    /// <summary>
    /// Targeted domain actions mirror the mailbox intelligence list entry for entry. Each read
    /// allocates six new items and performs six label lookups, which matters if this property is
    /// read often, for example once per render.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>[] TargetedDomainProtectionActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.NoAction, LocTargetedDomainProtectionAction["NoAction"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.BccMessage, LocTargetedDomainProtectionAction["BccMessage"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Delete, LocTargetedDomainProtectionAction["Delete"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.MoveToJmf, LocTargetedDomainProtectionAction["MoveToJmf"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Quarantine, LocTargetedDomainProtectionAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Redirect, LocTargetedDomainProtectionAction["Redirect"])
    };

    /// <summary>
    /// Targeted user actions, with the same six entries as the domain list. For example, the entry
    /// at index 3 pairs MoveToJmf with the label found under the key "MoveToJmf" in
    /// LocTargetedUserProtectionAction, not in the domain lookup, so the two lists can show
    /// different text for the same action name.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>[] TargetedUserProtectionActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.NoAction, LocTargetedUserProtectionAction["NoAction"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.BccMessage, LocTargetedUserProtectionAction["BccMessage"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Delete, LocTargetedUserProtectionAction["Delete"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.MoveToJmf, LocTargetedUserProtectionAction["MoveToJmf"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Quarantine, LocTargetedUserProtectionAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Redirect, LocTargetedUserProtectionAction["Redirect"])
    };

    /// <summary>
    /// The anti-spam lists use a different action set from the anti-phishing ones: AddXHeader and
    /// ModifySubject take the place of NoAction and BccMessage, and the list starts with
    /// AddXHeader. There is no NoAction entry, so no such value can be picked from this list.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>[] AntiSpamSpamActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>(Microsoft365SecurityAntiSpamSpamActionUi.AddXHeader, LocAntiSpamSpamAction["AddXHeader"]),
      new DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>(Microsoft365SecurityAntiSpamSpamActionUi.Delete, LocAntiSpamSpamAction["Delete"]),
      new DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>(Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject, LocAntiSpamSpamAction["ModifySubject"]),
      new DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>(Microsoft365SecurityAntiSpamSpamActionUi.MoveToJmf, LocAntiSpamSpamAction["MoveToJmf"]),
      new DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>(Microsoft365SecurityAntiSpamSpamActionUi.Quarantine, LocAntiSpamSpamAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>(Microsoft365SecurityAntiSpamSpamActionUi.Redirect, LocAntiSpamSpamAction["Redirect"])
    };

    /// <summary>
    /// High confidence spam offers the same six actions as the spam list, in the same order, with
    /// its own enum type and its own lookup.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>[] AntiSpamHighConfidenceSpamActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.AddXHeader, LocAntiSpamHighConfidenceSpamAction["AddXHeader"]),
      new DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Delete, LocAntiSpamHighConfidenceSpamAction["Delete"]),
      new DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.ModifySubject, LocAntiSpamHighConfidenceSpamAction["ModifySubject"]),
      new DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.MoveToJmf, LocAntiSpamHighConfidenceSpamAction["MoveToJmf"]),
      new DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Quarantine, LocAntiSpamHighConfidenceSpamAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Redirect, LocAntiSpamHighConfidenceSpamAction["Redirect"])
    };

    /// <summary>
    /// Phish spam is the third list with those six actions. A change to the anti-spam action set
    /// has to be repeated across all three properties, because none of them is built from another.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>[] AntiSpamPhishSpamActionDropdownItems => new[]
    {
      new DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>(Microsoft365SecurityAntiSpamPhishSpamActionUi.AddXHeader, LocAntiSpamPhishSpamAction["AddXHeader"]),
      new DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>(Microsoft365SecurityAntiSpamPhishSpamActionUi.Delete, LocAntiSpamPhishSpamAction["Delete"]),
      new DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>(Microsoft365SecurityAntiSpamPhishSpamActionUi.ModifySubject, LocAntiSpamPhishSpamAction["ModifySubject"]),
      new DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>(Microsoft365SecurityAntiSpamPhishSpamActionUi.MoveToJmf, LocAntiSpamPhishSpamAction["MoveToJmf"]),
      new DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>(Microsoft365SecurityAntiSpamPhishSpamActionUi.Quarantine, LocAntiSpamPhishSpamAction["Quarantine"]),
      new DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>(Microsoft365SecurityAntiSpamPhishSpamActionUi.Redirect, LocAntiSpamPhishSpamAction["Redirect"])
    };
  }
}
