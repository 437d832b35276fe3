namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleSenderManagementRelationshipEnum
{
    Manager,
    DirectReport
}
