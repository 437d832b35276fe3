namespace TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

public enum DistributionGroupType
{
    Distribution,
    Security,
    Mail_Enabled_Security_Group
}
