using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Azure backup items, Microsoft 365 backup units, alert templates, audit log severities, Office 365 offers,
/// prices and transactions reach the page, or go back, as the member of the same meaning: a member that the
/// other side spells differently (or lacked) no longer throws in WebMapper's by-name conversion.
/// </summary>
public class BackupsBillingAlertsEnumMappingTests
{
	[Fact]
	public void Azure_backup_item_type_and_status_go_by_their_numbers()
	{
		// The provider's SqlServer item whose last backup didn't complete is the page's SqlDatabase, Failed.
		var ui = WebMapper.ToAzureProtectedItemUi(new AzureProtectedItem
		{
			Type = AzureProtectedItemType.SqlServer,
			Vm = new VmProperties { LastBackupStatus = AzureBackupStatus.Incomplete },
		})!;
		Assert.Equal(AzureProtectedItemTypeUi.SqlDatabase, ui.Type);
		Assert.Equal(AzureBackupStatusUi.Failed, ui.Vm.LastBackupStatus);

		// And back: a storage item shown as failed is the provider's BlobStorage, Incomplete.
		ui.Type = AzureProtectedItemTypeUi.Storage;
		var back = WebMapper.ToAzureProtectedItem(ui)!;
		Assert.Equal(AzureProtectedItemType.BlobStorage, back.Type);
		Assert.Equal(AzureBackupStatus.Incomplete, back.Vm.LastBackupStatus);
	}

	[Fact]
	public void Microsoft_365_backup_unit_goes_by_its_number()
	{
		var ui = WebMapper.ToMicrosoft365BackupPropertiesUi(new Microsoft365BackupProperties { UnitType = Microsoft365BackupUnitType.SiteProtectionUnit })!;
		Assert.Equal(Microsoft365BackupUnitTypeUi.SharePointSite, ui.UnitType);

		ui.UnitType = Microsoft365BackupUnitTypeUi.Mailbox;
		Assert.Equal(Microsoft365BackupUnitType.MailboxProtectionUnit, WebMapper.ToMicrosoft365BackupProperties(ui)!.UnitType);
	}

	[Fact]
	public void Log_alert_template_is_the_pages_log_alert_action()
	{
		// A scheduled-query rule read back from Azure carries O365LogAlertRule and its severity's name.
		var ui = WebMapper.ToAlertTemplateUi(new LogAlertActionTemplate
		{
			AlertTemplate = new AlertTemplate { Name = "Failed sign-ins", AlertType = AlertType.O365LogAlertRule },
			Severity = nameof(LogAlertSeverityUi.Warning), ThresholdOperator = nameof(LogAlertConditionUi.GreaterThan)
		})!;
		Assert.Equal(AlertTypeUi.LogAlertAction, ui.AlertType);
		Assert.Equal(LogAlertSeverityUi.Warning, ui.LogAlertSeverity);

		// The page's log alert goes back as the provider's Log.
		Assert.Equal(AlertType.Log, WebMapper.ToAlertTemplate(new AlertTemplateUi { Name = "Failed sign-ins", AlertType = AlertTypeUi.LogAlertAction })!.AlertType);
	}

	[Fact]
	public void Critical_client_error_is_written_as_an_exception()
	{
		// The client's ErrorHelper writes a caught exception as Critical (3), which the audit log reads back by number.
		Assert.Equal(AuditLogSeverity.Exception, WebMapper.ToAuditLogSeverity(AuditLogSeverityUi.Critical));
	}

	[Fact]
	public void Partner_program_offer_keeps_its_agreement()
	{
		var offer = WebMapper.ToO365Offer(new O365OfferEditUi { OfferId = "nce-1", LicenseAgreementType = O365AgreementTypeUi.Nce })!;
		Assert.Equal(O365AgreementType.Nce, offer.LicenseAgreementType);

		var row = WebMapper.ToO365OfferRow(new O365Offer { OfferId = "csp-1", LicenseAgreementType = O365AgreementType.Csp })!;
		Assert.Equal(O365AgreementTypeUi.Csp, row.LicenseAgreementType);
	}

	[Fact]
	public void Calculated_price_keeps_its_scheme()
	{
		var price = WebMapper.ToProductPrice(new ProductPriceEditModel { Name = "Month", PricingScheme = PricingSchemeUi.Calculated })!;
		Assert.Equal(PricingScheme.Calculated, price.PricingScheme);
	}

	[Fact]
	public void Financial_record_and_down_payment_keep_their_transaction_type()
	{
		// The offline payment page sends a hand-added financial record.
		Assert.Equal(EsTransactionType.AddFinancialRecord, WebMapper.ToEsTransactionType(TransactionTypeUi.AddFinancialRecord));
		Assert.Equal(EsTransactionType.DownPayment, WebMapper.ToEsTransactionType(TransactionTypeUi.DownPayment));
	}
}
