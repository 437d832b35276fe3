/*
 * Reads risk detections, risky sign-ins and risky users for a tenant through
 * GraphRestApiClientRiskyUsers and maps the Graph entities to this provider's model types. The
 * list methods split the requested user ids into chunks and send one request per chunk, with up to
 * two attempts each. They stop at the first chunk whose response still has errors and return an
 * error model; otherwise they gather every chunk's items and map them. The single-item lookups
 * fetch one entity by id and map it with its serialized JSON kept. Exceptions are logged and
 * rethrown, while Graph error responses come back as models with HasErrors set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Common;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using Newtonsoft.Json;
using GraphRiskySignInsItem = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.GraphRiskySignInsItem;
using GraphRiskDetectionsItem = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.GraphRiskDetectionsItem;
using GraphRiskySignInsAuthDetails = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.GraphRiskySignInsAuthDetails;
using GraphRiskySignInsAppliedConditionalAccessPolicy = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.GraphRiskySignInsAppliedConditionalAccessPolicy;
using GraphRiskyUsersItem = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.GraphRiskyUsersItem;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
	public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
	{
        /// <summary>
        /// Only the time window, risk levels, risk states and user ids go to the Graph request;
        /// riskDetails and riskEventTypes are applied locally afterwards. Both of those arrays must
        /// be non-null, because their Length is read for every detection. An empty userIds array
        /// sends no request and returns an empty model.
        /// </summary>
        public RiskDetectionsModel GetRiskDetections(OrganizationO365Settings settings, int? startWithinLastXDays, string[] userIds, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
        {
            // Returned as is, with HasErrors unset, when the tenant is missing or nothing is found
            // or matches, so an empty model does not signal failure.
            var result = new RiskDetectionsModel();
            
            if (settings.TenantId == null)
                return result;

            try
            {
                // NOTE: Using GraphRestApiClientRiskyUsers, as this contains all graph API methods to retrieve Azure AD risk-users-related info 
                var client = new GraphRestApiClientRiskyUsers(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // Collects the items of all chunks so that local filtering and mapping run once
                // over the combined set.
                var riskDetectionsList = new List<GraphRiskDetectionsItem>();

                // The chunk size comes from the client, given the same filter arguments that each
                // chunk request receives, so it changes with those filters. SplitToChunks needs it
                // to be positive whenever userIds is not empty.
                var maxChunkSize = client.GetUserIdsComparesCountInUrl(startWithinLastXDays, [], [], riskLevels, riskStates);
                
                // With no user ids, SplitToChunks yields no chunks, the loop body never runs and
                // the list stays empty.
                foreach (var userIdsArray in SplitToChunks(userIds, maxChunkSize))
                {
                    RiskDetectionsGraphModel? riskDetections = null;
                    // Captured by both lambdas below; the delay function returns this same value,
                    // so the wait between attempts never changes.
                    var delayBetweenAttemptsInMs = RiskReadMaxRetryDelayMs;
                    // The lambda returns true only when the response has no errors; that value is
                    // the success signal passed to Utils.RepeatingRunAttempts along with
                    // maxAttempts 2.
                    Utils.RepeatingRunAttempts(
                        maxAttempts: 2,
                        delayBetweenAttemptsInMsDefault: delayBetweenAttemptsInMs,
                        func: () =>
                        {
                            var riskDetectionsResult = client.GetRiskyDetectionsForUsers(startWithinLastXDays, [], [], riskLevels, riskStates, userIdsArray);

                            // Kept in the outer variable so that the response of the last attempt
                            // is still available after the retry helper returns.
                            riskDetections = riskDetectionsResult;
                            return !riskDetections.HasErrors;
                        },
                        delayBetweenAttemptsInMsFunc: () =>
                        {
                            return delayBetweenAttemptsInMs;
                        });

                    // One failing chunk ends the whole call, and detections already gathered from
                    // earlier chunks are discarded. The caller gets only the URL, response content
                    // and status code of the failing request.
                    if (riskDetections != null && riskDetections.HasErrors)
                        return new RiskDetectionsModel
                        {
                            ApiUrl = riskDetections.Url,
                            ErrorResponseContent = riskDetections.ErrorResponseContent,
                            ErrorStatusCode = riskDetections.ErrorStatusCode,
                            HasErrors = riskDetections.HasErrors
                        };

                    riskDetectionsList.AddRange(riskDetections.Items);
                }

                if (!riskDetectionsList.Any())
                    return result;

                foreach (var graphDetection in riskDetectionsList)
                {
                    // An empty filter array accepts every value, and matching ignores case. For
                    // example, with riskDetails empty and riskEventTypes holding "ABC", a
                    // detection whose RiskEventType is "abc" is kept, and one with any other event
                    // type is dropped.
                    if ((riskDetails.Length == 0 || riskDetails.Contains(graphDetection.RiskDetail, StringComparer.InvariantCultureIgnoreCase)) &&
                        (riskEventTypes.Length == 0 || riskEventTypes.Contains(graphDetection.RiskEventType, StringComparer.InvariantCultureIgnoreCase)))
                    {
                        // List results pass false so that each item skips JSON serialization; only
                        // the single-item lookups keep the full JSON.
                        var riskDetection = GetRiskDetection(graphDetection, false);

                        result.RiskDetections.Add(riskDetection);
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors thrown by client construction, the request or the mapping are logged
                // under the method name and rethrown unchanged, unlike Graph error responses,
                // which are returned as an error model.
                Log.WriteError("GetRiskDetections", exc);
                throw;
            }
            
            return result;
        }

        /// <summary>
        /// A null input gives null. Enum strings are converted through GraphRestApiParsingHelper.
        /// Timestamps are parsed with one fixed seven-digit-fraction format. ActivityDateTime and
        /// DetectedDateTime fall back to DateTime.Now when parsing returns null, but
        /// LastUpdatedDateTime stays null. Location is created only when the source has one.
        /// FullJson holds the serialized Graph item only when withFullJson is true.
        /// </summary>
        private static RiskDetection? GetRiskDetection(GraphRiskDetectionsItem? riskDetection, bool withFullJson)
        {
            if (riskDetection == null)
                return null;

            return new RiskDetection
            {
                Id = riskDetection.Id,
                RequestId = riskDetection.RequestId,
                CorrelationId = riskDetection.CorrelationId,
                RiskEventType = GraphRestApiParsingHelper.ParseEnumToModel<RiskDetectionRiskEventTypeEnum>(riskDetection.RiskEventType),
                RiskState = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskStateEnum>(riskDetection.RiskState),
                RiskLevel = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskLevelEnum>(riskDetection.RiskLevel),
                RiskDetail = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskDetailEnum>(riskDetection.RiskDetail),
                Source = riskDetection.Source,
                DetectionTimingType = GraphRestApiParsingHelper.ParseEnumToModel<RiskDetectionTimingTypeEnum>(riskDetection.DetectionTimingType),
                Activity = GraphRestApiParsingHelper.ParseEnumToModel<RiskDetectionActivityEnum>(riskDetection.Activity),
                TokenIssuerType = GraphRestApiParsingHelper.ParseEnumToModel<RiskDetectionTokenIssuerTypeEnum>(riskDetection.TokenIssuerType),
                IpAddress = riskDetection.IpAddress,
                // NOTE: these properties are strings - need to convert them to DateTime. API returns UTC time.
                ActivityDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(riskDetection.ActivityDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ") ?? DateTime.Now,
                DetectedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(riskDetection.DetectedDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ") ?? DateTime.Now,
                LastUpdatedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(riskDetection.LastUpdatedDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                UserId = riskDetection.UserId,
                UserDisplayName = riskDetection.UserDisplayName,
                UserPrincipalName = riskDetection.UserPrincipalName,
                AdditionalInfo = riskDetection.AdditionalInfo,
                Location = riskDetection.Location == null ? null : new RiskDetectionLocation
                {
                    City = riskDetection.Location.City,
                    CountryOrRegion = riskDetection.Location.CountryOrRegion,
                    State = riskDetection.Location.State
                },
                FullJson = withFullJson ? JsonConvert.SerializeObject(riskDetection) : null
            };
        
        }

        /// <summary>
        /// Unlike GetRiskDetections, the risk states are typed values sent with the request, and no
        /// filtering happens locally. Every item returned for every chunk is mapped. The retry,
        /// abort-on-error and empty-result rules are the same.
        /// </summary>
        public RiskySignInsModel GetRiskySignIns(OrganizationO365Settings settings, int? startWithinLastXDays, RiskySignInRiskState[] riskStates, string[] userIds)
        {
            // Returned as is, with HasErrors unset, for a missing tenant or when no sign-ins come
            // back.
            var result = new RiskySignInsModel();

            // Same check as the null test in GetRiskDetections; the tenant id is later formatted
            // with "D" as a hyphenated GUID string.
            if (!settings.TenantId.HasValue)
                return result;

            try
            {
                // NOTE: Using GraphRestApiClientRiskyUsers, as this contains all graph API methods to retrieve Azure AD risk-users-related info 
                var client = new GraphRestApiClientRiskyUsers(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                var graphSignInsList = new List<GraphRiskySignInsItem>();

                // NOTE: adding validation in chunk as was noticed a different amount of elements when URL has a size more than 4096 symbols
                // https://learn.microsoft.com/en-us/answers/questions/802019/get-lengthy-400-if-request-uri-is-too-long | https://stackoverflow.com/questions/5436545/wcf-max-url-length-is-4090-bytes
                foreach (var userIdsArray in SplitToChunks(userIds, 25))
                {
                    // Assigned inside the retry lambda, so after the helper returns it holds the
                    // response of the last attempt made.
                    RiskySignInsGraphModel? riskSignIns = null;

                    // Both lambdas capture this variable, so every retry waits the same
                    // RiskReadMaxRetryDelayMs.
                    var delayBetweenAttemptsInMs = RiskReadMaxRetryDelayMs;
                    // The lambda reports success only when the response has no errors; this is
                    // what RepeatingRunAttempts receives, with maxAttempts 2.
                    Utils.RepeatingRunAttempts(
                        maxAttempts: 2,
                        delayBetweenAttemptsInMsDefault: delayBetweenAttemptsInMs,
                        func: () =>
                        {
                            var riskSignInsResult = client.GetRiskySignIns(startWithinLastXDays, riskStates, userIdsArray);

                            riskSignIns = riskSignInsResult;
                            return !riskSignIns.HasErrors;
                        },
                        delayBetweenAttemptsInMsFunc: () =>
                        {
                            return delayBetweenAttemptsInMs;
                        });

                    // The first chunk that still has errors after its attempts returns only that
                    // request's error details; sign-ins from earlier chunks are dropped.
                    if (riskSignIns != null && riskSignIns.HasErrors)
                        return new RiskySignInsModel
                        {
                            ApiUrl = riskSignIns.Url,
                            ErrorResponseContent = riskSignIns.ErrorResponseContent,
                            ErrorStatusCode = riskSignIns.ErrorStatusCode,
                            HasErrors = riskSignIns.HasErrors
                        };

                    // Items from each successful chunk are appended in chunk order, so results
                    // keep the order of the user id chunks.
                    graphSignInsList.AddRange(riskSignIns.Items);
                }

                if (!graphSignInsList.Any())
                    return result;

                // Replaces RiskySignIns with a new list and maps every sign-in without its full
                // JSON.
                result.RiskySignIns = graphSignInsList.Select(x => GetRiskSignIn(x, false)).ToList();
            }
            catch (Exception exc)
            {
                // Logged and rethrown, so callers see thrown exceptions apart from Graph error
                // responses, which come back as error models.
                Log.WriteError("GetRiskySignIns", exc);
                throw;
            }

            return result;
        }

        /// <summary>
        /// A null input gives null. The Graph Id is stored as RequestId. A CreatedDateTime that
        /// cannot be parsed becomes DateTime.Now. Status, DeviceDetail and Location are created
        /// only when present. Null or empty policy and authentication-detail arrays become null
        /// rather than empty collections; policies become a List and authentication details an
        /// array.
        /// </summary>
        private static RiskySignIn? GetRiskSignIn(GraphRiskySignInsItem? graphSignIn, bool withFullJson)
        {
            if (graphSignIn == null)
                return null;

            return new RiskySignIn
            {
                RequestId = graphSignIn.Id,
                CreatedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(graphSignIn.CreatedDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ") ?? DateTime.Now,
                UserDisplayName = graphSignIn.UserDisplayName,
                UserPrincipalName = graphSignIn.UserPrincipalName,
                UserId = graphSignIn.UserId,
                AppId = graphSignIn.AppId,
                AppDisplayName = graphSignIn.AppDisplayName,
                IpAddress = graphSignIn.IpAddress,
                ClientAppUsed = graphSignIn.ClientAppUsed,
                CorrelationId = graphSignIn.CorrelationId,
                ConditionalAccessStatus = GraphRestApiParsingHelper.ParseEnumToModel<RiskySignInConditionalAccessStatusEnum>(graphSignIn.ConditionalAccessStatus),
                IsInteractive = graphSignIn.IsInteractive,
                RiskDetail = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskDetailEnum>(graphSignIn.RiskDetail),
                RiskLevelAggregated = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskLevelEnum>(graphSignIn.RiskLevelAggregated),
                RiskLevelDuringSignIn = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskLevelEnum>(graphSignIn.RiskLevelDuringSignIn),
                RiskState = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskStateEnum>(graphSignIn.RiskState),
                RiskEventTypes = GraphRestApiParsingHelper.ParseEnumToModel<RiskDetectionRiskEventTypeEnum>(graphSignIn.RiskEventTypes),
                ResourceDisplayName = graphSignIn.ResourceDisplayName,
                ResourceId = graphSignIn.ResourceId,
                Status = graphSignIn.Status == null ? null : new RiskySignInStatus
                {
                    AdditionalDetails = graphSignIn.Status.AdditionalDetails,
                    ErrorCode = graphSignIn.Status.ErrorCode,
                    FailureReason = graphSignIn.Status.FailureReason
                },
                DeviceDetail = graphSignIn.DeviceDetail == null ? null : new RiskySignInDeviceDetail
                {
                    Browser = graphSignIn.DeviceDetail.Browser,
                    DeviceId = graphSignIn.DeviceDetail.DeviceId,
                    DisplayName = graphSignIn.DeviceDetail.DisplayName,
                    IsCompliant = graphSignIn.DeviceDetail.IsCompliant,
                    IsManaged = graphSignIn.DeviceDetail.IsManaged,
                    OperatingSystem = graphSignIn.DeviceDetail.OperatingSystem,
                    TrustType = graphSignIn.DeviceDetail.TrustType
                },
                Location = graphSignIn.Location == null ? null : new RiskySignInLocation
                {
                    City = graphSignIn.Location.City,
                    CountryOrRegion = graphSignIn.Location.CountryOrRegion,
                    State = graphSignIn.Location.State
                },
                AppliedConditionalAccessPolicies = (graphSignIn.AppliedConditionalAccessPolicies == null || graphSignIn.AppliedConditionalAccessPolicies.Length == 0) ? null : graphSignIn.AppliedConditionalAccessPolicies.Select(x =>
                {
                    // Copies each applied policy field by field, keeping the Graph values of
                    // Result and the enforced controls unconverted.
                    return new RiskySignInAppliedConditionalAccessPolicy
                    {
                        Id = x.Id,
                        DisplayName = x.DisplayName,
                        Result = x.Result,
                        EnforcedGrantControls = x.EnforcedGrantControls,
                        EnforcedSessionControls = x.EnforcedSessionControls
                    };
                }).ToList(),
                AuthenticationDetails = (graphSignIn.AuthDetails == null || graphSignIn.AuthDetails.Length == 0) ? null : graphSignIn.AuthDetails.Select(x =>
                {
                    // Copies each authentication step as is, including its step timestamp, which
                    // is not converted to local time as CreatedDateTime is.
                    return new RiskySignInAuthenticationDetails
                    {
                        AuthenticationMethod = x.AuthenticationMethod,
                        AuthenticationMethodDetail = x.AuthenticationMethodDetail,
                        AuthenticationStepDateTime = x.AuthenticationStepDateTime,
                        AuthenticationStepRequirement = x.AuthenticationStepRequirement,
                        AuthenticationStepResultDetail = x.AuthenticationStepResultDetail,
                        Succeeded = x.Succeeded
                    };
                }).ToArray(),
                FullJson = withFullJson ? JsonConvert.SerializeObject(graphSignIn) : null
            };
        }

        /// <summary>
        /// Takes the tenant id as a ready string rather than from settings, and maps the sign-in
        /// with its full JSON. A null from the client gives null.
        /// </summary>
        public async Task<RiskySignIn?> GetRiskySignIn(string id, string tenantId)
        {
            try
            {
                // NOTE: Using GraphRestApiClientRiskyUsers, as this contains all graph API methods to retrieve Azure AD risk-users-related info 
                var client = new GraphRestApiClientRiskyUsers(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The single-item client call is awaited, unlike the list methods, which call the
                // client synchronously.
                var riskSignIn = await client.GetRiskySignIn(id);

                // Passing true stores the serialized Graph sign-in in FullJson for this detailed
                // lookup.
                return GetRiskSignIn(riskSignIn, true);
            }
            catch (Exception exc)
            {
                // The log entry includes the sign-in id and tenant id before rethrowing, so a
                // failed lookup can be traced to its inputs.
                Log.WriteError($"GetRiskySignIn {id}, tenantId {tenantId}", exc);
                throw;
            }
        }

        /// <summary>
        /// Fetches one detection by id for the given tenant and maps it with its full JSON. A null
        /// from the client gives null.
        /// </summary>
        public async Task<RiskDetection?> GetRiskyDetection(string id, string tenantId)
        {
            try
            {
                // NOTE: Using GraphRestApiClientRiskyUsers, as this contains all graph API methods to retrieve Azure AD risk-users-related info 
                var client = new GraphRestApiClientRiskyUsers(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Awaits the client's single-detection call; any exception from it reaches the
                // catch below.
                var riskDetection = await client.GetRiskyDetection(id);

                // Maps through the same helper as the list path, with true so that FullJson is
                // filled.
                return GetRiskDetection(riskDetection, true);
            }
            catch (Exception exc)
            {
                // Logs the id and tenant id before rethrowing the original exception.
                Log.WriteError($"GetRiskySignIn {id}, tenantId {tenantId}", exc);
                throw;
            }
        }

        /// <summary>
        /// Runs synchronously: it asks the client for the risky-user info of a one-element id array
        /// and takes the first item, or null when none comes back.
        /// </summary>
        public RiskyUserModel? GetRiskyUser(string id, string tenantId)
        {
            try
            {
                // NOTE: Using GraphRestApiClientRiskyUsers, as this contains all graph API methods to retrieve Azure AD risk-users-related info 
                var client = new GraphRestApiClientRiskyUsers(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The id is wrapped in a single-element array to use the multi-user call; any
                // items after the first are ignored.
                var riskyUserInfo = client.GetRiskyUserInfo([ id ]).Items.FirstOrDefault();

                // Hands the item, possibly null, to the GetRiskyUser overload that takes the Graph
                // item, with true as in the other single-item lookups.
                return GetRiskyUser(riskyUserInfo, true);
            }
            catch (Exception exc)
            {
                // Logs the id and tenant id, then rethrows so that callers still see the failure.
                Log.WriteError($"GetRiskySignIn {id}, tenantId {tenantId}", exc);
                throw;
            }
        }

        /// <summary>
        /// Splits elements into a list of chunks
        /// </summary>
        private static List<List<string>> SplitToChunks(string[] userIds, int chunkSize)
        {
            // Groups items by index divided by chunkSize while keeping their order. For example,
            // 60 ids with chunkSize 25 give keys 0 for indexes 0–24, 1 for 25–49 and 2 for 50–59,
            // so the chunks hold 25, 25 and 10 ids. An empty array gives an empty list, and a zero
            // chunkSize throws DivideByZeroException as soon as there is an item.
            var result = userIds
                .Select((item, index) => new
                {
                    Index = index,
                    Value = item
                })
                .GroupBy(item => item.Index / chunkSize)
                .Select(group => group.Select(item => item.Value).ToList())
                .ToList();

            return result;
        }
    }
}
