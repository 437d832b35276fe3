/*
 * Converts server-side objects, arrays and nullable enums into the web portal's UI types. Each
 * helper wraps one To… conversion or one MapEnum call in a null guard. A null single object comes
 * back as null, a null array comes back as an empty array, and a null array mapped to a list comes
 * back as a new empty list, so callers of the array and list helpers can enumerate results without
 * checking. Element conversions run in source order and are materialized at once by ToArray or
 * ToList, so each element is converted exactly once per call. The helpers keep no state and can be
 * called in any order.
 */
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Ecommerce.TaxJar;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// A null anti-phish policy returns null instead of calling
        /// ToMicrosoft365SecurityAntiPhishPolicyUi, so that converter is reached only with a
        /// non-null source.
        /// </summary>
        private static Microsoft365SecurityAntiPhishPolicyUi AsAutoMapper161(global::TalleRex.EnterpriseServer.Base.Azure.Microsoft365SecurityAntiPhishPolicy source)
        {
            if (source != null)
            {
                return ToMicrosoft365SecurityAntiPhishPolicyUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// Follows the same null-in, null-out rule as the anti-phish helper: a null anti-spam
        /// policy yields a null UI object, and any other value goes to
        /// ToMicrosoft365SecurityAntiSpamPolicyUi.
        /// </summary>
        private static Microsoft365SecurityAntiSpamPolicyUi AsAutoMapper162(global::TalleRex.EnterpriseServer.Base.Azure.Microsoft365SecurityAntiSpamPolicy source)
        {
            if (source != null)
            {
                return ToMicrosoft365SecurityAntiSpamPolicyUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// Converts Entra group requests element by element, keeping order and length: a
        /// three-element source gives a three-element array whose item i comes from source[i].
        /// </summary>
        private static PamRequestEntraGroupUi[] AsAutoMapper163(global::TalleRex.EnterpriseServer.Base.Azure.PamRequestEntraGroup[] source)
        {
            if (source != null)
            {
                // ToArray runs the Select immediately, so the returned array does not follow later
                // reassignments of slots in the source array.
                return source.Select(x =>
                {
                    // Each element is handed to the converter as it is, including any null entry;
                    // only the array itself is null-checked here.
                    return ToPamRequestEntraGroupUi(x);
                }).ToArray();
            }
            // A null source gives Array.Empty, a shared zero-length array, rather than null, so
            // callers can read Length or iterate without a guard.
            return Array.Empty<PamRequestEntraGroupUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper163 for the same input: null becomes an empty array
        /// and every element goes through ToPamRequestEntraGroupUi.
        /// </summary>
        private static PamRequestEntraGroupUi[] AsAutoMapper164(global::TalleRex.EnterpriseServer.Base.Azure.PamRequestEntraGroup[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToPamRequestEntraGroupUi(x);
                }).ToArray();
            }
            return Array.Empty<PamRequestEntraGroupUi>();
        }
        
        /// <summary>
        /// Role requests follow the same rule as group requests: order and count are kept, and a
        /// null array becomes an empty array rather than null.
        /// </summary>
        private static PamRequestEntraRoleUi[] AsAutoMapper165(global::TalleRex.EnterpriseServer.Base.Azure.PamRequestEntraRole[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToPamRequestEntraRoleUi(x);
                }).ToArray();
            }
            return Array.Empty<PamRequestEntraRoleUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper165 for the same input.
        /// </summary>
        private static PamRequestEntraRoleUi[] AsAutoMapper166(global::TalleRex.EnterpriseServer.Base.Azure.PamRequestEntraRole[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToPamRequestEntraRoleUi(x);
                }).ToArray();
            }
            return Array.Empty<PamRequestEntraRoleUi>();
        }
        
        /// <summary>
        /// Maps to a portal type with the same simple name, CompletionsUsageData. The parameter is
        /// global-qualified to tell the server type apart from the portal one. A null source
        /// returns null.
        /// </summary>
        private static CompletionsUsageData AsAutoMapper167(global::TalleRex.EnterpriseServer.Base.Bot.CompletionsUsageData source)
        {
            if (source != null)
            {
                return ToCompletionsUsageData(source);
            }
            return null;
        }
        
        /// <summary>
        /// A Nullable source with no value returns default(CheckInType), the zero value of the
        /// portal enum. As a result, a missing check-in type and a server value that maps to zero
        /// produce the same result.
        /// </summary>
        private static CheckInType AsAutoMapper168(global::System.Nullable<global::TalleRex.EnterpriseServer.Base.CheckIn.CheckInType> source)
        {
            if (source.HasValue)
            {
                // Only a present value reaches MapEnum, which converts the server CheckInType into
                // the portal CheckInType.
                return MapEnum<CheckInType>(source.Value);
            }
            return default(CheckInType);
        }
        
        /// <summary>
        /// A null ConnectWise service-watch summary stays null; anything else goes through
        /// ToServiceWatchSummaryUi.
        /// </summary>
        private static ServiceWatchSummaryUi AsAutoMapper169(global::TalleRex.EnterpriseServer.Base.ConnectWise.ServiceWatchSummary source)
        {
            if (source != null)
            {
                return ToServiceWatchSummaryUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// Converts each server ticket priority into the portal TicketPriority with MapEnum,
        /// keeping order. For example, a two-entry source gives a two-entry result, and a null
        /// source gives an empty array.
        /// </summary>
        private static TicketPriority[] AsAutoMapper170(global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority[] source)
        {
            if (source != null)
            {
                // The explicit Func type names both sides of the conversion, because the
                // global-qualified server enum and the unqualified portal enum share the simple
                // name TicketPriority.
                return source.Select(new global::System.Func<global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority, TicketPriority>(x =>
                {
                    return MapEnum<TicketPriority>(x);
                })).ToArray();
            }
            return Array.Empty<TicketPriority>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper170 for the same input.
        /// </summary>
        private static TicketPriority[] AsAutoMapper171(global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority[] source)
        {
            if (source != null)
            {
                return source.Select(new global::System.Func<global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority, TicketPriority>(x =>
                {
                    return MapEnum<TicketPriority>(x);
                })).ToArray();
            }
            return Array.Empty<TicketPriority>();
        }
        
        /// <summary>
        /// A null public suffix list info stays null, so callers must still check this result for
        /// null.
        /// </summary>
        private static PublicSuffixListInfoUi AsAutoMapper172(global::TalleRex.EnterpriseServer.Base.DnsServers.PublicSuffixListInfo source)
        {
            if (source != null)
            {
                return ToPublicSuffixListInfoUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// Turns documentation access items into DocAccessItem values one for one. An empty source
        /// and a null source both end up as a zero-length array.
        /// </summary>
        private static DocAccessItem[] AsAutoMapper173(global::TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToDocAccessItem(x);
                }).ToArray();
            }
            return Array.Empty<DocAccessItem>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper173 for the same input.
        /// </summary>
        private static DocAccessItem[] AsAutoMapper174(global::TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToDocAccessItem(x);
                }).ToArray();
            }
            return Array.Empty<DocAccessItem>();
        }
        
        /// <summary>
        /// Tagged items become DocTag values in the same order. The target name differs from the
        /// source TaggedItem, but the mapping is still one output element per input element.
        /// </summary>
        private static DocTag[] AsAutoMapper175(global::TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToDocTag(x);
                }).ToArray();
            }
            return Array.Empty<DocTag>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper175 for the same input.
        /// </summary>
        private static DocTag[] AsAutoMapper176(global::TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToDocTag(x);
                }).ToArray();
            }
            return Array.Empty<DocTag>();
        }
        
        /// <summary>
        /// Payment profiles are converted one to one. A customer with no profiles and a null
        /// profile array look the same to the caller, since both give an empty array.
        /// </summary>
        private static CustomerPaymentProfileUi[] AsAutoMapper177(global::TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToCustomerPaymentProfileUi(x);
                }).ToArray();
            }
            return Array.Empty<CustomerPaymentProfileUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper177 for the same input.
        /// </summary>
        private static CustomerPaymentProfileUi[] AsAutoMapper178(global::TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToCustomerPaymentProfileUi(x);
                }).ToArray();
            }
            return Array.Empty<CustomerPaymentProfileUi>();
        }
        
        /// <summary>
        /// Each TaxJar line item becomes one TaxJarLineItemUi in source order, so five items in
        /// give five items out. A null source gives an empty array.
        /// </summary>
        private static TaxJarLineItemUi[] AsAutoMapper179(global::TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.TaxJarLineItem[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToTaxJarLineItemUi(x);
                }).ToArray();
            }
            return Array.Empty<TaxJarLineItemUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper179 for the same input.
        /// </summary>
        private static TaxJarLineItemUi[] AsAutoMapper180(global::TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.TaxJarLineItem[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToTaxJarLineItemUi(x);
                }).ToArray();
            }
            return Array.Empty<TaxJarLineItemUi>();
        }
        
        /// <summary>
        /// ESPermission entries become PermissionUi entries in order, and a null source gives an
        /// empty array.
        /// </summary>
        private static PermissionUi[] AsAutoMapper181(global::TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToPermissionUi(x);
                }).ToArray();
            }
            return Array.Empty<PermissionUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper181 for the same input.
        /// </summary>
        private static PermissionUi[] AsAutoMapper182(global::TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToPermissionUi(x);
                }).ToArray();
            }
            return Array.Empty<PermissionUi>();
        }
        
        /// <summary>
        /// A null role definition stays null; otherwise ToUserRoleDefinitionUi builds the UI
        /// object.
        /// </summary>
        private static UserRoleDefinitionUi AsAutoMapper183(global::TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition source)
        {
            if (source != null)
            {
                return ToUserRoleDefinitionUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// A null template-apply result stays null, so a caller must check this result before
        /// reading from it.
        /// </summary>
        private static UserRoleTemplateApplyResultUi AsAutoMapper184(global::TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateApplyResult source)
        {
            if (source != null)
            {
                return ToUserRoleTemplateApplyResultUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// Unlike the array helpers, this one returns a List. On a null source it creates a new
        /// empty List on each call instead of sharing an instance, so a caller may add items
        /// without affecting any other result.
        /// </summary>
        private static global::System.Collections.Generic.List<HostingPlanGroupInfoUi> AsAutoMapper185(global::TalleRex.EnterpriseServer.Base.Packages.HostingPlanGroupInfo[] source)
        {
            if (source != null)
            {
                // ToList materializes the conversions at once: a source of four groups gives a
                // list with Count 4, in source order.
                return source.Select(x =>
                {
                    return ToHostingPlanGroupInfoUi(x);
                }).ToList();
            }
            return new System.Collections.Generic.List<HostingPlanGroupInfoUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper185 for the same input, with a fresh list on every
        /// call.
        /// </summary>
        private static global::System.Collections.Generic.List<HostingPlanGroupInfoUi> AsAutoMapper186(global::TalleRex.EnterpriseServer.Base.Packages.HostingPlanGroupInfo[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToHostingPlanGroupInfoUi(x);
                }).ToList();
            }
            return new System.Collections.Generic.List<HostingPlanGroupInfoUi>();
        }
        
        /// <summary>
        /// Quotas follow the same List rule as plan groups: one entry per source element in order,
        /// and a new empty list for a null source.
        /// </summary>
        private static global::System.Collections.Generic.List<HostingPlanQuotaInfoUi> AsAutoMapper187(global::TalleRex.EnterpriseServer.Base.Packages.HostingPlanQuotaInfo[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToHostingPlanQuotaInfoUi(x);
                }).ToList();
            }
            return new System.Collections.Generic.List<HostingPlanQuotaInfoUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper187 for the same input.
        /// </summary>
        private static global::System.Collections.Generic.List<HostingPlanQuotaInfoUi> AsAutoMapper188(global::TalleRex.EnterpriseServer.Base.Packages.HostingPlanQuotaInfo[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToHostingPlanQuotaInfoUi(x);
                }).ToList();
            }
            return new System.Collections.Generic.List<HostingPlanQuotaInfoUi>();
        }
        
        /// <summary>
        /// A null voice policy check stays null; otherwise ToPbxVoicePolicyCheckUi builds the UI
        /// object.
        /// </summary>
        private static PbxVoicePolicyCheckUi AsAutoMapper189(global::TalleRex.EnterpriseServer.Base.PBX.PbxVoicePolicyCheck source)
        {
            if (source != null)
            {
                return ToPbxVoicePolicyCheckUi(source);
            }
            return null;
        }
        
        /// <summary>
        /// Schedule task parameters are converted one to one and in order, and a null source gives
        /// a zero-length array instead of null.
        /// </summary>
        private static ScheduleTaskParameterInfoUi[] AsAutoMapper190(global::TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParameterInfo[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToScheduleTaskParameterInfoUi(x);
                }).ToArray();
            }
            return Array.Empty<ScheduleTaskParameterInfoUi>();
        }
        
        /// <summary>
        /// Gives the same result as AsAutoMapper190 for the same input.
        /// </summary>
        private static ScheduleTaskParameterInfoUi[] AsAutoMapper191(global::TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParameterInfo[] source)
        {
            if (source != null)
            {
                return source.Select(x =>
                {
                    return ToScheduleTaskParameterInfoUi(x);
                }).ToArray();
            }
            return Array.Empty<ScheduleTaskParameterInfoUi>();
        }
    }
}
