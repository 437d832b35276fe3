/*
 * Manages Microsoft 365 (Entra ID) users for an organization and reads several tenant policy
 * models through Graph and AD-extension REST clients. Creating a user first looks for an existing
 * account, then tries to restore one from the recycle bin, and only then creates a new one. When
 * the settings ask for it, the immutable id is synced from the on-premises AD user afterwards. In
 * the operations that report it, a result Value of 101 means the user already existed and nothing
 * was created or restored. The tenant model readers return null when no tenant id is set and map
 * the REST responses into view models.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using TalleRex.Base.Common;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.ResultObjects;
using Newtonsoft.Json;
using User = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations.User;
namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
{
    /// <summary>
    /// Reads one user through the tenant application's Graph REST client. If the full read fails
    /// because the tenant has no SharePoint licence, it reads the user again without the SharePoint
    /// data. TenantId.Value throws when the settings carry no tenant id, and the "D" format gives
    /// the hyphenated 36-character form.
    /// </summary>
    public User GetAADUser(OrganizationO365Settings o365Settings, string userIdentifier)
    {
        // Only null is rejected here, so an empty identifier still reaches the Graph call.
        ArgumentNullException.ThrowIfNull(userIdentifier);
        var restApi = new GraphRestApiClientUsers(
            o365Settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture), TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory);
        try
        {
            var resultUser = restApi.GetUser(userIdentifier);
            return resultUser;
        }
        catch (Exception e)
        {
            // Only the top-level exception message is checked, case-insensitively; a matching text
            // inside an inner exception does not trigger the fallback.
            if (e.Message.Contains(TenantDoesNotHaveASpoLicense, StringComparison.InvariantCultureIgnoreCase))
            {
                var resultUser = restApi.GetUserWithoutSharepointData(userIdentifier);
                return resultUser;
            }

            // A bare throw keeps the original stack trace for callers.
            throw;
        }
    }

    /// <summary>
    /// Writes a single DateTime-valued property on a user through a Graph REST client built the
    /// same way as in GetAADUser. Failures reach the caller unchanged.
    /// </summary>
    public void SetAADUserDateProperty(OrganizationO365Settings o365Settings, string userIdentifier,
        string propertyName, DateTime value)
    {
        ArgumentNullException.ThrowIfNull(userIdentifier);
        var restApi = new GraphRestApiClientUsers(
            o365Settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture), TalleRexTenantApplicationClientId,
            TalleRexTenantApplicationClientSecret, HttpClientFactory);
        try
        {
            restApi.SetUserDateProperty(userIdentifier, propertyName, value);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Deletes a user only if a lookup by object id and UPN finds it, so removing an absent user
    /// ends as a plain success. An empty UPN adds an error to the result instead of throwing.
    /// </summary>
    public IntResult RemoveO365User(OrganizationO365Settings settings,
        string userPrincipalName,
        string azureObjectId)
    {
        Log.WriteStart(nameof(RemoveO365User));

        var executionResult = new IntResult { IsSuccess = true };

        if (string.IsNullOrEmpty(userPrincipalName))
        {
            executionResult.AddError(new NullReferenceException(nameof(userPrincipalName)).Message, null);
            return executionResult;
        }

        try
        {
            var graphClient = GetGraphApiClient(settings);

            // The lookup result only decides whether the delete runs; the delete itself is given
            // the same object id and UPN again.
            var o365User = graphClient.GetUserByObjectId(azureObjectId, userPrincipalName);
            if (o365User != null)
            {
                graphClient.DeleteUser(azureObjectId, userPrincipalName);
            }

            return executionResult;
        }
        catch (Exception exception)
        {
            Log.WriteError(nameof(RemoveO365User), exception);
            // The error is recorded on the result, but the method then throws, so callers never
            // receive this result object.
            executionResult.AddError(string.Empty, exception);
            throw Throw(exception);
        }
        finally
        {
            Log.WriteEnd(nameof(RemoveO365User));
        }
    }

    /// <summary>
    /// Public entry point that runs the private overload and returns the result together with the
    /// object id of the found, restored or created user. AzureObjectId stays null when no user
    /// object was obtained, for example on an empty UPN or a missing AD user. The parameter order
    /// differs from the private overload, so any change here must keep the arguments aligned.
    /// </summary>
    public CreateO365UserResult CreateO365User(OrganizationO365Settings settings,
        string userPrincipalName,
        string azureObjectId,
        string orgDistinguishedName,
        string managerPrincipalName,
        string managerAzureObjectId,
        bool passwordNeverExpired,
        OrganizationUser organizationUser)
    {
        var result = CreateO365User(settings, userPrincipalName, azureObjectId, organizationUser, managerPrincipalName,
            managerAzureObjectId, orgDistinguishedName, out var createResult,
            passwordNeverExpired);
        return new CreateO365UserResult
        {
            Result = result,
            AzureObjectId = createResult?.ObjectId
        };
    }

    /// <summary>
    /// Ensures a cloud user exists for an AD user. An existing user gives Value 101. Otherwise it
    /// tries a recycle-bin restore, which leaves Value unset, and finally a new creation. The log
    /// brackets use the name "SetUserO365Sync" rather than the method name.
    /// </summary>
    private IntResult CreateO365User(OrganizationO365Settings settings,
        string userPrincipalName,
        string azureObjectId,
        OrganizationUser organizationUser,
        string managerPrincipalName,
        string managerAzureObjectId,
        string orgDistinguishedName,
        out O365User resultUser,
        bool passwordNeverExpired = false)
    {
        Log.WriteStart("SetUserO365Sync");

        Log.WriteInfo("userPrincipalName: {0}", userPrincipalName);

        var executionResult = new IntResult {IsSuccess = true};

        // The out parameter is cleared first so that every early return leaves it null.
        resultUser = null;

        if (string.IsNullOrEmpty(userPrincipalName))
        {
            executionResult.AddError(new NullReferenceException(nameof(userPrincipalName)).Message, null);
            return executionResult;
        }

        try
        {
            var graphClient = GetGraphApiClient(settings);

            // Without the AD user there is no Guid to derive the immutable id from and no data to
            // create the account with, so the method reports an error instead of throwing.
            if (organizationUser == null)
            {
                var message = $"User with UPN = '{userPrincipalName}', RootDomain = '{RootDomain}', orgDistinguishedName='{orgDistinguishedName}' not found in AD. Maybe he was just created";
                Log.WriteError(message, null);
                executionResult.AddError(message, null);
                return executionResult;
            }
            
            // The AD Guid's 16 bytes (in .NET's mixed-endian layout) are Base64-encoded into a
            // 24-character string ending in "==". If the AD user has no Guid, a freshly generated
            // one is used instead.
            var immutableId = System.Convert.ToBase64String(organizationUser.Guid.GetValueOrDefault(Guid.NewGuid()).ToByteArray());
            resultUser = graphClient.GetUserByObjectId(azureObjectId, userPrincipalName, immutableId);
            if (resultUser != null)
            {
                if (settings.SyncImmutableId)
                {
                    SetImmutableId(graphClient, userPrincipalName, azureObjectId);
                }

                executionResult.Value = 101;
                return executionResult;
            }

            // At most two passes run. Pass 0 restores without an immutable id. If creation then
            // fails with "immutableId already exists", tryCount becomes 1 and pass 1 retries the
            // restore using the immutable id. A second such failure makes tryCount 2, and the
            // error is rethrown. Any other error is rethrown on the first pass.
            var tryCount = 0;
            while (true)
            {
                try
                {
                    var restoreImmutableId = tryCount == 0 ? null : immutableId;
                    // Indirect partners get neither an immutable id nor a REST client, so
                    // TryRestoreO365User cannot fall back to a lookup by UPN for them. That method
                    // catches its own errors, so a failed restore shows up here only as IsSuccess
                    // being false.
                    if (((IsIndirectPartner) ? TryRestoreO365User(graphClient, azureObjectId, userPrincipalName, out resultUser) :
                        TryRestoreO365User(graphClient, azureObjectId, userPrincipalName, out resultUser, restoreImmutableId,
                        GetGraphRestApiClientUsers(settings))).IsSuccess)
                    {
                        if (settings.SyncImmutableId)
                        {
                            SetImmutableId(graphClient, userPrincipalName, azureObjectId);
                        }

                        return executionResult;
                    }

                    // Creation is reached only when no restore succeeded. Its exceptions are what
                    // the catch below inspects for the immutable id conflict.
                    resultUser = graphClient.CreateUser(organizationUser, settings.SyncImmutableId,
                        managerPrincipalName, managerAzureObjectId, passwordNeverExpired);
                    break;
                }
                catch (Exception e)
                {
                    ++tryCount;

                    var errorPart = "immutableId already exists";

                    // The conflict text is searched in the exception and its first two inner
                    // levels, because the client may wrap the service error more than once.
                    if (e.Message.Contains(errorPart) == false
                        && e.InnerException?.Message.Contains(errorPart) != true
                        && e.InnerException?.InnerException?.Message.Contains(errorPart) != true)
                    {
                        throw;
                    }

                    if (tryCount > 1)
                    {
                        throw;
                    }
                }
            }

            Log.WriteInfo("Created user "+resultUser?.ObjectId+" "+resultUser?.UserPrincipalName);
        }
        catch (AggregateException ex)
        {
            // The inner messages are joined with ';' and the trailing separator is trimmed. For
            // example, inner messages "A" and "B" give "A;B", and the thrown message becomes
            // "outer; A;B". Exceptions other than AggregateException are not caught here and
            // propagate unchanged.
            var innerErrorMessages = ex.InnerExceptions.Aggregate("", (s, exception) => s + exception.Message + ";").TrimEnd(';');

            Log.WriteError(ex);
            throw new ApplicationException(ex.Message + "; " + innerErrorMessages);
        }
        finally
        {
            Log.WriteEnd("SetUserO365Sync");
        }

        return executionResult;
    }

    /// <summary>
    /// Writes the AD user's Guid as the cloud user's immutable id. Every exception is caught and
    /// only logged, so callers continue even when the sync fails. The immutableId parameter only
    /// narrows the object id lookup; the callers in this class never pass it.
    /// </summary>
    private void SetImmutableId(IGraphApiClient client, string userPrincipalName, string objectId = null, string immutableId = null)
    {
        try
        {
            var userAzurePrincipalName = userPrincipalName;
            //If the user is updated in AD with a new login and objectId, the previously obtained ImutableId will not be valid. Therefore objectId is used first
            if (!string.IsNullOrEmpty(objectId))
            {
                // The lookup by object id supplies the current cloud UPN, which may differ from
                // the one passed in after a rename. If the user is not found, the passed UPN is
                // kept.
                var o365User = client.GetUserByObjectId(objectId, userAzurePrincipalName, immutableId);
                if (o365User != null)
                {
                    userAzurePrincipalName = o365User.UserPrincipalName;
                }
            }

            // AD is queried with the original UPN, not the resolved cloud UPN. When no AD user
            // exists, nothing is written.
            var userPrincipal = AdController.Execute(adManager => adManager.GetUser(userPrincipalName, null));
            if (userPrincipal == null)
            {
                return;
            }

            var userGuid = userPrincipal.Guid.GetValueOrDefault(Guid.NewGuid());

            // The write is attempted up to five times through the retry helper with a 3000 delay
            // argument, targeting the cloud UPN resolved above.
            Utils.RepeatingRunAttempts(5, 3000, () => client.SetImmutableId(userAzurePrincipalName, userGuid));
        }
        catch (Exception e)
        {
            Log.WriteError(e);
        }
    }

    /// <summary>
    /// Builds the tenant application's Graph REST users client. Unlike the callers that use
    /// TenantId.Value, a missing tenant id here produces a random tenant id string instead of an
    /// exception.
    /// </summary>
    private GraphRestApiClientUsers GetGraphRestApiClientUsers(OrganizationO365Settings settings)
    {
        return new GraphRestApiClientUsers(settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D"),
                                                   TalleRexTenantApplicationClientId,
                                                   TalleRexTenantApplicationClientSecret,
                                                   HttpClientFactory);
    }

    /// <summary>
    /// Checks the deleted-users container by object id first, when one is known, and then by UPN
    /// without an immutable id filter. Lookup errors propagate to the caller; only the log bracket
    /// is guaranteed.
    /// </summary>
    public bool IsUserStillInRecycleBin(OrganizationO365Settings settings, string userPrincipalName,
        string azureObjectId)
    {
        Log.WriteStart(nameof(IsUserStillInRecycleBin));
        try
        {
            var graphApiClient = GetGraphRestApiClientUsers(settings);
            //try check by ObjectId
            if (!string.IsNullOrEmpty(azureObjectId) &&
                graphApiClient.DeletedUserExistsById(azureObjectId))
            {
                return true;
            }

            //try check by UPN
            return graphApiClient.GetDeletedUserId(userPrincipalName, null) != null;
        }
        finally
        {
            Log.WriteEnd(nameof(IsUserStillInRecycleBin));
        }
    }

    /// <summary>
    /// Restores a known object id from the recycle bin. If the id is already readable as an active
    /// user, it skips the restore and sets Value 101. Immutable id sync runs in both branches. The
    /// returned AzureObjectId is always the id passed in, and every error is logged and rethrown.
    /// </summary>
    public CreateO365UserResult RestoreO365UserFromRecycleBin(OrganizationO365Settings settings,
        string userPrincipalName, string azureObjectId)
    {
        Log.WriteStart(nameof(RestoreO365UserFromRecycleBin));

        Log.WriteInfo("userPrincipalName: {0}, azureObjectId: {1}", userPrincipalName, azureObjectId);


        try
        {
            if (string.IsNullOrEmpty(azureObjectId))
            {
                throw new ArgumentException($"The Entra object id of '{userPrincipalName}' is unknown, so it cannot be restored.");
            }

            var graphApiClient = GetGraphApiClient(settings);

            var createResult = new CreateO365UserResult
            {
                Result = new IntResult {IsSuccess = true},
                AzureObjectId = azureObjectId
            };

            // If the user is still readable by this id, it was never deleted or has already been
            // restored.
            if (graphApiClient.GetUserByObjectId(azureObjectId) == null)
            {
                O365User restoredUser;
                try
                {
                    restoredUser = graphApiClient.RestoreDeletedUser(azureObjectId);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(
                        $"Microsoft 365 refused to restore the deleted user '{userPrincipalName}' " +
                        $"({azureObjectId}) from the recycle bin: {ex.GetBaseException().Message}",
                        ex);
                }

                // A null result or a different object id counts as a failed restore. The
                // comparison ignores case so that GUID strings in different letter case still
                // match.
                if (restoredUser == null ||
                    !string.Equals(restoredUser.ObjectId, azureObjectId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(
                        $"Microsoft 365 did not restore the deleted user '{userPrincipalName}' " +
                        $"({azureObjectId}) from the recycle bin (restored object: '{restoredUser?.ObjectId}').");
                }

                // Waiting here keeps the later immutable id sync and the caller's follow-up writes
                // from hitting a user that is not visible yet.
                WaitUntilRestoredUserIsReadable(graphApiClient, azureObjectId);
            }
            else
            {
                createResult.Result.Value = 101;
            }

            if (settings.SyncImmutableId)
            {
                SetImmutableId(graphApiClient, userPrincipalName, azureObjectId);
            }

            return createResult;
        }
        catch (Exception exception)
        {
            Log.WriteError(nameof(RestoreO365UserFromRecycleBin), exception);
            throw;
        }
        finally
        {
            Log.WriteEnd(nameof(RestoreO365UserFromRecycleBin));
        }
    }

    /// <summary>
    /// Waits until the restored user is readable by its object id. The recycle-bin restore call can
    /// return before such a user is visible, so a follow-up sign-in or group / attribute write fails
    /// with an AzureAd "resource does not exist" error (405F7997) until the restore has fully
    /// propagated. The readability check is best-effort: a user that is not found yet is not fatal —
    /// the restore already succeeded — so after the attempts are exhausted the method simply returns.
    /// </summary>
    private static void WaitUntilRestoredUserIsReadable(IGraphApiClient graphApiClient, string azureObjectId)
    {
        // Up to five reads. The first successful read breaks out before any sleep, while a miss
        // sleeps even after the fifth attempt, so the worst case is five delays. Exceptions other
        // than AzureAd resource-not-found escape the loop and reach the caller.
        for (var attempt = 1; attempt <= 5; ++attempt)
        {
            try
            {
                if (graphApiClient.GetUserByObjectId(azureObjectId) != null)
                {
                    break;
                }
            }
            catch (Exception exception) when (IsAzureAdResourceNotFound(exception))
            {
                // The restored user is not readable yet — it has not propagated. Wait and retry.
            }

            Log.WriteInfo($"Restored user '{azureObjectId}' is not readable yet " +
                          $"({attempt}/5), waiting {AzureAdPropagationRetryDelayMs}ms");
            Thread.Sleep(AzureAdPropagationRetryDelayMs);
        }
    }

    public O365AddressHolder[] FindO365AddressHolders(OrganizationO365Settings settings, string[] addresses)
    {
        Log.WriteStart(nameof(FindO365AddressHolders));

        try
        {
            var graphApiClient = GetGraphRestApiClientUsers(settings);

            return (addresses ?? Array.Empty<string>())
                .Where(a => !string.IsNullOrWhiteSpace(a))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .SelectMany(graphApiClient.FindAddressHolders)
                .ToArray();
        }
        finally
        {
            Log.WriteEnd(nameof(FindO365AddressHolders));
        }
    }

    /// <summary>
    /// Restores by object id first. If that yields nothing and a REST client is supplied, it finds
    /// the deleted user's id by UPN and optional immutable id and restores that instead. Exceptions
    /// are logged and recorded on the result instead of thrown, so the outcome reaches the caller
    /// only through the returned object, and resultUser may stay null.
    /// </summary>
    private ResultObject TryRestoreO365User(
        IGraphApiClient graphApiClient,
        string azureObjectId,
        string userPrincipalName,
        out O365User resultUser,
        string immutableId = null,
        GraphRestApiClientUsers graphRestApiClient = null)
    {
        Log.WriteStart(nameof(TryRestoreO365User));

        resultUser = null;
        var executionResult = new ResultObject { IsSuccess = true };

        try
        {
            resultUser = graphApiClient.RestoreDeletedUser(azureObjectId);

            if (resultUser == null)
            {
                var userId = graphRestApiClient?.GetDeletedUserId(userPrincipalName, immutableId);
                if (userId != null)
                {
                    resultUser = graphApiClient.RestoreDeletedUser(userId);
                }

                if (resultUser == null)
                {
                    // Reaching here with no restored user means neither the object id nor the UPN
                    // lookup matched a deleted user.
                    executionResult.IsSuccess = false;
                }
            }
        }
        catch (Exception exception)
        {
            Log.WriteError(nameof(TryRestoreO365User), exception);
            executionResult.AddError(string.Empty, exception);
        }
        finally
        {
            Log.WriteEnd(nameof(TryRestoreO365User));
        }

        return executionResult;
    }

    /// <summary>
    /// Returns the existing user's object id with Value 101 when the UPN already exists; otherwise
    /// it creates a minimal user and returns the new object id. Every failure is wrapped in a plain
    /// Exception whose message carries the UPN.
    /// </summary>
    public CreateUserInAADResult CreateUserInAAD(OrganizationO365Settings settings, string userPrincipalName,
        string country, bool passwordNeverExpired)
    {
        var createResult = new CreateUserInAADResult
        {
            Result = new IntResult {IsSuccess = true},
            AzureObjectId = String.Empty
        };
        

        try
        {
            var graphApiClient = GetGraphApiClient(settings);

            var user = graphApiClient.GetUser(userPrincipalName);
            if (user != null)
            {
                createResult.AzureObjectId = user.ObjectId;
                createResult.Result.Value = 101;
                return createResult;
            }

            user = graphApiClient.CreateUserInAAD(userPrincipalName, country, passwordNeverExpired);

            Log.WriteInfo("Created user "+user?.ObjectId+" "+user?.UserPrincipalName);
            createResult.AzureObjectId = user?.ObjectId;
        }
        catch (Exception ex)
        {
            var exceptionText = $"Create new AAD User error. upn='{userPrincipalName}'; objectId='{createResult.AzureObjectId}'";
            Log.WriteError(exceptionText, ex);
            throw new Exception(exceptionText, ex);
        }

        return createResult;
    }

    /// <summary>
    /// Reads the enterprise state roaming setting with the non-tenant application credentials and
    /// refresh token, then turns the stored user ids into display names and UPNs through Graph.
    /// Users that Graph does not find are left out without an error.
    /// </summary>
    public EnterpriseStateRoaming GetEnterpriseStateRoamingModel(OrganizationO365Settings settings)
    {
        if (settings.TenantId.HasValue == false)
        {
            return null;
        }

        var model = new EnterpriseStateRoaming();

        try
        {
            var roamingModel = new AdExtAzureRestApiClientEnterpriseStateRoaming
                (
                    settings.TenantId?.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken, HttpClientFactory
                ).GetEnterpriseStateRoaming();

            // A direct numeric cast, so a value the enum does not define passes through unchecked.
            model.SyncSetting =
                (EnterpriseStateRoamingSyncSettingEnum)roamingModel.SyncSetting;
            model.IsAdminConfigurable = roamingModel.IsAdminConfigurable;
            model.IsRoamingSettingChanged = roamingModel.IsRoamingSettingChanged;
            try
            {
                var graphClient = GetGraphApiClient(settings);

                foreach (var selectedUser in roamingModel.SyncSelectedUsers)
                {
                    var selectedO365User = graphClient.GetUserByObjectId(selectedUser.Id.ToString());

                    if (selectedO365User != null)
                    {
                        model.SyncSelectedUsers.Add(new UserAdInfoModel
                        {
                            DisplayName = selectedO365User.DisplayName,
                            UserPrincipalName = selectedO365User.UserPrincipalName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("GetEnterpriseStateRoamingModel. Get Users Emails.", ex);
                // If any lookup fails, all selected users fall back to the names stored with the
                // setting and an empty UPN; entries already added before the failure are replaced.
                model.SyncSelectedUsers.Clear();
                foreach (var selectedUser in roamingModel.SyncSelectedUsers)
                {
                    model.SyncSelectedUsers.Add(new UserAdInfoModel
                    {
                        DisplayName = selectedUser.DisplayName,
                        UserPrincipalName = String.Empty
                    });
                }
            }

            return model;
        }
        catch (Exception ex)
        {
            Log.WriteError("GetEnterpriseStateRoamingModel", ex);
            throw;
        }
    }



    /// <summary>
    /// Maps the Intune managed Google Play binding into a view model. It returns null when there is
    /// no tenant id or no binding information. A bind status that cannot be parsed becomes
    /// NotBound, and the registration date is parsed with seven fractional-second digits and
    /// converted to local time.
    /// </summary>
    public IntuneAndroidManagedStoreSettings GetIntuneAndroidManagedStoreSettings(OrganizationO365Settings settings)
    {
        if (settings.TenantId.HasValue == false)
        {
            return null;
        }

        var model = new IntuneAndroidManagedStoreSettings();

        try
        {
            var bindInfo = new GraphRestApiClientAndroidManagedStoreSettings
                (
                    settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory
                ).GetAndroidManagedStoreSettings();

            if (bindInfo == null)
            {
                return null;
            }

            model.Status =
                GraphRestApiParsingHelper.ParseEnum(bindInfo.BindStatus,
                    IntuneAndroidManagedStoreSettingsStatusEnum.NotBound);
            model.GoogleAccount = bindInfo.OwnerUserPrincipalName;
            model.Organization = bindInfo.OwnerOrganizationName;
            model.RegistrationDate = GraphRestApiParsingHelper.ParseDateTimeToLocal(bindInfo.LastModifiedDateTime,
                "yyyy-MM-ddTHH:mm:ss.fffffffZ");
        }
        catch (Exception ex)
        {
            Log.WriteError("GetAndroidManagedStoreSettings", ex);
            throw;
        }

        return model;
    }
    /// <summary>
    /// Reads the Apple push certificate. It returns null when there is no tenant id or no response,
    /// and NotExist when the response has no certificate id.
    /// </summary>
    public IntuneApplePushNotificationCertificate GetIntuneApplePushNotificationCertificate(
        OrganizationO365Settings settings)
    {
        if (settings.TenantId.HasValue == false)
        {
            return null;
        }

        var model = new IntuneApplePushNotificationCertificate();

        try
        {
            var certificate = new GraphRestApiClientApplePushNotificationCertificate
                (
                    settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory
                ).GetApplePushNotificationCertificate();

            if (certificate == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(certificate.Id))
            {
                model.Status = IntuneApplePushNotificationCertificateStatusEnum.NotExist;
                return model;
            }
            
            // Both sides of the comparison are in local time. An expiry 10 days and 5 hours away
            // gives Days = 10 and Active. An expiry 3 hours past gives TotalDays = -0.125, so the
            // status is Expired, while Days truncates toward zero to 0. An unparseable expiry
            // leaves Active with 0 days.
            var currentDateTime = DateTime.Now;
            var daysUntilExpiration = 0;
            var expirationStatus = false;
            var expirationDate = GraphRestApiParsingHelper.ParseDateTimeToLocal(certificate.ExpirationDateTime,
                "yyyy-MM-ddTHH:mm:ssZ");
            if (expirationDate.HasValue)
            {
                daysUntilExpiration = (expirationDate.Value - currentDateTime).Days;
                expirationStatus = (expirationDate.Value - currentDateTime).TotalDays < 0;
            }

            model.Id = certificate.Id;
            model.Status = expirationStatus
                ? IntuneApplePushNotificationCertificateStatusEnum.Expired
                : IntuneApplePushNotificationCertificateStatusEnum.Active;
            model.DaysUntilExpiration = daysUntilExpiration;
            model.LastUpdated =
                GraphRestApiParsingHelper.ParseDateTimeToLocal(certificate.LastModifiedDateTime, "yyyy-MM-ddTHH:mm:ssZ");
            model.ExpirationDate = expirationDate;
            model.AppleId = certificate.AppleIdentifier;
            model.SubjectId = certificate.TopicIdentifier;
            model.SerialNumber = certificate.CertificateSerialNumber;
        }
        catch (Exception ex)
        {
            Log.WriteError(nameof(GetIntuneApplePushNotificationCertificate), ex);
            throw;
        }

        return model;
    }
    
    /// <summary>
    /// Reads the self-service password reset policy and resolves each enabled group id to its name
    /// and mail through Graph. It returns null without a tenant id.
    /// </summary>
    public PasswordResetPoliciesModel GetPasswordResetPoliciesModel(OrganizationO365Settings settings)
    {
        if (settings.TenantId.HasValue == false)
        {
            return null;
        }

        var model = new PasswordResetPoliciesModel();

        try
        {
            PasswordResetPoliciesJsonModel passwordResetPolicies;
            try
            {
                passwordResetPolicies = new AdExtAzureRestApiClientPasswordResetPolicies
                    (
                        settings.TenantId?.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret,
                        ApiAuthRefreshToken, HttpClientFactory
                    ).GetPasswordResetPolicies();
            }
            catch (AggregateException ex)
            {
                //For Personal Accounts - no subscription
                if (ex.InnerException is HttpRequestException exception)
                {
                    return new PasswordResetPoliciesModel
                    {
                        ErrorResponseContent = exception.Message,
                        ErrorStatusCode = exception.StatusCode ?? HttpStatusCode.InternalServerError,
                        HasErrors = true
                    };
                }
                throw;
            }

            // A direct numeric cast to the enum, with no range check.
            model.EnabledStatus =
                (PasswordResetPoliciesEnabledStatus)passwordResetPolicies.EnablementType;
            try
            {
                var graphClient = GetGraphApiClient(settings);

                foreach (var selectedGroup in passwordResetPolicies.PasswordResetEnabledGroupIds)
                {
                    var group = graphClient.GetGroupByObjectId(selectedGroup.ToString());

                    if (group != null)
                    {
                        model.EnabledGroups.Add(new UserAdInfoModel
                        {
                            Id = group.ObjectId,
                            DisplayName = group.DisplayName,
                            UserPrincipalName = group.Mail
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the roaming model, groups added before the failure are kept, and a single
                // entry with the stored group name is appended after them.
                Log.WriteError("GetPasswordResetPoliciesModel. Get Groups Emails.", ex);
                model.EnabledGroups.Add(new UserAdInfoModel
                {
                    DisplayName = passwordResetPolicies.PasswordResetEnabledGroupName,
                    UserPrincipalName = string.Empty
                });
            }

        }
        catch (Exception ex)
        {
            Log.WriteError("GetPasswordResetPoliciesModel", ex);
            throw;
        }

        return model;
    }
}
