namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Which users may sync settings and app data across devices (the syncSetting code of the
/// tenant's Enterprise State Roaming: 0 nobody, 1 all users, 2 the selected users).
/// </summary>
public enum EnterpriseStateRoamingSyncSettingEnum
{
    None = 0,
    All = 1,
    Selected = 2
}
