/*
 * Looks up user accounts in a Microsoft 365 tenant through a Graph API client built from the
 * organization settings, and starts Verified ID issuance and presentation requests through a REST
 * client created for each call. The availability check polls the user lookup with fixed pauses
 * until the account appears or the attempts run out. The object-id lookup unwraps aggregate
 * failures so callers receive the inner exception. Two small private types carry a billing target
 * and a folder-and-index position.
 */
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable SimplifyConditionalTernaryExpression
// ReSharper disable MergeIntoPattern
// ReSharper disable EmptyGeneralCatchClause
// ReSharper disable UsePatternMatching
// ReSharper disable ConvertTypeCheckPatternToNullCheck
// ReSharper disable InconsistentNaming
// ReSharper disable StaticFieldInGenericType
// ReSharper disable FieldCanBeMadeReadOnly.Local
// ReSharper disable UseIndexFromEndExpression
// ReSharper disable PossibleMultipleEnumeration
// ReSharper disable CollectionNeverUpdated.Local
// ReSharper disable ConditionIsAlwaysTrueOrFalse

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : IMicrosoftOnlineServices
{
    public bool CheckO365UserAvailability(OrganizationO365Settings o365Settings, string userPrincipalName)
    {
        Log.WriteStart("CheckUserAvailabilityByUserPrincipalName");
        try
        {
            IGraphApiClient client = GetGraphApiClient(o365Settings);
            int tries = 0;
            // The loop makes up to 11 lookups and sleeps 6 seconds after each miss, including the
            // last one. A user who never appears therefore blocks the calling thread for about 66
            // seconds before false is returned.
            do
            {
                if (client.GetUser(userPrincipalName) != null)
                {
                    return true;
                }

                Thread.Sleep(6000);
            } while (++tries < 11);

            return false;
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            throw Throw(ex);
        }
        finally
        {
            // This runs on a true result, a false result and an exception alike, so each start
            // entry gets a matching end entry.
            Log.WriteEnd("CheckUserAvailabilityByUserPrincipalName");
        }

    }

    public string? GetO365UserAzureObjectId(OrganizationO365Settings settings, string userPrincipalName)
    {
        try
        {
            // The null-conditional access turns a missing user into a null result instead of an
            // exception.
            return GetGraphApiClient(settings).GetUserByObjectId(null, userPrincipalName, null)?.ObjectId;
        }
        catch (AggregateException ex)
        {
            Log.WriteError("GetO365User", ex);
            // This rethrows the inner exception with its original stack trace. The throw below
            // never runs; it only lets the catch block end in a throw statement.
            ExceptionDispatchInfo.Capture((Exception?)ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception ex)
        {
            Log.WriteError("GetO365User", ex);
            throw;
        }
    }
    public async Task<VerifiedIdIssuanceResult> CreateVerifiedIdIssuanceRequest(VerifiedIdIssuerConfig cfg, VerifiedIdClaims claims, string state, string callbackApiKey, string pinCode)
    {
        // Tenant credentials come from cfg on every call, while the HTTP client factory is shared
        // across calls.
        var client = new GraphRestApiClientVerifiedId(cfg.TenantId, cfg.ClientId, cfg.ClientSecret, HttpClientFactory);
        return await client.CreateIssuanceRequestAsync(cfg, claims, state, callbackApiKey, pinCode);
    }

    public async Task<VerifiedIdPresentationResult> CreateVerifiedIdPresentationRequest(VerifiedIdIssuerConfig cfg, string state, string callbackApiKey, int matchConfidenceThreshold = 70)
    {
        var client = new GraphRestApiClientVerifiedId(cfg.TenantId, cfg.ClientId, cfg.ClientSecret, HttpClientFactory);
        return await client.CreatePresentationRequestAsync(cfg, state, callbackApiKey, matchConfidenceThreshold);
    }

    /// <summary>
    /// All three values are fixed at construction and cannot change afterwards.
    /// </summary>
    private sealed class AzureBillingTarget
    {
        public AzureBillingTarget(string subscriptionId, string resourceGroup, string region)
        {
            SubscriptionId = subscriptionId;
            ResourceGroup = resourceGroup;
            Region = region;
        }

        public string SubscriptionId { get; }

        public string ResourceGroup { get; }

        public string Region { get; }
    }

    private class PstSearchCheckpoint
    {
        public string FolderEntryId { get; set; }

        public int MessageIndex { get; set; }
    }
}
