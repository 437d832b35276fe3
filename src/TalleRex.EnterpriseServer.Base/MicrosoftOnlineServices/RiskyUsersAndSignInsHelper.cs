using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// Display text of the risk values read from Graph (the portal's mapper, WebMapper.BackupRiskyUsers, fills the risky users
/// and sign-ins views with it): the enum member's name when the text named one, else the text as read.
/// </summary>
public static class RiskyUsersAndSignInsHelper
{
    public static string FormatRiskDetectionRiskEventTypeEnum(EnumParsedValueModel<RiskDetectionRiskEventTypeEnum> value) => Format(value);

    public static string FormatRiskyUserRiskStateEnum(EnumParsedValueModel<RiskyUserRiskStateEnum> value) => Format(value);

    public static string FormatRiskyUserRiskLevelEnum(EnumParsedValueModel<RiskyUserRiskLevelEnum> value) => Format(value);

    public static string FormatRiskDetectionActivityEnum(EnumParsedValueModel<RiskDetectionActivityEnum> value) => Format(value);

    private static string Format<T>(EnumParsedValueModel<T> value) where T : struct =>
        value.EnumValue?.ToString() ?? value.Value;
}
