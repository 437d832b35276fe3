namespace TalleRex.Providers.Base.Common.Enums;

/// <summary>
/// Whether an Azure budget alert is sent: yes, no, or as the system policy says (not defined: not chosen yet); the
/// members and numbers of the portal's <c>AlertSettingUi</c>, which the Azure general settings page offers.
/// </summary>
public enum AlertSetting
{
    NotDefined = 0,
    Yes = 1,
    No = 2,
    SystemPolicy = 3
}
