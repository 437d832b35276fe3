
/*
 * Each member except None names two strings: a policy name, then a flag name ending in "Enabled".
 */
namespace TalleRex.Base.Access
{
    public enum UserSettingProp
    {
        None,
        [UserSettingProp("CheckInPolicy", "CheckInPolicyEnabled")]
        CheckIn,
        [UserSettingProp("BotPolicy", "BotPolicyEnabled")]
        Bot,
        [UserSettingProp("AzurePolicy", "AzureDeviceLogAnalyticsEnabled")]
        AzureDeviceLogAnalytics
    }
}
