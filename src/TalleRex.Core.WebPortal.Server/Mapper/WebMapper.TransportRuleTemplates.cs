using System.CodeDom.Compiler;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// TalleRex Core portal mapper.
/// Automatically generated class that maps objects.
/// </summary>
public static partial class WebMapper
{
    /// <summary>
    /// Defines ToExchangeOnlineTransportRule which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    public static ExchangeOnlineTransportRule? ToExchangeOnlineTransportRule(GlobalExchangeOnlineTransportRuleTemplateUi? source)
    {
        if (source == null)
        {
            return null;
        }

        ExchangeOnlineTransportRule exchangeOnlineTransportRule = ToExchangeOnlineTransportRuleCore(source!);

        {
            // Property mappings:
            var src = source as ExchangeOnlineTransportRuleUi;

            exchangeOnlineTransportRule.RuleErrorAction = Safe(() => src.RuleErrorAction ? ExchangeOnlineTransportRuleErrorActionModeEnum.IgnoreAndContinue : ExchangeOnlineTransportRuleErrorActionModeEnum.BounceBackToSender);
        }

        return exchangeOnlineTransportRule;
    }

    /// <summary>
    /// Defines ToGlobalExchangeOnlineTransportRuleTemplateUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    public static GlobalExchangeOnlineTransportRuleTemplateUi? ToGlobalExchangeOnlineTransportRuleTemplateUi(this GlobalExchangeOnlineTransportRuleTemplate? source)
    {
        if (source == null)
        {
            return null;
        }

        GlobalExchangeOnlineTransportRuleTemplateUi ui = ToGlobalExchangeOnlineTransportRuleTemplateUi(source.Rule!);

        {
            // Property mappings:

            ui.TemplateId = source.Id;

            ((ExchangeOnlineTransportRuleUi)(ui)).Name = source.Name;

            ((ExchangeOnlineTransportRuleUi)(ui)).Comments = source.Comments;

            ((ExchangeOnlineTransportRuleUi)(ui)).Priority = source.Priority;

            ((ExchangeOnlineTransportRuleUi)(ui)).Enabled = source.Enabled;

            ui.UseAsDefaultForCustomers = source.UseAsDefaultForCustomers;
        }

        return ui;
    }

    /// <summary>
    /// Defines ToGlobalExchangeOnlineTransportRuleTemplate which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    public static GlobalExchangeOnlineTransportRuleTemplate? ToGlobalExchangeOnlineTransportRuleTemplate(this GlobalExchangeOnlineTransportRuleTemplateUi? source)
    {
        if (source != null)
        {
            // Property mappings:
            // Expressions / constants: 'source.TemplateId, source.Name, source.Comments, source.Priority, source.Enabled, source.UseAsDefaultForCustomers, ToExchangeOnlineTransportRule(source)'
            return new GlobalExchangeOnlineTransportRuleTemplate
            {
                Id = source.TemplateId,
                Name = ((ExchangeOnlineTransportRuleUi)(source)).Name,
                Comments = ((ExchangeOnlineTransportRuleUi)(source)).Comments,
                Priority = ((ExchangeOnlineTransportRuleUi)(source)).Priority,
                Enabled = ((ExchangeOnlineTransportRuleUi)(source)).Enabled,
                UseAsDefaultForCustomers = source.UseAsDefaultForCustomers,
                Rule = ToExchangeOnlineTransportRule(source)
            };
        }

        return null;
    }

    /// <summary>
    /// Defines ToGlobalExchangeOnlineTransportRuleTemplateForImportUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static GlobalExchangeOnlineTransportRuleTemplateForImportUi? ToGlobalExchangeOnlineTransportRuleTemplateForImportUi(GlobalExchangeOnlineTransportRuleTemplateForImport? source)
    {
        if (source == null)
        {
            return null;
        }

        var globalExchangeOnlineTransportRuleTemplateForImportUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.GlobalExchangeOnlineTransportRuleTemplateForImportUi();
        globalExchangeOnlineTransportRuleTemplateForImportUi.TemplateId = source.Id;
        globalExchangeOnlineTransportRuleTemplateForImportUi.Name = source.Name;
        globalExchangeOnlineTransportRuleTemplateForImportUi.Enabled = source.Enabled;
        globalExchangeOnlineTransportRuleTemplateForImportUi.UseAsDefaultForCustomers = source.UseAsDefaultForCustomers;
        return globalExchangeOnlineTransportRuleTemplateForImportUi;
    }

    /// <summary>
    /// Defines ToExchangeOnlineOmeConfigurationUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineOmeConfigurationUi? ToExchangeOnlineOmeConfigurationUi(ExchangeOnlineOMEConfiguration? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineOmeConfigurationUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared.ExchangeOnlineOmeConfigurationUi();
        exchangeOnlineOmeConfigurationUi.Identity = source.Identity;
        exchangeOnlineOmeConfigurationUi.Name = source.Name;
        return exchangeOnlineOmeConfigurationUi;
    }

    /// <summary>
    /// Defines ToExchangeOnlineOMEConfiguration which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineOMEConfiguration? ToExchangeOnlineOMEConfiguration(ExchangeOnlineOmeConfigurationUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineOmeConfiguration = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineOMEConfiguration();
        exchangeOnlineOmeConfiguration.Identity = source.Identity;
        exchangeOnlineOmeConfiguration.Name = source.Name;
        return exchangeOnlineOmeConfiguration;
    }

    /// <summary>
    /// Defines ToExchangeOnlineRmsTemplateUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineRmsTemplateUi? ToExchangeOnlineRmsTemplateUi(ExchangeOnlineRMSTemplate? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineRmsTemplateUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared.ExchangeOnlineRmsTemplateUi();
        exchangeOnlineRmsTemplateUi.Identity = source.Identity;
        exchangeOnlineRmsTemplateUi.Name = source.Name;
        return exchangeOnlineRmsTemplateUi;
    }

    /// <summary>
    /// Defines ToExchangeOnlineRMSTemplate which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineRMSTemplate? ToExchangeOnlineRMSTemplate(ExchangeOnlineRmsTemplateUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineRmstemplate = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineRMSTemplate();
        exchangeOnlineRmstemplate.Identity = source.Identity;
        exchangeOnlineRmstemplate.Name = source.Name;
        return exchangeOnlineRmstemplate;
    }

    /// <summary>
    /// Defines ToExchangeOnlineOutboundConnectorUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineOutboundConnectorUi? ToExchangeOnlineOutboundConnectorUi(ExchangeOnlineOutboundConnector? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineOutboundConnectorUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared.ExchangeOnlineOutboundConnectorUi();
        exchangeOnlineOutboundConnectorUi.Identity = source.Identity;
        exchangeOnlineOutboundConnectorUi.Name = source.Name;
        exchangeOnlineOutboundConnectorUi.TlsSettings = source.TlsSettings;
        exchangeOnlineOutboundConnectorUi.UseMxRecord = source.UseMxRecord;
        exchangeOnlineOutboundConnectorUi.IsTransportRuleScoped = source.IsTransportRuleScoped;
        exchangeOnlineOutboundConnectorUi.SmartHosts = AsAutoMapper694(source.SmartHosts);
        exchangeOnlineOutboundConnectorUi.RecipientDomains = AsAutoMapper694(source.RecipientDomains);
        return exchangeOnlineOutboundConnectorUi;
    }

    /// <summary>
    /// Defines ToExchangeOnlineOutboundConnector which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineOutboundConnector? ToExchangeOnlineOutboundConnector(ExchangeOnlineOutboundConnectorUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineOutboundConnector = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector();
        exchangeOnlineOutboundConnector.Identity = source.Identity;
        exchangeOnlineOutboundConnector.Name = source.Name;
        exchangeOnlineOutboundConnector.SmartHosts = AsAutoMapper717(source.SmartHosts);
        exchangeOnlineOutboundConnector.UseMxRecord = source.UseMxRecord;
        exchangeOnlineOutboundConnector.IsTransportRuleScoped = source.IsTransportRuleScoped;
        exchangeOnlineOutboundConnector.TlsSettings = source.TlsSettings;
        exchangeOnlineOutboundConnector.RecipientDomains = AsAutoMapper717(source.RecipientDomains);
        return exchangeOnlineOutboundConnector;
    }

    /// <summary>
    /// Defines ToExchangeOnlineDataClassificationUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineDataClassificationUi? ToExchangeOnlineDataClassificationUi(ExchangeOnlineDataClassification? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDataClassificationUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared.ExchangeOnlineDataClassificationUi();
        exchangeOnlineDataClassificationUi.Identity = source.Identity;
        exchangeOnlineDataClassificationUi.Name = source.Name;
        return exchangeOnlineDataClassificationUi;
    }

    /// <summary>
    /// Defines ToExchangeOnlineDataClassification which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineDataClassification? ToExchangeOnlineDataClassification(ExchangeOnlineDataClassificationUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDataClassification = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDataClassification();
        exchangeOnlineDataClassification.Identity = source.Identity;
        exchangeOnlineDataClassification.Name = source.Name;
        return exchangeOnlineDataClassification;
    }

    /// <summary>
    /// Defines ToImportGlobalTransportRuleResultItemUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ImportGlobalTransportRuleResultItemUi? ToImportGlobalTransportRuleResultItemUi(ImportGlobalExchangeOnlineTransportRuleResultItem? source)
    {
        if (source == null)
        {
            return null;
        }

        var importGlobalTransportRuleResultItemUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.ImportGlobalTransportRuleResultItemUi();
        importGlobalTransportRuleResultItemUi.TemplateId = source.TemplateId;
        importGlobalTransportRuleResultItemUi.Name = source.Name;
        importGlobalTransportRuleResultItemUi.Priority = source.Priority;
        importGlobalTransportRuleResultItemUi.Success = source.Success;
        importGlobalTransportRuleResultItemUi.Error = source.Error;
        return importGlobalTransportRuleResultItemUi;
    }

    /// <summary>
    /// Defines ToRetentionTagUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static RetentionTagUi? ToRetentionTagUi(ExchangeRetentionPolicyTag? source)
    {
        if (source == null)
        {
            return null;
        }

        var retentionTagUi = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.RetentionTagUi();
        retentionTagUi.Id = source.TagID;
        retentionTagUi.ItemId = source.ItemID;
        retentionTagUi.TagName = source.TagName;
        retentionTagUi.TagType = ((global::TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.ExchangeRetentionPolicyTagType?)(source.TagType));
        retentionTagUi.AgeLimitForRetention = source.AgeLimitForRetention;
        retentionTagUi.RetentionAction = ((global::TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.ExchangeRetentionPolicyTagAction?)(source.RetentionAction));
        return retentionTagUi;
    }

    /// <summary>
    /// Defines ToExchangeRetentionPolicyTag which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeRetentionPolicyTag? ToExchangeRetentionPolicyTag(RetentionTagUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeRetentionPolicyTag = new global::TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTag();
        exchangeRetentionPolicyTag.TagID = IntOrDefault(source.Id);
        exchangeRetentionPolicyTag.ItemID = source.ItemId;
        exchangeRetentionPolicyTag.TagName = source.TagName;
        if (source.TagType != null)
        {
            exchangeRetentionPolicyTag.TagType = (global::TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagType)((int)(source.TagType.Value));
        }

        exchangeRetentionPolicyTag.AgeLimitForRetention = source.AgeLimitForRetention;
        if (source.RetentionAction != null)
        {
            exchangeRetentionPolicyTag.RetentionAction = (global::TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagAction)((int)(source.RetentionAction.Value));
        }

        return exchangeRetentionPolicyTag;
    }

    /// <summary>
    /// Defines ToTransportRuleRow which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static TransportRuleRow? ToTransportRuleRow(ExchangeTransportRule? source)
    {
        if (source == null)
        {
            return null;
        }

        var transportRuleRow = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRuleRow();
        transportRuleRow.Id = source.Id;
        transportRuleRow.Identity = source.Identity;
        transportRuleRow.Name = source.Name;
        transportRuleRow.Priority = source.Priority;
        transportRuleRow.Enabled = source.Enabled;
        return transportRuleRow;
    }

    /// <summary>
    /// Defines ToExchangeTransportRule which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeTransportRule? ToExchangeTransportRule(TransportRuleRow? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeTransportRule = new global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRule();
        exchangeTransportRule.Id = source.Id;
        exchangeTransportRule.Identity = source.Identity;
        exchangeTransportRule.Name = source.Name;
        exchangeTransportRule.Priority = source.Priority;
        exchangeTransportRule.Enabled = source.Enabled;
        return exchangeTransportRule;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSetAuditSeverityEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSetAuditSeverityEnumUi ToExchangeTransportRuleSetAuditSeverityEnumUi(ExchangeTransportRuleSetAuditSeverityEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSetAuditSeverityEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSetAuditSeverityEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSetAuditSeverityEnum ToExchangeTransportRuleSetAuditSeverityEnum(ExchangeTransportRuleSetAuditSeverityEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleSetAuditSeverityEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleModeEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleModeEnumUi ToExchangeTransportRuleModeEnumUi(ExchangeTransportRuleModeEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleModeEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleModeEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleModeEnum ToExchangeTransportRuleModeEnum(ExchangeTransportRuleModeEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleModeEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleErrorActionModeEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleErrorActionModeEnumUi ToExchangeTransportRuleErrorActionModeEnumUi(ExchangeTransportRuleErrorActionModeEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleErrorActionModeEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleErrorActionModeEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleErrorActionModeEnum ToExchangeTransportRuleErrorActionModeEnum(ExchangeTransportRuleErrorActionModeEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleErrorActionModeEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSenderAddressLocationEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSenderAddressLocationEnumUi ToExchangeTransportRuleSenderAddressLocationEnumUi(ExchangeTransportRuleSenderAddressLocationEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderAddressLocationEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSenderAddressLocationEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSenderAddressLocationEnum ToExchangeTransportRuleSenderAddressLocationEnum(ExchangeTransportRuleSenderAddressLocationEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleSenderAddressLocationEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleFromScopeEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleFromScopeEnumUi ToExchangeTransportRuleFromScopeEnumUi(ExchangeTransportRuleFromScopeEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleFromScopeEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleFromScopeEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleFromScopeEnum ToExchangeTransportRuleFromScopeEnum(ExchangeTransportRuleFromScopeEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleFromScopeEnum)source;
    }

    /// <summary>
    /// Defines ToTransportRulePropertyParameter which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static TransportRulePropertyParameter? ToTransportRulePropertyParameter(ExchangeTransportRulePropertyParameter? source)
    {
        if (source == null)
        {
            return null;
        }

        var transportRulePropertyParameter = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRulePropertyParameter();
        transportRulePropertyParameter.Id = source.Id;
        transportRulePropertyParameter.Name = source.Name;
        transportRulePropertyParameter.Value = source.Value;
        return transportRulePropertyParameter;
    }

    /// <summary>
    /// Defines ToExchangeTransportRulePropertyParameter which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeTransportRulePropertyParameter? ToExchangeTransportRulePropertyParameter(TransportRulePropertyParameter? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeTransportRulePropertyParameter = new global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRulePropertyParameter();
        exchangeTransportRulePropertyParameter.Id = source.Id;
        exchangeTransportRulePropertyParameter.Name = source.Name;
        exchangeTransportRulePropertyParameter.Value = source.Value;
        return exchangeTransportRulePropertyParameter;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSentToScopeEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSentToScopeEnumUi ToExchangeTransportRuleSentToScopeEnumUi(ExchangeTransportRuleSentToScopeEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSentToScopeEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSentToScopeEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSentToScopeEnum ToExchangeTransportRuleSentToScopeEnum(ExchangeTransportRuleSentToScopeEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleSentToScopeEnum)source;
    }

    /// <summary>
    /// Defines ToTransportSensitiveInfoParameter which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static TransportSensitiveInfoParameter? ToTransportSensitiveInfoParameter(ExchangeTransportSensitiveInfoParameter? source)
    {
        if (source == null)
        {
            return null;
        }

        var transportSensitiveInfoParameter = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportSensitiveInfoParameter();
        transportSensitiveInfoParameter.Identity = source.Identity;
        transportSensitiveInfoParameter.Name = source.Name;
        transportSensitiveInfoParameter.MinCount = source.MinCount;
        transportSensitiveInfoParameter.MaxCount = source.MaxCount;
        transportSensitiveInfoParameter.MinConfidence = source.MinConfidence;
        transportSensitiveInfoParameter.MaxConfidence = source.MaxConfidence;
        return transportSensitiveInfoParameter;
    }

    /// <summary>
    /// Defines ToExchangeTransportSensitiveInfoParameter which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeTransportSensitiveInfoParameter? ToExchangeTransportSensitiveInfoParameter(TransportSensitiveInfoParameter? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeTransportSensitiveInfoParameter = new global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportSensitiveInfoParameter();
        exchangeTransportSensitiveInfoParameter.Identity = source.Identity;
        exchangeTransportSensitiveInfoParameter.Name = source.Name;
        exchangeTransportSensitiveInfoParameter.MinCount = source.MinCount;
        exchangeTransportSensitiveInfoParameter.MaxCount = source.MaxCount;
        exchangeTransportSensitiveInfoParameter.MinConfidence = source.MinConfidence;
        exchangeTransportSensitiveInfoParameter.MaxConfidence = source.MaxConfidence;
        return exchangeTransportSensitiveInfoParameter;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSenderManagementRelationshipEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSenderManagementRelationshipEnumUi ToExchangeTransportRuleSenderManagementRelationshipEnumUi(ExchangeTransportRuleSenderManagementRelationshipEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderManagementRelationshipEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleSenderManagementRelationshipEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleSenderManagementRelationshipEnum ToExchangeTransportRuleSenderManagementRelationshipEnum(ExchangeTransportRuleSenderManagementRelationshipEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleSenderManagementRelationshipEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleManagerForEvaluatedUserEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleManagerForEvaluatedUserEnumUi ToExchangeTransportRuleManagerForEvaluatedUserEnumUi(ExchangeTransportRuleManagerForEvaluatedUserEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleManagerForEvaluatedUserEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleManagerForEvaluatedUserEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleManagerForEvaluatedUserEnum ToExchangeTransportRuleManagerForEvaluatedUserEnum(ExchangeTransportRuleManagerForEvaluatedUserEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleManagerForEvaluatedUserEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleADComparisonAttributeEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleADComparisonAttributeEnumUi ToExchangeTransportRuleADComparisonAttributeEnumUi(ExchangeTransportRuleADComparisonAttributeEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleADComparisonAttributeEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleADComparisonAttributeEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleADComparisonAttributeEnum ToExchangeTransportRuleADComparisonAttributeEnum(ExchangeTransportRuleADComparisonAttributeEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleADComparisonAttributeEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleADComparisonOperatorEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleADComparisonOperatorEnumUi ToExchangeTransportRuleADComparisonOperatorEnumUi(ExchangeTransportRuleADComparisonOperatorEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleADComparisonOperatorEnumUi)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleADComparisonOperatorEnum which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleADComparisonOperatorEnum ToExchangeTransportRuleADComparisonOperatorEnum(ExchangeTransportRuleADComparisonOperatorEnumUi source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRuleADComparisonOperatorEnum)source;
    }

    /// <summary>
    /// Defines ToExchangeTransportRuleMessageTypeMatchesEnumUi which maps source to result object. 
    /// </summary>
    /// <param name="source">Source object. </param>
    /// <returns>Result object.</returns>
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
#pragma warning disable CS0612 // Type or member is obsolete
    public static ExchangeTransportRuleMessageTypeMatchesEnumUi ToExchangeTransportRuleMessageTypeMatchesEnumUi(ExchangeTransportRuleMessageTypeMatchesEnum source)
#pragma warning restore CS0612 // Type or member is obsolete
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleMessageTypeMatchesEnumUi)source;
    }
}
