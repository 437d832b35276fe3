/*
 * Wraps Partner Center, Microsoft Graph and Azure Monitor client calls for one customer tenant,
 * turning tenant ids and organization settings into client requests and shaping their replies into
 * result models. Most public methods follow one pattern: they log a start entry, call a client,
 * log and rethrow any exception, and log an end entry in a finally block. The secure score report
 * path is the most involved: it fetches a list of secure scores, then PopulateReportModel picks
 * one snapshot and derives the current, history, identity and comparison scores from it. The data
 * collection rule methods each build an Azure Monitor client for the subscription before calling
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Microsoft.Graph.Models.ODataErrors;
using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Unlike the other Partner Center wrappers, this one never rethrows: the client's answer
        /// goes into Value, and any exception is logged and its message added to the result as an
        /// error.
        /// </summary>
        public async Task<BoolResult> IsAllowedDelegateAccessForCustomer(Guid tenantId)
        {
            // IsSuccess starts as true, so a caller sees the success flag and any recorded errors
            // on the same object.
            var result = new BoolResult { IsSuccess = true };

            try
            {
                result.Value = await _partnerCenterApiClient.Value.IsAllowedDelegateAccessForCustomer(tenantId.ToString());
            }
            catch (Exception ex)
            {
                Log.WriteError("IsAllowedDelegateAccessForCustomer", ex);
                result.AddError(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns the customer profile from Partner Center for the tenant. Failures are logged and
        /// rethrown unchanged, so callers must handle the client's exceptions themselves.
        /// </summary>
        public async Task<O365Profile> GetProfileByTenantId(Guid tenantId)
        {
            Log.WriteStart("GetProfileByTenantId");
            Log.WriteInfo("Guid : {0}", tenantId);

            try
            {
                var profile = await PartnerCenterApiClientCustomers.Value.GetCustomerProfile(tenantId);
                return profile;
            }
            catch (Exception ex)
            {
                Log.WriteError("GetProfileByTenantId", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("GetProfileByTenantId");
            }
        }

        /// <summary>
        /// A domain with no dot is treated as a bare prefix. For example "example" becomes
        /// "example.onmicrosoft.com", while "example.com" is sent as given. The change is made on
        /// the caller's profile object, so the caller sees the expanded domain after the call.
        /// </summary>
        public async Task<O365CustomerCreateResult> CreateCustomer(O365CreateCustomer profile)
        {
            ArgumentNullException.ThrowIfNull(profile);

            Log.WriteStart("CreateCustomer");

            try
            {
                // A null Domain fails here, and the exception is logged and rethrown like any
                // client failure.
                if (profile.Domain.Split('.').Length == 1)
                {
                    profile.Domain += ".onmicrosoft.com";
                }

                // The returned value is the client's create result, passed through as the method's
                // result.
                var customerId = await PartnerCenterApiClientCustomers.Value.CreateCustomer(profile);

                return customerId;
            }
            catch (Exception ex)
            {
                Log.WriteError("CreateCustomer", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("CreateCustomer");
            }
        }

        /// <summary>
        /// Deletes the customer through Partner Center and rethrows any failure after logging it.
        /// </summary>
        public async Task DeleteCustomer(Guid tenantId)
        {
            Log.WriteStart("DeleteCustomer");

            try
            {
                await PartnerCenterApiClientCustomers.Value.DeleteCustomer(tenantId);
            }
            catch (Exception ex)
            {
                Log.WriteError("DeleteCustomer", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("DeleteCustomer");
            }
        }

        /// <summary>
        /// Removes only the partner relationship with the tenant through Partner Center, with the
        /// same log and rethrow handling as DeleteCustomer.
        /// </summary>
        public async Task DeletePartnerCustomerRelationship(Guid tenantId)
        {
            Log.WriteStart("DeletePartnerCustomerRelationship");

            try
            {
                await PartnerCenterApiClientCustomers.Value.DeletePartnerCustomerRelationship(tenantId);
            }
            catch (Exception ex)
            {
                Log.WriteError("DeletePartnerCustomerRelationship", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("DeletePartnerCustomerRelationship");
            }
        }

        /// <summary>
        /// Passes the profile through to Partner Center and returns the client's ResultObject
        /// unchanged.
        /// </summary>
        public async Task<ResultObject> UpdateProfile(Guid tenantId, O365Profile profile)
        {
            Log.WriteStart("UpdateProfile");
            Log.WriteInfo("Customer Guid : {0}", tenantId);

            try
            {
                var result = await PartnerCenterApiClientCustomers.Value.UpdateProfile(tenantId, profile);
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError("CreateCustomer", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("UpdateProfile");
            }
        }

        /// <summary>
        /// Delegates to the Graph-based lookup, so it reads organization details directly from the
        /// tenant rather than from Partner Center.
        /// </summary>
        public O365Profile GetOrganizationDetails(Guid tenantId)
        {
            return GetProfileByTenantIdForInDirectPartner(tenantId);
        }

        /// <summary>
        /// Reads organization details through Microsoft Graph, using the application credentials
        /// held by this class, against the customer's own tenant. The tenant id is formatted as a
        /// hyphenated GUID. Errors are logged with the tenant id and rethrown.
        /// </summary>
        public O365Profile GetProfileByTenantIdForInDirectPartner(Guid tenantId)
        {
            try
            {
                // A new Graph client is built on every call, so no client state carries over
                // between calls.
                var api = new MicrosoftGraphApiClientOrganization(
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    tenantId.ToString("D", System.Globalization.CultureInfo.InvariantCulture));

                var organizationDetails = api.GetOrganizationDetails();
                return organizationDetails;
            }
            catch (Exception e)
            {
                Log.WriteError($"GetProfileByTenantId '{tenantId}'", e);
                throw;
            }
        }

        /// <summary>
        /// Reports whether the tenant's directory is synced from on-premises, reading the flag from
        /// the same Graph organization details as the profile lookup.
        /// </summary>
        public bool IsTenantOnPremiseSyncEnabled(Guid tenantId)
        {
            try
            {
                var api = new MicrosoftGraphApiClientOrganization(
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    tenantId.ToString("D", System.Globalization.CultureInfo.InvariantCulture));

                var organizationDetails = api.GetOrganizationDetails();
                return organizationDetails.IsOnPremiseSyncEnabled;
            }
            catch (ODataError odataError)
            {
                // A Graph OData error is turned into a business error exception, so callers get
                // one error type for Graph failures.
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(odataError);
            }
            catch (Exception e)
            {
                // The OData error may arrive wrapped as the inner exception of another exception,
                // so it is unwrapped and mapped the same way. Any other exception is rethrown as
                // it is, and nothing is logged in this method.
                if (e.InnerException is ODataError error)
                {
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(error);
                }

                throw;
            }
        }

        /// <summary>
        /// Writes the profile to the tenant's organization record through Graph, instead of through
        /// Partner Center as UpdateProfile does, and returns the client's result directly.
        /// </summary>
        public ResultObject UpdateProfileForIndirectPartner(Guid tenantId, O365Profile profile)
        {
            Log.WriteStart("UpdateProfile");
            Log.WriteInfo("Customer Guid : {0}", tenantId);

            try
            {
                var api = new MicrosoftGraphApiClientOrganization(
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    tenantId.ToString("D"));

                return api.UpdateOrganizationDetails(profile);
            }
            catch (Exception ex)
            {
                Log.WriteError("CreateCustomer", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("UpdateProfile");
            }
        }

        /// <summary>
        /// Builds the customer snapshot report for the tenant in the settings. The REST client is
        /// authorized with the partner id, the application credentials and the refresh token held
        /// by this class.
        /// </summary>
        public async Task<CustomerSnapshotReportScoresModel> GetCustomerSnapshotReportData(OrganizationO365Settings o365Settings)
        {
            Log.WriteStart(GetCustomerSnapshotReportDataName);

            // Settings without a tenant id get an empty model instead of an exception, and no
            // client is created.
            if (!o365Settings.TenantId.HasValue)
            {
                return new CustomerSnapshotReportScoresModel();
            }

            try
            {
                var client = new GraphRestApiClientCustomerSnapshotReport(
                    TalleRexApplicationDisplayName,
                    CSPartnerId,
                    o365Settings.TenantId.Value.ToString("D", System.Globalization.CultureInfo.InvariantCulture),
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken,
                    HttpClientFactory);

                // The count passed is the current UTC day of the month plus six. For example, on
                // the 10th the client is asked for 16, and on the 31st it is asked for 37.
                var secureScores = await client.ListSecureScores(DateTimeOffset.UtcNow.Day + 6);

                // The client is passed along because the identity score needs one control profile
                // request per identity control.
                var result = await PopulateReportModel(secureScores, client);

                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError(GetCustomerSnapshotReportDataName, ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(GetCustomerSnapshotReportDataName);
            }
        }

        /// <summary>
        /// Fills the report model from the fetched scores. A null reply, a null list or an empty
        /// list yields an empty model, so later steps can assume at least one snapshot exists.
        /// </summary>
        private static async Task<CustomerSnapshotReportScoresModel> PopulateReportModel(Api.Entities.CustomerSnapshotReport.CustomerSnapshotReportSecureScores secureScores, GraphRestApiClientCustomerSnapshotReport client)
        {
            var result = new CustomerSnapshotReportScoresModel();

            if (secureScores != null && secureScores.SecureScores != null && secureScores.SecureScores.Any())
            {
                var reportDate = GetReportDate();
                // Prefers the snapshot created on the date from GetReportDate. If none matches, it
                // falls back to the most recent snapshot by creation time.
                var secureScore = secureScores.SecureScores.FirstOrDefault(s => s.CreatedDateTime.Date == reportDate.Date) ?? secureScores.SecureScores.MaxBy(s => s.CreatedDateTime);

                result.SecureScore = new SecureScoreInfo
                {
                    DateCreated = secureScore.CreatedDateTime,
                    MaxScore = secureScore.MaxScore,
                    Score = secureScore.CurrentScore,
                };

                // The whole fetched reply is kept as JSON alongside the derived values.
                result.ScoreResponse = JsonConvert.SerializeObject(secureScores);
                // The history is built from the full list, not from the chosen snapshot, so the
                // chosen snapshot can also appear in the history.
                result.HistoryScores = GetHistory(secureScores).ToArray();

                // The comparative and identity scores are both read from the single chosen
                // snapshot.
                var comparativeScore = GetComparativeScore(secureScore);

                result.IdentityScore = await GetIdentityScore(secureScore, client);

                // The comparison fields stay at their defaults only when the snapshot has no
                // comparative scores at all.
                if (comparativeScore != null)
                {
                    result.ComparisonScore = comparativeScore.AverageScore;
                    result.IdentityComparisonScore = comparativeScore.IdentityScore;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns midnight of the last day of the previous month, as a date value.
        /// </summary>
        private static DateTimeOffset GetReportDate()
        {
            var reportDate = DateTimeOffset.UtcNow;
            // Moving back by one less than the current day lands on the 1st of this month. For
            // example, on the 15th it moves back 14 days.
            reportDate = reportDate.AddDays(1 - DateTimeOffset.UtcNow.Day);

            // Taking the date part drops the time of day, and stepping back one more day reaches
            // the last day of the previous month.
            var beginningOfLastMonth = reportDate.Date.AddDays(-1);

            return beginningOfLastMonth;
        }

        /// <summary>
        /// Sums the identity-category control scores of a snapshot, using each control's profile
        /// for the maximum. A null snapshot gives a zero score stamped with the current UTC time.
        /// </summary>
        private static async Task<SecureScoreInfo> GetIdentityScore(
            Api.Entities.CustomerSnapshotReport.CustomerSnapshotReportSecureScore secureScore,
            GraphRestApiClientCustomerSnapshotReport client)
        {
            if (secureScore == null)
            {
                return new SecureScoreInfo
                {
                    DateCreated = DateTimeOffset.UtcNow.DateTime
                };
            }

            // Only controls in the identity category, matched case-insensitively, that actually
            // have a score are counted. Unscored controls are left out of both the score and the
            // maximum.
            var controlScores = secureScore.ControlScores.Where(s => s.ControlCategory.Equals(IdentityControlCategory, StringComparison.InvariantCultureIgnoreCase) && s.Score.HasValue).ToArray();
            var profiles = Array.Empty<Api.Entities.CustomerSnapshotReport.CustomerSnapshotReportControlProfile>();
            var profiledControlScores = new List<Api.Entities.CustomerSnapshotReport.ControlScore>();

            foreach (var controlScore in controlScores)
            {
                var controlProfile = await client.GetControlProfile(controlScore.ControlName);

                // A control whose profile is not found adds nothing to Score or MaxScore, so
                // the identity score stays within its maximum.
                if (controlProfile != null)
                {
                    profiles = profiles.Append(controlProfile).ToArray();
                    profiledControlScores.Add(controlScore);
                }
            }

            // Score and MaxScore are summed over the same set of controls that have profiles, so
            // each counted score has a matching maximum.
            var result = new SecureScoreInfo
            {
                Score = profiledControlScores.Sum(s => s.Score).GetValueOrDefault(),
                MaxScore = profiles.Sum(s => s.MaxScore),
                DateCreated = secureScore.CreatedDateTime,
            };

            return result;
        }

        /// <summary>
        /// Yields every snapshot except the newest by creation time, newest first. With three
        /// snapshots the two older ones are returned, and with one snapshot nothing is returned.
        /// </summary>
        private static IEnumerable<SecureScoreInfo> GetHistory(Api.Entities.CustomerSnapshotReport.CustomerSnapshotReportSecureScores secureScores)
        {
            foreach (var secureScore in secureScores.SecureScores.OrderByDescending(s => s.CreatedDateTime).Skip(1))
            {
                yield return new SecureScoreInfo
                {
                    MaxScore = secureScore.MaxScore,
                    DateCreated = secureScore.CreatedDateTime,
                    Score = secureScore.CurrentScore,
                };
            }
        }

        private static Api.Entities.CustomerSnapshotReport.AverageComparativeScore GetComparativeScore(Api.Entities.CustomerSnapshotReport.CustomerSnapshotReportSecureScore secureScore)
        {
            // Looks for the comparative score whose basis matches BasisToCompare, ignoring case.
            var comparativeScore =
                Array.Find(
                    secureScore.AverageComparativeScores,
                    s => s.Basis.Equals(BasisToCompare, StringComparison.InvariantCultureIgnoreCase));

            // With no matching basis, the first comparative score is used instead. Null is
            // returned only when the snapshot has no comparative scores.
            if (comparativeScore == null && secureScore.AverageComparativeScores.Any())
            {
                comparativeScore = secureScore.AverageComparativeScores[0];
            }

            return comparativeScore;
        }

        #region DataCollectionRules

        /// <summary>
        /// Lists the data collection endpoints for the subscription taken from the settings. A null
        /// reply from the client becomes an empty array, so callers never receive null.
        /// </summary>
        public AzureDataCollectionEndpointItem[] GetDataCollectionEndpoints(OrganizationO365Settings o365Settings)
        {
            Log.WriteStart(nameof(GetDataCollectionEndpoints));

            try
            {
                // Only the subscription id output is used here, and it selects the subscription
                // the monitor client works in.
                GetClientParameters(o365Settings, out _, out var subscriptionId);
                var azureMonitorClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                var dataCollectionEndpoints = azureMonitorClient.GetDataCollectionEndpoints();

                // Callers can enumerate the result without a null check.
                if (dataCollectionEndpoints == null)
                {
                    return Array.Empty<AzureDataCollectionEndpointItem>();
                }

                return dataCollectionEndpoints;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetDataCollectionEndpoints), ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(GetDataCollectionEndpoints));
            }
        }

        /// <summary>
        /// Lists the rule associations in the resource group and maps each to a model. Missing
        /// properties leave the rule id and provisioning state null rather than failing.
        /// </summary>
        public DataCollectionRuleAssociationModel[] GetDataCollectionRuleAssociations(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            Log.WriteStart("GetDataCollectionRuleAssociationsRead");

            try
            {
                GetClientParameters(o365Settings, out _, out var subscriptionId);
                var azureMonitorClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                var dataCollectionRuleAssociations = azureMonitorClient.GetDataCollectionRuleAssociations(resourceGroupName);

                if (dataCollectionRuleAssociations == null)
                {
                    return [];
                }

                // Associations whose Properties is null still produce a model, with only Id and
                // Name filled in.
                var result = dataCollectionRuleAssociations.Select(a => new DataCollectionRuleAssociationModel
                {
                    Id = a.Id,
                    Name = a.Name,
                    DataCollectionRuleId = a.Properties?.DataCollectionRuleId,
                    ProvisioningState = a.Properties?.ProvisioningState
                }).ToArray();

                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError("GetDataCollectionRuleAssociationsRead", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("GetDataCollectionRuleAssociationsRead");
            }
        }

        /// <summary>
        /// Unlike the two methods above, the subscription id comes from the caller. It is used both
        /// to build the client and as part of the query, and the client's array is returned
        /// unchanged.
        /// </summary>
        public DataCollectionRuleModel[] GetDataCollectionRules(OrganizationO365Settings o365Settings, string resourceGroup, string subscriptionId)
        {
            Log.WriteStart(GetDataCollectionRulesName);

            try
            {
                var azureMonitorClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                var result = azureMonitorClient.GetDataCollectionRules(resourceGroup, subscriptionId);
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError(GetDataCollectionRulesName, ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(GetDataCollectionRulesName);
            }
        }

        /// <summary>
        /// Sends the update request through a client for the given subscription and returns the
        /// client's string reply.
        /// </summary>
        public string UpdateDataCollectionRule(OrganizationO365Settings o365Settings, UpdateDataCollectionRuleRequest request, string subscriptionId)
        {
            Log.WriteStart(UpdateDataCollectionRuleName);

            try
            {
                var azureMonitorClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                var result = azureMonitorClient.UpdateDataCollectionRule(request);
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError(UpdateDataCollectionRuleName, ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(UpdateDataCollectionRuleName);
            }
        }

        /// <summary>
        /// Associates the named rule in the request's location and resource group, and returns the
        /// client's response.
        /// </summary>
        public AssociateDataCollectionRuleResponse AssociateDataCollectionRule(OrganizationO365Settings o365Settings, AssociateDataCollectionRuleRequest request, string subscriptionId)
        {
            Log.WriteStart(AssociateDataCollectionRuleName);

            try
            {
                var azureMonitorClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                // The role assignment is always made before the association request, and if it
                // throws, no association is attempted.
                AssignMonitoredObjectsContributorRole(o365Settings, subscriptionId);

                var result = azureMonitorClient.AssociateDataCollectionRule(request.AzureLocation, request.RespurceGroupName, request.RuleName);
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError(AssociateDataCollectionRuleName, ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(AssociateDataCollectionRuleName);
            }
        }

        /// <summary>
        /// Removes every rule association attached to the object, making the same role assignment
        /// first as AssociateDataCollectionRule.
        /// </summary>
        public void RemoveDataCollectionRuleAssociation(OrganizationO365Settings o365Settings, string objectId, string subscriptionId)
        {
            Log.WriteStart(RemoveDataCollectionRuleAssociationName);

            try
            {
                var azureMonitorClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                AssignMonitoredObjectsContributorRole(o365Settings, subscriptionId);

                // All associations are read first and then deleted one at a time.
                var associations = azureMonitorClient.GetObjectDataCollectionRuleAssociations(objectId);

                // If a delete throws, the deletions already made stay in place, and the exception
                // is logged and rethrown.
                foreach (var association in associations)
                {
                    azureMonitorClient.DeleteAssociation(association.Id, association.Name);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(RemoveDataCollectionRuleAssociationName, ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(RemoveDataCollectionRuleAssociationName);
            }
        }

        #endregion
    }
}
