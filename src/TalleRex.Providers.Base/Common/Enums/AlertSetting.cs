namespace TalleRex.Providers.Base.Common.Enums;

/// <summary>
/// Who is alerted about an Azure budget: the customer, support incidents, or both.
/// </summary>
public enum AlertSetting
{
    Both,
    Customer,
    SupportIncidents
}
