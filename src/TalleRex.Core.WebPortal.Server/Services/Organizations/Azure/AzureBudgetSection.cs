/*
 * Decides when the Azure budget section is shown and copies its budget, alert and advisor report
 * values between the stored organization Azure settings and the settings form model. FillModel
 * reads the settings into the model. ApplyValues writes the model back only when the caller passes
 * true for visible, normally the result of IsVisible. GetWarningReason picks the text of a warning
 * after a budget sync.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Azure
{
	public static class AzureBudgetSection
	{
		/// <summary>
		/// True only when the quota is on, settings exist, a plan ID is set and the subscription
		/// state is Active; if any one fails, the section is hidden.
		/// </summary>
		public static bool IsVisible(bool azureSubscriptionsQuotaOn, OrganizationAzureSettings? azureSettings)
			=> azureSubscriptionsQuotaOn
				&& azureSettings != null
				&& !string.IsNullOrEmpty(azureSettings.AzurePlanId)
                && azureSettings.MosSubscriptionState == Providers.Base.MicrosoftOnlineServices.MosSubscriptionState.Active;

		/// <summary>
		/// Any alert value other than Yes or No, including values added later,
		/// is shown as SystemPolicy.
		/// </summary>
		public static AlertSettingUi AlertToUi(AlertSetting alert) => alert switch
		{
			AlertSetting.Yes => AlertSettingUi.Yes,
			AlertSetting.No => AlertSettingUi.No,
			_ => AlertSettingUi.SystemPolicy,
		};
		public static void FillModel(AzureSettingsModel model, OrganizationAzureSettings azureSettings)
		{
			model.AzureBudget = azureSettings.Budget;
			model.AzureBudgetWarningAlert = AlertToUi(azureSettings.SendBudgetWarningAlert);
			model.AzureBudgetExceedAlert = AlertToUi(azureSettings.SendBudgetExceedAlert);
			model.IsAzureAdvisorReportEnabled = azureSettings.IsSendAzureAdvisorReportToCustomer;
			model.AzureAdvisorReportEmail = azureSettings.AdvisorReportEmail;
		}
		/// <summary>
		/// Leaves the settings untouched when the section is hidden or the settings are null, so
		/// hidden fields never overwrite stored values. The alert casts convert by underlying enum
		/// value.
		/// </summary>
		public static void ApplyValues(OrganizationAzureSettings? azureSettings, AzureSettingsModel model, bool visible)
		{
			if (!visible || azureSettings is null)
			{
				return;
			}

			azureSettings.Budget = model.AzureBudget;
			azureSettings.SendBudgetWarningAlert = (AlertSetting)model.AzureBudgetWarningAlert;
			azureSettings.SendBudgetExceedAlert = (AlertSetting)model.AzureBudgetExceedAlert;
			azureSettings.IsSendAzureAdvisorReportToCustomer = model.IsAzureAdvisorReportEnabled;
			azureSettings.AdvisorReportEmail = model.AzureAdvisorReportEmail;
		}
		/// <summary>
		/// An exception's message takes precedence over the sync error read from the result. Null
		/// means no warning, while an empty text falls back to genericReason; for example, an
		/// exception with an empty Message yields genericReason.
		/// </summary>
		public static string? GetWarningReason(ResultObject? result, Exception? exception, string genericReason)
		{
			string? raw = exception is null
				? AzureSubscriptionsService.GetBudgetSyncError(result)
				: exception.Message;

			if (raw is null)
			{
				return null;
			}

			if (!string.IsNullOrEmpty(raw))
			{
				return raw;
			}
			return genericReason;
		}
	}
}
