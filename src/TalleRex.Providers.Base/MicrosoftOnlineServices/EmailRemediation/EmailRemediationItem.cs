namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// One (message, recipient) pair to remediate; NetworkMessageId must be a GUID.
/// </summary>
public class EmailRemediationItem
{
    public string NetworkMessageId { get; set; }
    public string RecipientEmailAddress { get; set; }
}
