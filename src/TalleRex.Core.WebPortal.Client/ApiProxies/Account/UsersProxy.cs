/*
 * Implements IUsersController on the client by turning every call into an HTTP POST to a route
 * under Account/Users, handing the work to the Post and PostNullable helpers inherited from
 * ProxyBase. Each interface method appears twice: a short overload, and one that also forwards an
 * optional CancellationToken and timeout; both overloads post the same route with the same
 * payload. Arguments travel as the request body: a single argument is sent as is, several are
 * wrapped in an anonymous object, and calls with no arguments send an empty anonymous object. The
 * class declares no fields of its own, so every result comes straight from the reply the helper
 * returns.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// The class implements IUsersController and also passes it to ProxyBase as the type argument.
/// Every route here is the literal string Account/Users/ followed by the method's own name.
/// Renaming a method therefore leaves its route unchanged unless the string is edited too. A method
/// added to the interface needs a matching pair of overloads that follow the same route and payload
/// pattern.
/// </summary>
public class UsersProxy : ProxyBase<IUsersController>, IUsersController
{
    
    /// <summary>
    /// The constructor only forwards both dependencies to ProxyBase and does no work of its own.
    /// How the HTTP client is created, and how NavigationManager is used, is decided by the base
    /// class.
    /// </summary>
    public UsersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }
    
    #nullable disable annotations
    
    /// <inheritdoc />
    public async Task<UserEditModel> GetCurrentUserInfo()
    {
        // The body is an empty anonymous object rather than null, the form every parameterless
        // call in this class uses. Nothing in the request names a user, so the reply depends only
        // on what the other side of the call resolves.
        return await Post<UserEditModel>("Account/Users/GetCurrentUserInfo", new { });
    }
    
    /// <inheritdoc />
    public async Task<UserEditModel> GetCurrentUserInfo(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // The long overload passes cancellationToken and timeout through unchanged. Either may be
        // null, and how Post treats a null token or timeout is the base class's concern. The short
        // overload simply omits both.
        return await Post<UserEditModel>("Account/Users/GetCurrentUserInfo", new { }, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<UserUi> GetUserInfo(int? userId)
    {
        // userId is an int? and is posted bare, not wrapped. A null id is therefore sent as a null
        // body instead of being rejected on the client.
        return await Post<UserUi>("Account/Users/GetUserInfo", userId);
    }
    
    /// <inheritdoc />
    public async Task<UserUi> GetUserInfo(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserUi>("Account/Users/GetUserInfo", userId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<UserUi> GetUserInfoIfAvailable(int? userId)
    {
        // This call posts the same bare userId as GetUserInfo but goes through PostNullable
        // instead of Post. This file pairs PostNullable with results that may be absent, such as
        // images, identities and optional users.
        return await PostNullable<UserUi>("Account/Users/GetUserInfoIfAvailable", userId);
    }
    
    /// <inheritdoc />
    public async Task<UserUi> GetUserInfoIfAvailable(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<UserUi>("Account/Users/GetUserInfoIfAvailable", userId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<UserTableRow[]> GetCustomersAll(int? userId, bool includeChildCustomers = false)
    {
        // The anonymous type takes its member names from the variables, so the body carries
        // members named userId and includeChildCustomers. Renaming either parameter renames the
        // member Post receives. The default of false exists only on this short overload.
        return await Post<UserTableRow[]>("Account/Users/GetCustomersAll", new { userId, includeChildCustomers });
    }
    
    /// <inheritdoc />
    public async Task<UserTableRow[]> GetCustomersAll(int? userId, bool includeChildCustomers, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // The long overload has no default for includeChildCustomers, so its callers must pass it.
        // The anonymous object must keep the same shape as in the short overload, or the two
        // overloads would send different bodies to one route.
        return await Post<UserTableRow[]>("Account/Users/GetCustomersAll", new { userId, includeChildCustomers } , cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<int> AddCustomer(UserCreationModel user)
    {
        // The UserCreationModel itself is the whole body, not wrapped in another object. Its own
        // members are therefore the top-level fields, and the int in the reply is returned as is.
        return await Post<int>("Account/Users/AddCustomer", user);
    }
    
    /// <inheritdoc />
    public async Task<int> AddCustomer(UserCreationModel user, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Account/Users/AddCustomer", user, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<PasswordPolicy> GetPasswordPolicy(int? userId)
    {
        // A nullable userId is posted bare, as in GetUserInfo. The returned PasswordPolicy is only
        // handed back here, and this proxy does not apply it to any other call.
        return await Post<PasswordPolicy>("Account/Users/GetPasswordPolicy", userId);
    }
    
    /// <inheritdoc />
    public async Task<PasswordPolicy> GetPasswordPolicy(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PasswordPolicy>("Account/Users/GetPasswordPolicy", userId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<int[]> GetPackageIdsNoRecurse(int userId)
    {
        // userId is a non-nullable int in this call, so the body is always a number, unlike the
        // int? ids posted by GetUserInfo and GetPasswordPolicy.
        return await Post<int[]>("Account/Users/GetPackageIdsNoRecurse", userId);
    }
    
    /// <inheritdoc />
    public async Task<int[]> GetPackageIdsNoRecurse(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int[]>("Account/Users/GetPackageIdsNoRecurse", userId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<List<ResellerRow>> GetResellers()
    {
        // The reply is read as a List of ResellerRow rather than an array, unlike GetCustomersAll
        // and the other collection calls in this file.
        return await Post<List<ResellerRow>>("Account/Users/GetResellers", new { });
    }
    
    /// <inheritdoc />
    public async Task<List<ResellerRow>> GetResellers(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<ResellerRow>>("Account/Users/GetResellers", new { }, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task UpdateUserAccount(UserEditModel model, bool usePeerMethod, bool isLoggedUser)
    {
        // Three values travel together in one anonymous object. Post is called without a type
        // argument, so no reply body is read, and the method completes once Post does.
        await Post("Account/Users/UpdateUserAccount", new { model, usePeerMethod, isLoggedUser });
    }
    
    /// <inheritdoc />
    public async Task UpdateUserAccount(UserEditModel model, bool usePeerMethod, bool isLoggedUser, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/UpdateUserAccount", new { model, usePeerMethod, isLoggedUser }, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task ChangeUserPassword(int userId, string password)
    {
        // The password string goes into the body exactly as given, next to userId. No check
        // against the policy from GetPasswordPolicy happens in this proxy.
        await Post("Account/Users/ChangeUserPassword", new { userId, password });
    }
    
    /// <inheritdoc />
    public async Task ChangeUserPassword(int userId, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/ChangeUserPassword", new { userId, password } , cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<string> GetExternalLoginIdentity(ExternalLoginTypeUi externalLoginType, int userId)
    {
        // Two values are wrapped, so the enum and the id arrive as named members. PostNullable is
        // used because the identity string may be missing for a user with no such login.
        return await PostNullable<string>("Account/Users/GetExternalLoginIdentity", new { externalLoginType, userId });
    }

    /// <inheritdoc />
    public async Task<string> GetExternalLoginIdentity(ExternalLoginTypeUi externalLoginType, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string>("Account/Users/GetExternalLoginIdentity", new { externalLoginType, userId }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DissociateExternalLogin(ExternalLoginTypeUi externalLoginType, int userId)
    {
        // This payload is identical to the one sent by DissociateExternalLoginForced, so only the
        // route string tells the two operations apart. Copying one method to make the other needs
        // the route edited as well.
        await Post("Account/Users/DissociateExternalLogin", new { externalLoginType, userId });
    }

    /// <inheritdoc />
    public async Task DissociateExternalLogin(ExternalLoginTypeUi externalLoginType, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/DissociateExternalLogin", new { externalLoginType, userId }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DissociateExternalLoginForced(ExternalLoginTypeUi externalLoginType, int userId)
    {
        // This is the forced variant. It sends the same externalLoginType and userId members as
        // DissociateExternalLogin and differs only in its route.
        await Post("Account/Users/DissociateExternalLoginForced", new { externalLoginType, userId });
    }

    /// <inheritdoc />
    public async Task DissociateExternalLoginForced(ExternalLoginTypeUi externalLoginType, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/DissociateExternalLoginForced", new { externalLoginType, userId }, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task BindPeerToOrgUser(int accountId, int? peerId)
    {
        // peerId is an int?, so a null peer is sent as a null member inside the object rather than
        // being left out. No reply is read.
        await Post("Account/Users/BindPeerToOrgUser", new { accountId, peerId });
    }
    
    /// <inheritdoc />
    public async Task BindPeerToOrgUser(int accountId, int? peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/BindPeerToOrgUser", new { accountId, peerId } , cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<int?> GetLinkedPeerIdByOrgUserAccountId(int accountId)
    {
        // The result type is itself int?, read through PostNullable. A caller can therefore get
        // null when no linked peer id comes back.
        return await PostNullable<int?>("Account/Users/GetLinkedPeerIdByOrgUserAccountId", accountId);
    }
    
    /// <inheritdoc />
    public async Task<int?> GetLinkedPeerIdByOrgUserAccountId(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<int?>("Account/Users/GetLinkedPeerIdByOrgUserAccountId", accountId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<RoleAccessTypeUi> GetRoleAccessToTwoFactorAuth()
    {
        // Nothing is sent in the body. The reply is read directly as the RoleAccessTypeUi enum, so
        // its form must match what that enum can take.
        return await Post<RoleAccessTypeUi>("Account/Users/GetRoleAccessToTwoFactorAuth", new { });
    }

    /// <inheritdoc />
    public async Task<RoleAccessTypeUi> GetRoleAccessToTwoFactorAuth(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RoleAccessTypeUi>("Account/Users/GetRoleAccessToTwoFactorAuth", new { }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> ConfirmAuthOtp(int? code)
    {
        // code is an int? posted bare, so a missing code goes out as a null body. The bool reply
        // is returned unchanged.
        return await Post<bool>("Account/Users/ConfirmAuthOtp", code);
    }

    /// <inheritdoc />
    public async Task<bool> ConfirmAuthOtp(int? code, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/ConfirmAuthOtp", code, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<AuthOtpSetupUi> GetAuthOtpSetup(int userId)
    {
        // Only the user id is posted. The AuthOtpSetupUi in the reply is returned as received,
        // with no processing on the client.
        return await Post<AuthOtpSetupUi>("Account/Users/GetAuthOtpSetup", userId);
    }

    /// <inheritdoc />
    public async Task<AuthOtpSetupUi> GetAuthOtpSetup(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AuthOtpSetupUi>("Account/Users/GetAuthOtpSetup", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> SetAuthOtpSetup(int userId, string secret, int? code)
    {
        // userId, secret and code are sent together in one body. The bool reply is returned as is,
        // and this proxy keeps none of the three values.
        return await Post<bool>("Account/Users/SetAuthOtpSetup", new { userId, secret, code });
    }

    /// <inheritdoc />
    public async Task<bool> SetAuthOtpSetup(int userId, string secret, int? code, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/SetAuthOtpSetup", new { userId, secret, code }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task ResetAuthOtpSetup(int userId)
    {
        // ResetAuthOtpSetup posts the bare id and reads no reply, like the other commands in this
        // class.
        await Post("Account/Users/ResetAuthOtpSetup", userId);
    }

    /// <inheritdoc />
    public async Task ResetAuthOtpSetup(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/ResetAuthOtpSetup", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> IsTwoFactorProviderRequired(int userId)
    {
        return await Post<bool>("Account/Users/IsTwoFactorProviderRequired", userId);
    }

    /// <inheritdoc />
    public async Task<bool> IsTwoFactorProviderRequired(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/IsTwoFactorProviderRequired", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<string> GetUserImage(int userId)
    {
        // The image comes back as a string through PostNullable. This separates it from
        // GetUserRateType, which also returns a string but uses Post.
        return await PostNullable<string>("Account/Users/GetUserImage", userId);
    }

    /// <inheritdoc />
    public async Task<string> GetUserImage(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string>("Account/Users/GetUserImage", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<string> GetCurrentUserImage()
    {
        // This is the current-user counterpart of GetUserImage. It sends an empty object instead
        // of an id and also reads its string through PostNullable.
        return await PostNullable<string>("Account/Users/GetCurrentUserImage", new { });
    }

    /// <inheritdoc />
    public async Task<string> GetCurrentUserImage(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string>("Account/Users/GetCurrentUserImage", new { }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<UserUi> GetEffectiveUser()
    {
        // GetEffectiveUser sends no arguments and uses PostNullable. A UserUi may therefore be
        // absent here, where GetUserInfo, through Post, is read directly.
        return await PostNullable<UserUi>("Account/Users/GetEffectiveUser", new { });
    }

    /// <inheritdoc />
    public async Task<UserUi> GetEffectiveUser(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<UserUi>("Account/Users/GetEffectiveUser", new { }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DeleteUser(UserDeletionOptions userDeletionOptions)
    {
        // The deletion options object is the entire body. Nothing in this class orders this call
        // after GetUserDeletingSummary; any sequencing is up to the caller.
        await Post("Account/Users/DeleteUser", userDeletionOptions);
    }

    /// <inheritdoc />
    public async Task DeleteUser(UserDeletionOptions userDeletionOptions, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/DeleteUser", userDeletionOptions, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<UserDeletingSummaryUi> GetUserDeletingSummary(int userId)
    {
        // Only the id is posted. The summary object in the reply is returned unchanged.
        return await Post<UserDeletingSummaryUi>("Account/Users/GetUserDeletingSummary", userId);
    }

    /// <inheritdoc />
    public async Task<UserDeletingSummaryUi> GetUserDeletingSummary(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserDeletingSummaryUi>("Account/Users/GetUserDeletingSummary", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> IsPeerOrgUser(int peerId)
    {
        // The peer id is posted bare and the reply is read as a bool.
        return await Post<bool>("Account/Users/IsPeerOrgUser", peerId);
    }

    /// <inheritdoc />
    public async Task<bool> IsPeerOrgUser(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/IsPeerOrgUser", peerId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<int[]> GetPeerOrgUserIds(int userId)
    {
        // The id array in the reply is returned exactly as Post yields it.
        return await Post<int[]>("Account/Users/GetPeerOrgUserIds", userId);
    }

    /// <inheritdoc />
    public async Task<int[]> GetPeerOrgUserIds(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int[]>("Account/Users/GetPeerOrgUserIds", userId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<int> GetUsersCount(int ownerId, UserRoleUi userRoleUi)
    {
        // The owner id and the role enum are wrapped, so their member names ownerId and userRoleUi
        // are part of the body's shape.
        return await Post<int>("Account/Users/GetUsersCount", new { ownerId, userRoleUi });
    }
    
    /// <inheritdoc />
    public async Task<int> GetUsersCount(int ownerId, UserRoleUi userRoleUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Account/Users/GetUsersCount", new { ownerId, userRoleUi } , cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<int> GetPeersCount(int ownerId)
    {
        // Unlike GetUsersCount, this call takes no role, so the owner id is posted bare instead of
        // wrapped.
        return await Post<int>("Account/Users/GetPeersCount", ownerId);
    }
    
    /// <inheritdoc />
    public async Task<int> GetPeersCount(int ownerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Account/Users/GetPeersCount", ownerId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> GetDocumentationEnableOverrideAuthorizerPeerForOrg(int userId)
    {
        // The user id is posted bare and the bool reply is returned unchanged.
        return await Post<bool>("Account/Users/GetDocumentationEnableOverrideAuthorizerPeerForOrg", userId);
    }

    /// <inheritdoc />
    public async Task<bool> GetDocumentationEnableOverrideAuthorizerPeerForOrg(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/GetDocumentationEnableOverrideAuthorizerPeerForOrg", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> HasPeerAccessToAuthorizerSettings()
    {
        // No arguments are sent. This read call and its edit counterpart below differ only in the
        // route.
        return await Post<bool>("Account/Users/HasPeerAccessToAuthorizerSettings", new { });
    }

    /// <inheritdoc />
    public async Task<bool> HasPeerAccessToAuthorizerSettings(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/HasPeerAccessToAuthorizerSettings", new { }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> HasPeerEditAccessToAuthorizerSettings()
    {
        // This call sends the same empty body as HasPeerAccessToAuthorizerSettings, so only the
        // route picks the edit check.
        return await Post<bool>("Account/Users/HasPeerEditAccessToAuthorizerSettings", new { });
    }

    /// <inheritdoc />
    public async Task<bool> HasPeerEditAccessToAuthorizerSettings(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/HasPeerEditAccessToAuthorizerSettings", new { }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> HasUserAccessToPAMHistory(int userId)
    {
        // The user id is posted bare and the reply is read as a bool.
        return await Post<bool>("Account/Users/HasUserAccessToPAMHistory", userId);
    }

    /// <inheritdoc />
    public async Task<bool> HasUserAccessToPAMHistory(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/HasUserAccessToPAMHistory", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<string> GetUserRateType(int peerId)
    {
        // The peer id is posted bare, and the string reply is read with Post rather than
        // PostNullable.
        return await Post<string>("Account/Users/GetUserRateType", peerId);
    }

    /// <inheritdoc />
    public async Task<string> GetUserRateType(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Account/Users/GetUserRateType", peerId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<bool> IsUserStatusChangeTaskScheduled(int userId)
    {
        // The user id is posted bare and the bool reply is returned as is.
        return await Post<bool>("Account/Users/IsUserStatusChangeTaskScheduled", userId);
    }

    /// <inheritdoc />
    public async Task<bool> IsUserStatusChangeTaskScheduled(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/Users/IsUserStatusChangeTaskScheduled", userId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task SaveLastSelectedTenant(int selectedUserId)
    {
        // The selected id is posted bare and no reply is read. This class stores nothing, so the
        // value can only be read back through the server with GetLastSelectedTenant.
        await Post("Account/Users/SaveLastSelectedTenant", selectedUserId);
    }
    
    /// <inheritdoc />
    public async Task SaveLastSelectedTenant(int selectedUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/SaveLastSelectedTenant", selectedUserId, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<int> GetLastSelectedTenant()
    {
        // No arguments are sent, and the reply is read as a plain int. This is the read half of
        // the SaveLastSelectedTenant pair.
        return await Post<int>("Account/Users/GetLastSelectedTenant", new { });
    }
    
    /// <inheritdoc />
    public async Task<int> GetLastSelectedTenant(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Account/Users/GetLastSelectedTenant", new { }, cancellationToken, timeout);
    }
    
    /// <inheritdoc />
    public async Task<string> GeneratePeerUsernameForOrgUser(int accountId, int orgItemId)
    {
        // Both ids are wrapped as accountId and orgItemId. The generated username string is
        // returned exactly as received.
        return await Post<string>("Account/Users/GeneratePeerUsernameForOrgUser", new { accountId, orgItemId });
    }
    
    /// <inheritdoc />
    public async Task<string> GeneratePeerUsernameForOrgUser(int accountId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Account/Users/GeneratePeerUsernameForOrgUser", new { accountId, orgItemId } , cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<AiApiKeyMetadataUi?> GetAiApiKeyMetadata(int userId)
    {
        // The metadata is read through PostNullable, so a user with no key metadata can yield a
        // missing result instead of an object.
        return await PostNullable<AiApiKeyMetadataUi>("Account/Users/GetAiApiKeyMetadata", userId);
    }

    /// <inheritdoc />
    public async Task<AiApiKeyMetadataUi?> GetAiApiKeyMetadata(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<AiApiKeyMetadataUi>("Account/Users/GetAiApiKeyMetadata", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<string> GenerateAiApiKey(int userId, DateTime? validTo)
    {
        // validTo is a DateTime? inside the anonymous object, so an absent expiry is sent as a
        // null member beside userId. The key string in the reply is returned as is.
        return await Post<string>("Account/Users/GenerateAiApiKey", new { userId, validTo });
    }

    /// <inheritdoc />
    public async Task<string> GenerateAiApiKey(int userId, DateTime? validTo, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Account/Users/GenerateAiApiKey", new { userId, validTo }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task RevokeAiApiKey(int userId)
    {
        // RevokeAiApiKey posts only the user id and reads no reply.
        await Post("Account/Users/RevokeAiApiKey", userId);
    }

    /// <inheritdoc />
    public async Task RevokeAiApiKey(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/RevokeAiApiKey", userId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<SecurityComplianceDataColumnUi>> GetSecurityComplianceDataColumns(DataQueryOptionsUi dataQueryOptionsUi)
    {
        // The query options object is the whole body. The reply is read as one paged table of
        // columns rather than a bare array.
        return await Post<TablePagedDataUi<SecurityComplianceDataColumnUi>>("Account/Users/GetSecurityComplianceDataColumns", dataQueryOptionsUi);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<SecurityComplianceDataColumnUi>> GetSecurityComplianceDataColumns(DataQueryOptionsUi dataQueryOptionsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<SecurityComplianceDataColumnUi>>("Account/Users/GetSecurityComplianceDataColumns", dataQueryOptionsUi, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<SecurityComplianceDataColumnUi> GetSecurityComplianceDataColumn(int id)
    {
        // A single column is fetched by id through PostNullable, so an unknown id can produce a
        // missing result.
        return await PostNullable<SecurityComplianceDataColumnUi>("Account/Users/GetSecurityComplianceDataColumn", id);
    }

    /// <inheritdoc />
    public async Task<SecurityComplianceDataColumnUi> GetSecurityComplianceDataColumn(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<SecurityComplianceDataColumnUi>("Account/Users/GetSecurityComplianceDataColumn", id, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task UpdateSecurityComplianceDataColumn(SecurityComplianceDataColumnUi securityComplianceDataColumnUi)
    {
        // The column object is posted whole and no reply is read. The same type that
        // GetSecurityComplianceDataColumn returns is sent back here.
        await Post("Account/Users/UpdateSecurityComplianceDataColumn", securityComplianceDataColumnUi);
    }

    /// <inheritdoc />
    public async Task UpdateSecurityComplianceDataColumn(SecurityComplianceDataColumnUi securityComplianceDataColumnUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/Users/UpdateSecurityComplianceDataColumn", securityComplianceDataColumnUi, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<SecurityComplianceDataColumnValueSnapshotUi[]> GetSecurityComplianceDataColumnValuesSnapshot(int orgItemId)
    {
        // The item id is posted bare, and the reply is read as an array of snapshot values.
        return await Post<SecurityComplianceDataColumnValueSnapshotUi[]>("Account/Users/GetSecurityComplianceDataColumnValuesSnapshot", orgItemId);
    }

    /// <inheritdoc />
    public async Task<SecurityComplianceDataColumnValueSnapshotUi[]> GetSecurityComplianceDataColumnValuesSnapshot(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // This is the last overload pair. Like every pair in this class, it shares its route and
        // payload with the short overload above, adding only the token and timeout.
        return await Post<SecurityComplianceDataColumnValueSnapshotUi[]>("Account/Users/GetSecurityComplianceDataColumnValuesSnapshot", orgItemId, cancellationToken, timeout);
    }

    #nullable restore
}
