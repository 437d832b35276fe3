using TalleRex.Base.MicrosoftGraphServices;
using TalleRex.Entities;
using TalleRex.Entities.EnterpriseOrders;
using TalleRex.EnterpriseServer.Base.ExternalAccess;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.TaskProcessingServices;
using TalleRex.Providers.ExchangeOnline;
using TalleRex.Providers.MsGraphApi.Entities.PrivilegedAccessManagement;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using ExchangeOnlineOrder = TalleRex.Entities.EnterpriseOrders.ExchangeOnlineOrder;
using TalleRex.Providers.MsGraphApi.Entities;
using TalleRex.Providers.MsGraphApi.Entities.RoleManagementPolicies;
using TalleRex.Providers.MsGraphApi.Entities.Users;
using Group = TalleRex.Providers.MsGraphApi.Entities.Group;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Maps a transport rule to its global template form.
    /// </summary>
    public static GlobalExchangeOnlineTransportRuleTemplateUi? ToGlobalExchangeOnlineTransportRuleTemplateUi(ExchangeOnlineTransportRule? source)
    {
        // A missing rule maps to no template rather than an empty one.
        if (source == null) return null;

        // RuleErrorAction is assigned after the core mapping, so the flag below is the value the
        // template ends up with.
        var ruleTemplate = ToGlobalExchangeOnlineTransportRuleTemplateUiCore(source);
        // The template stores a flag, not the mode itself. Any error-action value other than
        // Normal becomes true, so two different non-default modes cannot be told apart here.
        ruleTemplate.RuleErrorAction = Safe(() => source.RuleErrorAction != ExchangeOnlineTransportRuleErrorActionModeEnum.Normal);
        return ruleTemplate;
    }
}
