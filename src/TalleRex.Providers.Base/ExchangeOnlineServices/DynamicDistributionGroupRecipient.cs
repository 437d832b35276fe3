namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A recipient that a dynamic distribution group resolves to (Get-Recipient -RecipientPreviewFilter). The portal reads it as the account it is.
/// </summary>
public class DynamicDistributionGroupRecipient : ExchangeOnlineAccount
{

}
