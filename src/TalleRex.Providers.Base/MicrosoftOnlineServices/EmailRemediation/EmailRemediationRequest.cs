using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// A remediation of analyzed emails: Action is softDelete or moveToInbox, Severity low, medium or high.
/// </summary>
public class EmailRemediationRequest
{
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public string Severity { get; set; }
    public string Action { get; set; }
    public bool RemediateSendersCopy { get; set; }
    public List<EmailRemediationItem> Items { get; set; } = new List<EmailRemediationItem>();
}
