namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A recipient that a dynamic distribution group resolves to (Get-Recipient -RecipientPreviewFilter). No caller reads a member of it yet.
/// </summary>
public class DynamicDistributionGroupRecipient
{

}
