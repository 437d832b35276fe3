using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailoboxFeatures
{
    public bool ActiveSyncEnabled { get; set; }
    public List<string> AddressBookPolices { get; set; }
    public bool ArchiveEnabled { get; set; }
    public bool AutoExpandingArchiveEnabled { get; set; }
    public string CurrentAddressBookPolicy { get; set; }
    public string CurrentRetentionPolicy { get; set; }
    public string PrevRetentionPolicy { get; set; }
    public string CurrentRoleAssignmentPolicy { get; set; }
    public string CurrentUmMailboxPolicy { get; set; }
    public bool DeliverToMailboxAndForward { get; set; }
    public string ExchangeGuid { get; set; }
    public bool ForwardingEnabled { get; set; }
    public ExchangeOnlineAccount ForwardingTo { get; set; }
    public bool HideFromAdressBook { get; set; }
    public bool ImapEnabled { get; set; }
    public bool LitigationHold { get; set; }
    public bool LitigationHoldAvailable { get; set; }
    public bool MapiEnabled { get; set; }
    public bool MessageCopyForSendOnBehalfEnabled { get; set; }
    public bool MessageCopyForSentAsEnabled { get; set; }
    public bool OWAforDevicesEnabled { get; set; }
    public bool OwaEnabled { get; set; }
    public string PhoneNumber { get; set; }
    public bool PopEnabled { get; set; }
    public List<string> RetentionPolicies { get; set; }
    public List<string> RoleAssignmentPolicies { get; set; }
    public string SipResourceIdentifier { get; set; }
    public string StopwatchLog { get; set; }
    public bool UmEnabled { get; set; }
    public List<ExchangeOnlineUmMailboxPolicy> UmMailboxPolicies { get; set; }
}
