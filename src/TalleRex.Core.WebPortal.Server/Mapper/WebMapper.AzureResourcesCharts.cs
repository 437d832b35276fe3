using System.Collections.Generic;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.EnterpriseServer.Base.Azure;
using System.Runtime.CompilerServices;
using TalleRex.EnterpriseServer.Base.ResourcesChart;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Mapperly mappers used to convert between Business/core model classes and web UI DTO classes.
/// </summary>
public static partial class WebMapper
{
    /// <summary>
    /// Maps Exchange Online mailbox rule model Exchange Online mailbox rule model to No UI DTO shape.
    /// </summary>
    /// <param name="source">The business or provider source object to convert into UI data.</param>
    /// <returns>The No UI DTO filled with source values.</returns>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule.ExchangeOnlineConnextion))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule.CustomerOrganizationDomainName))]
    public static partial ExchangeMailboxRuleUi ToExchangeMailboxRuleUi(this ExchangeOnlineMailboxRule source);

    /// <summary>
    /// Maps Exchange Online additional model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial ExchangeOnlineAssociateMailboxRuleModel ToExchangeOnlineAssociateMailboxRuleModel(ExchangeOnlineAssociateMailboxRuleModelUi source);

    /// <summary>
    /// Maps Exchange mailbox rule flagged for action to No UI DTO shape.
    /// </summary>
    /// <param name="source">The business or provider source object to convert into UI data.</param>
    /// <returns>The No UI DTO filled with source values.</returns>
    public static partial MailboxrRuleFlaggedForActionUi ToMailboxrRuleFlaggedForActionUi(MailboxrRuleFlaggedForAction source);
    /// <summary>
    /// Maps additional mailbox rule flagged for action model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial MailboxrRuleFlaggedForAction ToMailboxrRuleFlaggedForAction(MailboxrRuleFlaggedForActionUi source);
    /// <summary>
    /// Maps Exchange mailbox rule importance to No UI DTO shape.
    /// </summary>
    /// <param name="source">The business or provider source object to convert into UI data.</param>
    /// <returns>The No UI DTO filled with source values.</returns>
    public static partial MailboxrRuleImportanceUi ToMailboxrRuleImportanceUi(MailboxrRuleImportance source);
    /// <summary>
    /// Maps additional mailbox rule importance model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial MailboxrRuleImportance ToMailboxrRuleImportance(MailboxrRuleImportanceUi source);
    /// <summary>
    /// Maps Exchange mailbox rule message type to No UI DTO shape.
    /// </summary>
    /// <param name="source">The business or provider source object to convert into UI data.</param>
    /// <returns>The No UI DTO filled with source values.</returns>
    public static partial MailboxrRuleMessageTypeUi ToMailboxrRuleMessageTypeUi(MailboxrRuleMessageType source);
    /// <summary>
    /// Maps additional mailbox rule message type model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial MailboxrRuleMessageType ToMailboxrRuleMessageType(MailboxrRuleMessageTypeUi source);
    /// <summary>
    /// Maps Exchange mailbox rule sensitivity to No UI DTO shape.
    /// </summary>
    /// <param name="source">The business or provider source object to convert into UI data.</param>
    /// <returns>The No UI DTO filled with source values.</returns>
    public static partial MailboxrRuleSensitivityUi ToMailboxrRuleSensitivityUi(MailboxrRuleSensitivity source);
    /// <summary>
    /// Maps additional mailbox rule sensitivity model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial MailboxrRuleSensitivity ToMailboxrRuleSensitivity(MailboxrRuleSensitivityUi source);

    /// <summary>
    /// Maps Exchange Online additional model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial ExchangeOnlineDissociateMailboxRuleModel ToExchangeOnlineDissociateMailboxRuleModel(ExchangeOnlineDissociateMailboxRuleModelUi source);
    /// <summary>
    /// Maps Exchange Online additional model Ui to Business shape.
    /// </summary>
    /// <param name="source">The UI source object containing user input or selected state.</param>
    /// <returns>The Business model filled with source values.</returns>
    public static partial ExchangeOnlineDissociateMailboxRuleModelUi ToExchangeOnlineDissociateMailboxRuleModelUi(ExchangeOnlineDissociateMailboxRuleModel source);

    /// <summary>
    /// DataContext and the SMS and email template rows have no source member and keep whatever
    /// value the UI class gives them by default. Template is left out of the UI object, so the UI
    /// never carries it.
    /// </summary>
    [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.MailTemplates.SettingMailTemplateItemEditUi.DataContext))]
    [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.MailTemplates.SettingMailTemplateItemEditUi.SmsNotificationTemplateRow))]
    [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.MailTemplates.SettingMailTemplateItemEditUi.EmailNotificationTemplateRow))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.MailTemplate.MailTemplateItem.Template))]
    public static partial SettingMailTemplateItemEditUi ToSettingMailTemplateItemEditUi(this MailTemplateItem source);
    /// <summary>
    /// Template is not set on the result, so a template taken to the UI and mapped back loses its
    /// Template value; callers that save the result must restore Template from the stored item.
    /// DataContext and the two notification rows are UI-only state and are not sent back.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.MailTemplates.SettingMailTemplateItemEditUi.DataContext))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.MailTemplates.SettingMailTemplateItemEditUi.SmsNotificationTemplateRow))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.MailTemplates.SettingMailTemplateItemEditUi.EmailNotificationTemplateRow))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.MailTemplate.MailTemplateItem.Template))]
    public static partial MailTemplateItem ToMailTemplateItem(this SettingMailTemplateItemEditUi source);
    /// <summary>
    /// Private so that callers go through ToAzureResourcesDataChartUi, which also fills Datasets.
    /// The four ignored members hold the resource tree, the selected category and the query, none
    /// of which is copied to the UI object; listing them tells Mapperly they are left out on
    /// purpose.
    /// </summary>
    [MapperIgnoreSource(nameof(AzureResourcesDataChart.ResourceTreeBase))]
    [MapperIgnoreSource(nameof(AzureResourcesDataChart.SelectedResourceCategory))]
    [MapperIgnoreSource(nameof(AzureResourcesDataChart.ItemQuery))]
    [MapperIgnoreSource(nameof(AzureResourcesDataChart.ResourceTreeDetailsBase))]
    private static partial AzureResourcesDataChartUi ToAzureResourcesDataChartUiCore(AzureResourcesDataChart source);

    /// <summary>
    /// Maps Azure resources chart data to its UI shape, including the chart datasets.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The transformed value used by UI or service code.</returns>
    public static AzureResourcesDataChartUi ToAzureResourcesDataChartUi(AzureResourcesDataChart source)
    {
        // A null chart gives null, and neither the core mapping nor GetDatasets runs.
        if (source == null) return null;
        // This fills every plain property; Datasets is set below, so it must come after this call
        // or the core result would have nothing to hold it.
        AzureResourcesDataChartUi target = ToAzureResourcesDataChartUiCore(source);
        var src = source;
        // Mapperly maps properties only, so the datasets, which come from the GetDatasets method,
        // are filled here after the core mapping. Each element goes through
        // ToResourcesDatasetChartUi, so the seven budget, color and advisor members that mapping
        // ignores never reach the UI datasets.
        target.Datasets = Safe(() => ToList(src.GetDatasets(true), x => ToResourcesDatasetChartUi(x)));
        return target;
    }

    /// <summary>
    /// Mapperly also uses this method for any ResourcesItemChart member it meets inside the other
    /// mappings of this class.
    /// </summary>
    public static partial ResourcesItemChartUi ToResourcesItemChartUi(ResourcesItemChart source);

    /// <summary>
    /// Maps source datasets onto Resources Dataset Chart Ui using mapper method ToResourcesDatasetChartUi.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The mapped Resources Dataset Chart Ui value.</returns>
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.O365))]
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.Yearly))]
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.Estimated))]
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.TotalMonthBudget))]
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.ConsumedMonthBudget))]
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.ConstantColors))]
    [MapperIgnoreSource(nameof(ResourcesDatasetChart.HasAdvisorRecommendations))]
    public static partial ResourcesDatasetChartUi ToResourcesDatasetChartUi(ResourcesDatasetChart source);

    /// <summary>
    /// Maps Azure Burn Rate Data to Burn Rate Data.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The transformed value used by UI or service code.</returns>
    public static partial BurnRateDataUi ToBurnRateDataUi(BurnRateData source);

    /// <summary>
    /// Maps Azure Per Day Stack Data with source properties onto Per Day Stack Data.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The mapped Per Day Stack Data value.</returns>
    public static partial PerDayStackDataUi ToPerDayStackDataUi(PerDayStackData source);

    /// <summary>
    /// Maps Azure Stack Data with source properties onto Stack Data.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The mapped Stack Data value.</returns>
    [MapperIgnoreSource("Color")]
    public static partial StackDataUi ToStackDataUi(StackData source);

    /// <summary>
    /// Private so that callers go through ToConsumedReportItemUi, which fills
    /// ResourceCategorySubcategory after this runs.
    /// </summary>
    private static partial ConsumedReportItemUi ToConsumedReportItemUiCore(ConsumedReportItem source);

    /// <summary>
    /// Maps a consumed report item to its UI shape, adding the combined category and subcategory.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The transformed value used by UI or service code.</returns>
    public static ConsumedReportItemUi ToConsumedReportItemUi(ConsumedReportItem source)
    {
        // A null item gives null, and the core mapping is never called.
        if (source == null) return null;
        // The combined category is set below, so it must come after this call.
        ConsumedReportItemUi target = ToConsumedReportItemUiCore(source);
        var src = source;
        // The two parts are joined with no separator, for example "Compute" and "VM" give
        // "ComputeVM". In C# a null part counts as an empty string, so one null part gives the
        // other part alone and two null parts give "".
        target.ResourceCategorySubcategory = Safe(() => src.ResourceCategory + src.ResourceSubcategory);
        return target;
    }

    /// <summary>
    /// Maps Azure Billable Item with source properties onto Billable Item.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The mapped Billable Item value.</returns>
    public static partial BillableItemUi ToBillableItemUi(BillableItem source);

    /// <summary>
    /// Maps an Azure virtual network with its subnets to its UI shape.
    /// </summary>
    /// <param name="source">The source value to transform.</param>
    /// <returns>The transformed value used by UI or service code.</returns>
    public static partial AzureVirtualNetworkUi ToAzureVirtualNetworkUi(AzureVirtualNetwork source);

    /// <summary>
    /// Mapperly also uses this method for any AzureSubnet values it meets inside
    /// ToAzureVirtualNetworkUi, so changes here also change how a network's subnets appear.
    /// </summary>
    public static partial AzureSubnetUi ToAzureSubnetUi(AzureSubnet source);

}
