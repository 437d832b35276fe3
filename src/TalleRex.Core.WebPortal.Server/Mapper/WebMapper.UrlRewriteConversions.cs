/*
 * Converts values between the web portal's UI transfer objects and the server and provider model
 * types, using one small private static helper per conversion inside the partial WebMapper class.
 * The helpers up to the rewrite server variables turn UI values into user and provider types; from
 * the agent model endpoints onward the direction flips and server types become UI types. Each
 * helper first checks its input for null and then hands off to a shared converter, either MapEnum
 * or a per-type To... method, so the element-level rules live in those converters. On null input,
 * enum helpers return the enum value 0, array and list helpers return an empty collection, and the
 * two single-object helpers return null.
 */
using System.Collections;
using Microsoft.OpenApi;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Statistics;
using TalleRex.Providers.Base.Web;
using System.Linq;
using SwaggerSchema = Microsoft.OpenApi.OpenApiSchema;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.OS;
using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Base.RDS;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.PBX;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// The nullable UI status is unwrapped and passed to MapEnum. A null status falls back to
        /// the numeric value 0 of UserStatus, which is whichever member is declared as 0, or an
        /// unnamed value if no member is.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Users.UserStatus AsAutoMapper128(TalleRex.Core.WebPortal.Dto.Users.UserStatusUi? source)
        {
            if ((source != null))
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.Users.UserStatus>(source.Value);
            }
            // Because this casts 0 instead of throwing, an absent status from the UI looks the
            // same downstream as a status whose value is 0.
            return ((TalleRex.EnterpriseServer.Base.Users.UserStatus)(0));
        }

        /// <summary>
        /// Each UI error element goes through ToHttpError in source order, and ToArray runs at
        /// once. A three-element input therefore yields a new three-element array, not a lazy
        /// sequence tied to the source.
        /// </summary>
        private static TalleRex.Providers.Base.Web.HttpError[] AsAutoMapper129(TalleRex.Core.WebPortal.Dto.Web.HttpErrorUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToHttpError(x)).ToArray();
            }
            // Returning an empty array literal instead of null lets callers iterate or read Length
            // without a null check, so null input and empty input give the same result.
            return [];
        }

        /// <summary>
        /// Follows the same null-to-empty contract as the helper above and produces HttpError
        /// elements from the same UI type.
        /// </summary>
        private static TalleRex.Providers.Base.Web.HttpError[] AsAutoMapper130(TalleRex.Core.WebPortal.Dto.Web.HttpErrorUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToHttpError(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// Headers are converted one element at a time through ToHttpHeader, so the handling of a
        /// single null element is decided there and not here.
        /// </summary>
        private static TalleRex.Providers.Base.Web.HttpHeader[] AsAutoMapper131(TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToHttpHeader(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Providers.Base.Web.HttpHeader[] AsAutoMapper132(TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToHttpHeader(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// MIME map entries go through ToMimeMap, and the output length always equals the input
        /// length because Select neither filters nor merges entries.
        /// </summary>
        private static TalleRex.Providers.Base.Web.MimeMap[] AsAutoMapper133(TalleRex.Core.WebPortal.Dto.Web.MimeMapUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToMimeMap(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Providers.Base.Web.MimeMap[] AsAutoMapper134(TalleRex.Core.WebPortal.Dto.Web.MimeMapUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToMimeMap(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// Statistics users are converted through ToStatsUser, and a null array becomes an empty
        /// StatsUser array so null is not passed on.
        /// </summary>
        private static TalleRex.Providers.Base.Statistics.StatsUser[] AsAutoMapper135(TalleRex.Core.WebPortal.Dto.Web.StatsUserUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToStatsUser(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Providers.Base.Statistics.StatsUser[] AsAutoMapper136(TalleRex.Core.WebPortal.Dto.Web.StatsUserUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToStatsUser(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// The rewrite action type is converted with MapEnum, and a missing value falls back to
        /// action type 0.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteActionTypes AsAutoMapper137(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteActionTypesUi? source)
        {
            if ((source != null))
            {
                return MapEnum<TalleRex.Providers.Base.Web.UrlRewriteActionTypes>(source.Value);
            }
            return ((TalleRex.Providers.Base.Web.UrlRewriteActionTypes)(0));
        }

        /// <summary>
        /// The condition grouping type uses the same nullable-enum pattern and defaults to grouping
        /// value 0 when the UI leaves it unset.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteConditionGroupingTypes AsAutoMapper138(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionGroupingTypesUi? source)
        {
            if ((source != null))
            {
                return MapEnum<TalleRex.Providers.Base.Web.UrlRewriteConditionGroupingTypes>(source.Value);
            }
            return ((TalleRex.Providers.Base.Web.UrlRewriteConditionGroupingTypes)(0));
        }

        /// <summary>
        /// Unlike the nearby enum helpers, the match type goes through the dedicated
        /// ToUrlRewriteConditionMatchTypes converter rather than MapEnum, so any member-by-member
        /// mapping for match types lives there. A null value still yields 0.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteConditionMatchTypes AsAutoMapper139(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionMatchTypesUi? source)
        {
            if ((source != null))
            {
                return ToUrlRewriteConditionMatchTypes(source.Value);
            }
            return ((TalleRex.Providers.Base.Web.UrlRewriteConditionMatchTypes)(0));
        }

        /// <summary>
        /// Each condition is converted with ToUrlRewriteCondition, and the result array keeps the
        /// conditions in their input order.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteCondition[] AsAutoMapper140(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToUrlRewriteCondition(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Providers.Base.Web.UrlRewriteCondition[] AsAutoMapper141(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToUrlRewriteCondition(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// The pattern type converts through MapEnum, and an unset UI value becomes pattern type 0.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewritePatternTypes AsAutoMapper142(TalleRex.Core.WebPortal.Dto.Web.UrlRewritePatternTypesUi? source)
        {
            if ((source != null))
            {
                return MapEnum<TalleRex.Providers.Base.Web.UrlRewritePatternTypes>(source.Value);
            }
            return ((TalleRex.Providers.Base.Web.UrlRewritePatternTypes)(0));
        }

        /// <summary>
        /// The redirect type converts through MapEnum, and an unset UI value becomes redirect type
        /// 0.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteRedirectTypes AsAutoMapper143(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteRedirectTypesUi? source)
        {
            if ((source != null))
            {
                return MapEnum<TalleRex.Providers.Base.Web.UrlRewriteRedirectTypes>(source.Value);
            }
            return ((TalleRex.Providers.Base.Web.UrlRewriteRedirectTypes)(0));
        }

        /// <summary>
        /// Rules are converted one by one through ToUrlRewriteRule. For example, input [A, B]
        /// becomes [ToUrlRewriteRule(A), ToUrlRewriteRule(B)] in that order, and a null rule list
        /// becomes an empty array.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteRule[] AsAutoMapper144(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteRuleUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToUrlRewriteRule(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Providers.Base.Web.UrlRewriteRule[] AsAutoMapper145(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteRuleUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToUrlRewriteRule(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// Server variables are converted through ToUrlRewriteServerVariable with the same
        /// null-to-empty-array rule.
        /// </summary>
        private static TalleRex.Providers.Base.Web.UrlRewriteServerVariable[] AsAutoMapper146(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteServerVariableUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToUrlRewriteServerVariable(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Providers.Base.Web.UrlRewriteServerVariable[] AsAutoMapper147(TalleRex.Core.WebPortal.Dto.Web.UrlRewriteServerVariableUi[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToUrlRewriteServerVariable(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// From here the direction reverses: server-side AgentModelEndpoint values become the
        /// portal DTO type with the same simple name, so only the fully qualified names tell source
        /// and target apart.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint[] AsAutoMapper148(TalleRex.EnterpriseServer.Base.AgentModel.AgentModelEndpoint[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToAgentModelEndpoint(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint[] AsAutoMapper149(TalleRex.EnterpriseServer.Base.AgentModel.AgentModelEndpoint[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToAgentModelEndpoint(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Core.WebPortal.Dto.Documentation.DocTag[] AsAutoMapper150(TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetTags[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToDocTag(x)).ToArray();
            }
            return [];
        }

        private static TalleRex.Core.WebPortal.Dto.Documentation.DocTag[] AsAutoMapper151(TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetTags[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToDocTag(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// The disposition status moves from the server enum to the UI enum, and a null status
        /// becomes UI value 0.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionStatusUi AsAutoMapper152(TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionStatus? source)
        {
            if ((source != null))
            {
                return MapEnum<TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionStatusUi>(source.Value);
            }
            return ((TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionStatusUi)(0));
        }

        /// <summary>
        /// Returns a List typed as IList instead of an array. The null branch builds a new empty
        /// list on every call, so a caller that adds to one result never changes another mapping's
        /// result.
        /// </summary>
        private static System.Collections.Generic.IList<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetPropertyUi> AsAutoMapper153(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetPredecessorProperty[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToAssetManagerAssetPropertyUi(x)).ToList();
            }
            return new System.Collections.Generic.List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetPropertyUi>();
        }

        private static System.Collections.Generic.IList<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetPropertyUi> AsAutoMapper154(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetPredecessorProperty[] source)
        {
            if ((source != null))
            {
                return source.Select(x => ToAssetManagerAssetPropertyUi(x)).ToList();
            }
            return new System.Collections.Generic.List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetPropertyUi>();
        }

        /// <summary>
        /// Each element of the enum array is converted directly with MapEnum. Enum elements are
        /// value types and cannot be null, so only the array itself needs the null check.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetailUi[] AsAutoMapper155(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetail[] source)
        {
            if ((source != null))
            {
                return source.Select(x => MapEnum<TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetailUi>(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// This helper maps a single object rather than a collection. A null settings object stays
        /// null instead of becoming an empty policy, so callers must handle a null
        /// RiskDetectionPolicyUi.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi AsAutoMapper156(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionSettings source)
        {
            if ((source != null))
            {
                return ToRiskDetectionPolicyUi(source);
            }
            return null;
        }

        /// <summary>
        /// Risk event types are mapped one element at a time with MapEnum, and a null array gives
        /// an empty array.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskEventTypeUi[] AsAutoMapper157(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskEventType[] source)
        {
            if ((source != null))
            {
                return source.Select(x => MapEnum<TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskEventTypeUi>(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// Risk levels follow the same pattern: each element goes through MapEnum, and null input
        /// becomes an empty array.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskLevelUi[] AsAutoMapper158(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskLevel[] source)
        {
            if ((source != null))
            {
                return source.Select(x => MapEnum<TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskLevelUi>(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// Risk states are converted one element at a time through MapEnum, and a null array
        /// becomes an empty array.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskStateUi[] AsAutoMapper159(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskState[] source)
        {
            if ((source != null))
            {
                return source.Select(x => MapEnum<TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskStateUi>(x)).ToArray();
            }
            return [];
        }

        /// <summary>
        /// As with the risk detection helper, null passes through as null, and non-null policies
        /// are built by ToMicrosoft365SecurityAntiMalwarePolicyUi.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi AsAutoMapper160(TalleRex.EnterpriseServer.Base.Azure.Microsoft365SecurityAntiMalwarePolicy source)
        {
            if ((source != null))
            {
                return ToMicrosoft365SecurityAntiMalwarePolicyUi(source);
            }
            return null;
        }
    }
}
