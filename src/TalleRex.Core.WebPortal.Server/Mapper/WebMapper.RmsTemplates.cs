/*
 * Converts between portal UI DTOs and provider-layer types for Exchange transport rules, RMS
 * templates, Azure directory roles and security groups. Each method is a bodiless partial
 * declaration that accepts and returns nullable types, so its implementation must come from the
 * Mapperly source generator this file imports.
 */
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    public static partial Providers.Base.HostedSolution.ExchangeTransportRule?
        ToExchangeTransportRule(Dto.Organizations.ExchangeServer.TransportRules.TransportRuleUi? source);

    /// <summary>
    /// Paired with ToExchangeRMSTemplate so RMS templates map in both directions.
    /// </summary>
    public static partial Dto.Organizations.ExchangeServer.TransportRules.ExchangeRmsTemplateUi?
        ToExchangeRmsTemplateUi(Providers.Base.HostedSolution.ExchangeRMSTemplate? source);

    public static partial Providers.Base.HostedSolution.ExchangeRMSTemplate?
        ToExchangeRMSTemplate(Dto.Organizations.ExchangeServer.TransportRules.ExchangeRmsTemplateUi? source);

    /// <summary>
    /// Only the provider-to-UI direction is declared for directory roles and security groups.
    /// </summary>
    public static partial Dto.Organizations.Azure.DirectoryRoleUi?
        ToDirectoryRoleUi(Providers.Base.MicrosoftOnlineServices.AzureAD.DirectoryRole? source);

    public static partial Dto.Organizations.Azure.SecurityGroupUi?
        ToSecurityGroupUi(Providers.Base.HostedSolution.OrganizationSecurityGroup? source);
}
