// The risk enums under the names MicrosoftOnlineServices.RiskyUsersNotifications gives them (Providers.Base names them with an
// "Enum" suffix, as Graph's risk values: riskDetail, riskLevel, riskState).
global using RiskyUserRiskDetail = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskyUserRiskDetailEnum;
global using RiskLevel = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskyUserRiskLevelEnum;
global using RiskyUserRiskState = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskyUserRiskStateEnum;
