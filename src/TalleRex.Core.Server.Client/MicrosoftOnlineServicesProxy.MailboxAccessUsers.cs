/*
 * Wraps server operations for Azure plan subscriptions, mailbox permission lists, user MFA state
 * and strong-authentication data, the Exchange admin audit log setting and Intune Apple VPP
 * tokens, each as an HTTP POST to a relative endpoint path that EnviromentHelper.GetUri resolves.
 * Every operation has a blocking form and an awaitable form that send the same body to the same
 * path. Both forms check the response wrapper: a failure is thrown as the exception GetException
 * builds, and a success returns Data. The blocking forms run the async send through
 * AsyncHelpers.RunSync, so they differ from their twins only in how the caller waits.
 */
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

using System.Threading.Tasks;
using System.Net.Http.Json;
using System;
using TalleRex.Base.BaseProxy.Helpers;



namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy:ServiceProxy
{
  /// <summary>
  /// Blocks the calling thread until the post finishes, because AsyncHelpers.RunSync waits on the
  /// async send. Code that is already async should call CreateSubscriptionInAzurePlanAsync instead.
  /// </summary>
  public NewCreatedSubscription CreateSubscriptionInAzurePlan(OrganizationO365Settings settings, string subscriptionFriendlyName, string? aliasForNewSubscription)
  {
    // The body is an anonymous object whose property names come from the parameter names. Renaming
    // a parameter therefore renames that property in the body that is sent.
    // aliasForNewSubscription is included even when it is null.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<NewCreatedSubscription,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSubscriptionInAzurePlan"),new { settings, subscriptionFriendlyName, aliasForNewSubscription}));

    // A failed response never reaches the caller as a value. Its exception is thrown instead, so
    // callers only see Data from a successful call.
    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    // Data is handed back without any further check or copy in this method.
    return apiResponse.Data;
  }

  /// <summary>
  /// Sends the same path and body as the blocking version, so the two must be changed together. It
  /// awaits SendPostRequestAsync directly rather than going through RunSync.
  /// </summary>
  public async Task<NewCreatedSubscription> CreateSubscriptionInAzurePlanAsync(OrganizationO365Settings settings, string subscriptionFriendlyName, string? aliasForNewSubscription)
  {
    var  apiResponse = await SendPostRequestAsync<NewCreatedSubscription,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSubscriptionInAzurePlan"),new { settings, subscriptionFriendlyName, aliasForNewSubscription});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// Posts the credentials and the mailbox name together in one body object. The item array in Data
  /// is returned as received.
  /// </summary>
  public ExchangeOnlineMailboxFolderAccessItem[] GetMailboxContactsAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineMailboxFolderAccessItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxContactsAccessUsers"),new { credentials, mailboxName}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Async twin of the contacts query, with an identical path and body shape.
  /// </summary>
  public async Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxContactsAccessUsersAsync(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = await SendPostRequestAsync<ExchangeOnlineMailboxFolderAccessItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxContactsAccessUsers"),new { credentials, mailboxName});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// Uses the same item type, ExchangeOnlineMailboxFolderAccessItem, as the contacts query. The two
  /// differ only in the endpoint path, so a copy-paste slip in the path string would silently
  /// return the other folder's entries.
  /// </summary>
  public ExchangeOnlineMailboxFolderAccessItem[] GetMailboxCalendarAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineMailboxFolderAccessItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxCalendarAccessUsers"),new { credentials, mailboxName}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Awaitable version of the calendar query. The path string must stay in step with the blocking
  /// form.
  /// </summary>
  public async Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxCalendarAccessUsersAsync(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = await SendPostRequestAsync<ExchangeOnlineMailboxFolderAccessItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxCalendarAccessUsers"),new { credentials, mailboxName});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// Same credentials-plus-mailbox body as the folder queries, but the result deserializes into
  /// ExchangeOnlineMailboxSendOnBehalfItem entries.
  /// </summary>
  public ExchangeOnlineMailboxSendOnBehalfItem[] GetMailboxSendOnBehalfUsers(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineMailboxSendOnBehalfItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxSendOnBehalfUsers"),new { credentials, mailboxName}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineMailboxSendOnBehalfItem[]> GetMailboxSendOnBehalfUsersAsync(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = await SendPostRequestAsync<ExchangeOnlineMailboxSendOnBehalfItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxSendOnBehalfUsers"),new { credentials, mailboxName});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// The result array uses ExchangeOnlineMailboxFullAccessItem. Otherwise the request shape matches
  /// the other mailbox permission queries.
  /// </summary>
  public ExchangeOnlineMailboxFullAccessItem[] GetMailboxFullAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineMailboxFullAccessItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxFullAccessUsers"),new { credentials, mailboxName}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineMailboxFullAccessItem[]> GetMailboxFullAccessUsersAsync(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = await SendPostRequestAsync<ExchangeOnlineMailboxFullAccessItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxFullAccessUsers"),new { credentials, mailboxName});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// The result array uses ExchangeOnlineMailboxSendAsItem. The body again wraps credentials and
  /// mailboxName.
  /// </summary>
  public ExchangeOnlineMailboxSendAsItem[] GetMailboxSendAsUsers(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineMailboxSendAsItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxSendAsUsers"),new { credentials, mailboxName}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineMailboxSendAsItem[]> GetMailboxSendAsUsersAsync(ExchangeOnlineCredentials credentials, string mailboxName)
  {
    var  apiResponse = await SendPostRequestAsync<ExchangeOnlineMailboxSendAsItem[],object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxSendAsUsers"),new { credentials, mailboxName});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  
  /// <summary>
  /// Azure AD MFA
  /// </summary>
  public UserMfaStateEnum? GetUserMfaState(OrganizationO365Settings settings, string azureObjectId)
  {
    // The type argument is the nullable UserMfaStateEnum?, so Data, and therefore the return
    // value, may be null on a successful call. Callers must handle null as well as the enum
    // values.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<UserMfaStateEnum?,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserMfaState"),new { settings, azureObjectId}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<UserMfaStateEnum?> GetUserMfaStateAsync(OrganizationO365Settings settings, string azureObjectId)
  {
    // Same nullable result as the blocking form. A successful response may still yield null here.
    var  apiResponse = await SendPostRequestAsync<UserMfaStateEnum?,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserMfaState"),new { settings, azureObjectId});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// Azure AD MFA
  /// </summary>
  public void UpdateUserMfaState(OrganizationO365Settings settings, string azureObjectId, UserMfaStateEnum mfaState)
  {
    // Calls the non-generic SendPostRequestAsync, so no Data is read. Success is judged only by
    // IsSuccess, and the method returns nothing when it succeeds.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserMfaState"),new { settings, azureObjectId, mfaState}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// Awaitable update with the same three-member body. A failure surfaces as the thrown exception,
  /// not as a return value.
  /// </summary>
  public async Task UpdateUserMfaStateAsync(OrganizationO365Settings settings, string azureObjectId, UserMfaStateEnum mfaState)
  {
    var  apiResponse = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserMfaState"),new { settings, azureObjectId, mfaState});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }



  /// <summary>
  /// Azure AD MFA
  /// </summary>
  public UserStrongAuthentication GetAADUserStrongAuthenticationData(OrganizationO365Settings settings, string azureObjectId)
  {
    // Posts settings and azureObjectId in the same wrapper shape as the MFA state query. The
    // result deserializes into UserStrongAuthentication.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<UserStrongAuthentication,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUserStrongAuthenticationData"),new { settings, azureObjectId}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<UserStrongAuthentication> GetAADUserStrongAuthenticationDataAsync(OrganizationO365Settings settings, string azureObjectId)
  {
    // Async form of the strong-authentication lookup, with an identical request.
    var  apiResponse = await SendPostRequestAsync<UserStrongAuthentication,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUserStrongAuthenticationData"),new { settings, azureObjectId});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  /// <summary>
  /// Exchange org audit
  /// </summary>
  public ExchangeOnlineAdminAuditLogConfig GetAdminAuditLogConfig(ExchangeOnlineCredentials credentials)
  {
    // Unlike most calls here, credentials is posted as the whole body rather than inside an
    // anonymous wrapper. Its own members therefore sit at the top level of the body. Writing new {
    // credentials } would change that shape.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineAdminAuditLogConfig,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdminAuditLogConfig"),credentials));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<ExchangeOnlineAdminAuditLogConfig> GetAdminAuditLogConfigAsync(ExchangeOnlineCredentials credentials)
  {
    // Also posts credentials unwrapped, matching the blocking form.
    var  apiResponse = await SendPostRequestAsync<ExchangeOnlineAdminAuditLogConfig,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdminAuditLogConfig"),credentials);

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }



  /// <summary>
  /// Exchange org audit
  /// </summary>
  public void UpdateAdminAuditLogConfig(ExchangeOnlineCredentials credentials, ExchangeOnlineAdminAuditLogConfig config)
  {
    // This update wraps both arguments, so credentials travels as a named member here but as the
    // whole body in GetAdminAuditLogConfig. The two shapes are not interchangeable.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAdminAuditLogConfig"),new { credentials, config}));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  public async Task UpdateAdminAuditLogConfigAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineAdminAuditLogConfig config)
  {
    // Same wrapped body as the blocking update. It completes without a value on success.
    var  apiResponse = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAdminAuditLogConfig"),new { credentials, config});

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
  }

  /// <summary>
  /// Azure AD
  /// Microsoft Intune Tokens For Apple
  /// </summary>
  public IntuneAppleVppTokensModel GetIntuneAppleVppTokens(OrganizationO365Settings settings)
  {
    // Posts settings itself as the body, not wrapped, just as GetAdminAuditLogConfig does with
    // credentials. The token data comes back as one IntuneAppleVppTokensModel.
    var  apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<IntuneAppleVppTokensModel,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneAppleVppTokens"),settings));

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }

  public async Task<IntuneAppleVppTokensModel> GetIntuneAppleVppTokensAsync(OrganizationO365Settings settings)
  {
    // Async form with the same unwrapped settings body and the same failure handling.
    var  apiResponse = await SendPostRequestAsync<IntuneAppleVppTokensModel,object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneAppleVppTokens"),settings);

    if (!apiResponse.IsSuccess)
      throw apiResponse.GetException();
    return apiResponse.Data;
  }
}
