/*
 * Reads Entra ID risk data through Graph for a given set of user IDs, and enrols an email address
 * as a custom recipient of Microsoft 365 backup notification emails. The two risk reads follow one
 * pattern. They drop blank IDs and return an empty array if none remain. Otherwise they repeat the
 * Graph call, sleeping between attempts, until RestApiCalls.CheckRetryAfterError says to stop,
 * then run GraphValidationHelper.ThrowIfInvalid on the last response before mapping it. The
 * enrolment method exchanges an authorization code for a delegated token, merges the email into
 * the current notification setting and writes the setting back, reporting failures through the
 * ErrorMessage and Log of the returned result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnline.ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        // -----------------------------------------------------------------------------------
        // Microsoft Entra ID Risky Access
        // ------

        public RiskySignIn[] GetRiskySignIns(string[] userIds, RiskySignInRiskState[] riskStates, int? startWithinLastXDays)
        {
            // Null and whitespace-only IDs are dropped, so { "a", " ", null } leaves just "a" to
            // send.
            var userIdsArray = userIds?.Where(a => !string.IsNullOrWhiteSpace(a)).ToList();

            // A null or fully blank input returns an empty array without creating a client or
            // calling Graph.
            if (userIdsArray == null || userIdsArray.Count == 0)
            {
                return new RiskySignIn[0];
            }

            var client = new GraphRestApiClientRiskyUsers(this.MicrosoftGraphClientAccessToken, this.HttpClientFactory);
            GraphRiskySignIns? riskySignIns;
            // Starts at zero and is passed by ref, so CheckRetryAfterError can carry the delay
            // from one attempt to the next.
            int delayBetweenAttemptsInMs = 0;
            bool retry;

            // The loop has no attempt limit of its own and ends only when CheckRetryAfterError
            // returns false, so the retry policy lives in that helper.
            do
            {
                riskySignIns = client.GetRiskySignIns(startWithinLastXDays, riskStates, userIdsArray.ToArray());
                retry = RestApiCalls.CheckRetryAfterError(riskySignIns, ref delayBetweenAttemptsInMs);

                if (retry)
                {
                    // Thread.Sleep blocks the calling thread for the wait, and the delay goes
                    // through CapRiskReadDelayMs first.
                    Thread.Sleep(CapRiskReadDelayMs(delayBetweenAttemptsInMs));
                }
            } while (retry);

            // Runs only after retries have stopped, so it checks the final response.
            GraphValidationHelper.ThrowIfInvalid(riskySignIns);

            // A response with no Value collection yields an empty array rather than null.
            return riskySignIns?.Value?.Select(q => GetRiskSignIn(q, false)).ToArray() ?? new RiskySignIn[0];
        }

        /// <summary>
        /// With the default null argument the method returns an empty array, so callers must pass
        /// IDs to get any data.
        /// </summary>
        public RiskyUser[] GetRiskyUsers(string[] userIds = null)
        {
            var userIdsArray = userIds?.Where(a => !string.IsNullOrWhiteSpace(a)).ToList();

            if (userIdsArray == null || userIdsArray.Count == 0)
            {
                return new RiskyUser[0];
            }

            var client = new GraphRestApiClientRiskyUsers(this.MicrosoftGraphClientAccessToken, this.HttpClientFactory);
            GraphRiskyUsers? riskyUserInfo;
            int delayBetweenAttemptsInMs = 0;
            bool retry;

            do
            {
                // Uses the same retry loop and shared delay variable as GetRiskySignIns.
                riskyUserInfo = client.GetRiskyUserInfo(userIdsArray.ToArray());
                retry = RestApiCalls.CheckRetryAfterError(riskyUserInfo, ref delayBetweenAttemptsInMs);

                if (retry)
                {
                    Thread.Sleep(CapRiskReadDelayMs(delayBetweenAttemptsInMs));
                }
            } while (retry);

            GraphValidationHelper.ThrowIfInvalid(riskyUserInfo);

            // Risk detail, level and state arrive as strings and are parsed into enums, with none
            // as the fallback value; the other fields are copied as they come.
            return riskyUserInfo?.Value?.Select(q => new RiskyUser()
            {
                AccountEnabled = q.AccountEnabled,
                DisplayName = q.DisplayName,
                UserPrincipalName = q.UserPrincipalName,
                IsDeleted = q.IsDeleted,
                IsProcessing = q.IsProcessing,
                RiskDetail = GraphRestApiParsingHelper.ParseEnum<RiskyUserRiskDetail>(q.RiskDetail, RiskyUserRiskDetail.none),
                RiskLastUpdatedDateTime = q.RiskLastUpdatedDateTime,
                RiskLevel = GraphRestApiParsingHelper.ParseEnum<RiskLevel>(q.RiskLevel, RiskLevel.none),
                RiskState = GraphRestApiParsingHelper.ParseEnum<RiskyUserRiskState>(q.RiskState, RiskyUserRiskState.none),
            }).ToArray() ?? new RiskyUser[0];
        }

        #region Data Temporary Transfer

        /// <summary>
        /// The code and redirectUri are sent to the token exchange as a pair, so under OAuth 2.0
        /// redirectUri must match the one the code was issued for.
        /// </summary>
        public async Task<M365BackupNotificationEnrolmentResult> EnrolM365BackupNotificationRecipientInternal(string email, OrganizationO365Settings o365Settings, string redirectUri, string authCode)
        {
            // The email is trimmed once here, and the trimmed value is used for validation,
            // duplicate matching and the update.
            var result = new M365BackupNotificationEnrolmentResult { Email = email?.Trim() };

            // Any non-blank string containing "@" passes, so "x@" is accepted; a failure returns
            // before any token or Graph call.
            if (string.IsNullOrWhiteSpace(result.Email) || !result.Email.Contains("@"))
            {
                result.ErrorMessage = "A recipient email address is required.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            // GetTenantId and all network calls sit inside the try, so their exceptions end up in
            // ErrorMessage instead of propagating.
            try
            {
                var tenantId = this.GetTenantId(o365Settings);
                result.Log.Info($"EnrolM365BackupNotificationRecipient started. TenantId={tenantId}, email={result.Email}.");

                // offline_access also requests a refresh token, but only the access token is read
                // from the response.
                var tokenResponse = await OAuth2Utils
                    .GetAccessTokenByAuthCodeV2(
                        tenantId,
                        redirectUri,
                        authCode,
                        this.TalleRexTenantApplicationClientId,
                        this.TalleRexTenantApplicationClientSecret,
                        "offline_access https://graph.microsoft.com/.default",
                        this.HttpClientFactory);

                var delegatedAccessToken = tokenResponse?["access_token"]?.ToString();

                // A missing token response or a missing access_token field ends the method with an
                // error result.
                if (string.IsNullOrEmpty(delegatedAccessToken))
                {
                    result.ErrorMessage = "Failed to obtain a delegated Graph token from the authorization code.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                var backupRestoreGraphClient = new BackupRestoreGraphClient(delegatedAccessToken, this.HttpClientFactory);

                var currentSetting = await backupRestoreGraphClient.GetEmailNotificationsSettingAsync();
                var currentRecipients = currentSetting?["recipients"] as JObject;
                // The role is taken from the current setting because the update body below does
                // not send it; it is replaced only if the update response carries one.
                result.RecipientsRole = currentRecipients?["role"]?.ToString();

                // Only the email of each existing custom recipient is kept, entries without an
                // email are dropped, and a missing array is treated as empty.
                var customRecipients = (currentRecipients?["customRecipients"] as JArray ?? new JArray())
                    .Select(r => r?["email"]?.ToString())
                    .Where(e => !string.IsNullOrEmpty(e))
                    .ToList();

                result.Log
                    .Info($"Current setting: isEnabled={currentSetting?["isEnabled"]}, additionalEvents={currentSetting?["additionalEvents"]}, " +
                          $"role={result.RecipientsRole}, customRecipients=[{string.Join(", ", customRecipients)}].");

                if (customRecipients.Any(e => string.Equals(e, result.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    result.AlreadyEnrolled = true;
                }
                else
                {
                    customRecipients.Add(result.Email);
                }

                // Each recipient is rebuilt as an object holding only an email property.
                var customRecipientsJson = new JArray();

                foreach (var recipient in customRecipients)
                {
                    customRecipientsJson.Add(new JObject { ["email"] = recipient });
                }

                // The body always enables notifications and sets additionalEvents, even when the
                // email was already enrolled, so a repeat enrolment also turns a disabled setting
                // back on.
                var updateBody = new JObject
                {
                    ["isEnabled"] = true,
                    ["additionalEvents"] = "restoreAndPolicyUpdates",
                    ["recipients"] = new JObject
                    {
                        ["customRecipients"] = customRecipientsJson
                    }
                };

                var updatedSetting = await backupRestoreGraphClient.UpdateEmailNotificationsSettingAsync(updateBody);
                var updatedRecipients = updatedSetting?["recipients"] as JObject;

                // Fields missing from the update response fall back to the values that were sent,
                // so the result reflects the request when Graph returns nothing for them.
                result.IsEnabled = updatedSetting?["isEnabled"]?.ToObject<bool?>() ?? true;
                result.AdditionalEvents = updatedSetting?["additionalEvents"]?.ToString() ?? "restoreAndPolicyUpdates";
                result.RecipientsRole = updatedRecipients?["role"]?.ToString() ?? result.RecipientsRole;
                // If the response has no customRecipients array, the list that was sent is
                // reported instead.
                result.Recipients = (updatedRecipients?["customRecipients"] as JArray ?? customRecipientsJson)
                    .Select(r => r?["email"]?.ToString())
                    .Where(e => !string.IsNullOrEmpty(e))
                    .ToList();

                result.Log.Info($"{(result.AlreadyEnrolled ? $"{result.Email} was already enrolled; " : $"{result.Email} enrolled; ")}" +
                                $"notifications enabled={result.IsEnabled}, additionalEvents={result.AdditionalEvents}, " +
                                $"recipients=[{string.Join(", ", result.Recipients)}].");
            }
            catch (Exception e)
            {
                // Only the exception message is kept; the stack trace is not recorded in the
                // result.
                result.ErrorMessage = e.Message;
                result.Log.Error($"EnrolM365BackupNotificationRecipient failed: {e.Message}");
            }

            return result;
        }

        #endregion
    }
}
