/*
 * Client-side wrappers that turn each operation into an HTTP POST to a MicrosoftOnlineServices
 * endpoint, covering data collection rules, the customer snapshot report, security alerts and
 * Entra authentication methods. Each method packs its arguments into a payload, resolves the
 * endpoint path through EnviromentHelper.GetUri and passes both to the inherited
 * SendPostRequestAsync. Most operations come as a pair: the Async version awaits the request, and
 * the blocking version wraps the same call in AsyncHelpers.RunSync. Every method checks IsSuccess
 * and throws the exception the response supplies, so a result is returned only for a successful
 * call. The methods read and write no fields of their own, so calls need no particular order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region DataCollectionRules

        /// <summary>
        /// Blocking form of GetDataCollectionRulesAsync. The resource group goes out under the key
        /// resourceGroup, while the removal calls below send resourceGroupName, so each endpoint
        /// receives a different field name for a similar value; keep each name as it stands when
        /// editing.
        /// </summary>
        public DataCollectionRuleModel[] GetDataCollectionRules(OrganizationO365Settings o365Settings, string resourceGroup, string subscriptionId)
        {
            // RunSync has to hand back the finished response, because IsSuccess is read on the
            // next statement. The compiler does not check the anonymous object's property names
            // against anything, so renaming one silently changes the request that is sent.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DataCollectionRuleModel[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataCollectionRules"), new
            {
                o365Settings = o365Settings,
                resourceGroup = resourceGroup,
                subscriptionId = subscriptionId
            }));

            // On failure the exception comes from the response itself, so response.Data is read
            // only after a successful call, and the caller never receives a result from a failed
            // one.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Sends the same endpoint and the same three payload keys as the blocking version, so the
        /// two methods must be changed together.
        /// </summary>
        public async Task<DataCollectionRuleModel[]> GetDataCollectionRulesAsync(OrganizationO365Settings o365Settings, string resourceGroup, string subscriptionId)
        {
            // Awaited directly rather than wrapped in RunSync, so the calling thread is not held
            // while the request runs.
            var response = await SendPostRequestAsync<DataCollectionRuleModel[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataCollectionRules"), new
            {
                o365Settings = o365Settings,
                resourceGroup = resourceGroup,
                subscriptionId = subscriptionId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The whole AssociateDataCollectionRuleRequest is sent under the single key request, with
        /// subscriptionId beside it rather than merged into it.
        /// </summary>
        public AssociateDataCollectionRuleResponse AssociateDataCollectionRule(OrganizationO365Settings o365Settings, AssociateDataCollectionRuleRequest request, string subscriptionId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AssociateDataCollectionRuleResponse, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssociateDataCollectionRule"), new
            {
                o365Settings = o365Settings,
                request = request,
                subscriptionId = subscriptionId
            }));

            // Only a successful response reaches the return below; otherwise the response's own
            // exception propagates to the caller.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
        /// <summary>
        /// Asynchronous twin of AssociateDataCollectionRule, with the same endpoint and payload
        /// keys.
        /// </summary>
        public async Task<AssociateDataCollectionRuleResponse> AssociateDataCollectionRuleAsync(OrganizationO365Settings o365Settings, AssociateDataCollectionRuleRequest request, string subscriptionId)
        {
            var response = await SendPostRequestAsync<AssociateDataCollectionRuleResponse, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssociateDataCollectionRule"), new
            {
                o365Settings = o365Settings,
                request = request,
                subscriptionId = subscriptionId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Uses the non-generic SendPostRequestAsync, whose response is checked only for success
        /// and has no Data read from it, so the method has nothing to return.
        /// </summary>
        public void RemoveDataCollectionRuleAssociations(OrganizationO365Settings o365Settings, string resourceGroupName, string subscriptionId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDataCollectionRuleAssociations"), new
            {
                o365Settings = o365Settings,
                resourceGroupName = resourceGroupName,
                subscriptionId = subscriptionId
            }));

            // Without this check a failed removal would return normally and look like it had
            // succeeded, since no result is inspected.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Asynchronous twin of RemoveDataCollectionRuleAssociations, with the same endpoint and
        /// keys.
        /// </summary>
        public async Task RemoveDataCollectionRuleAssociationsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string subscriptionId)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDataCollectionRuleAssociations"), new
            {
                o365Settings = o365Settings,
                resourceGroupName = resourceGroupName,
                subscriptionId = subscriptionId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Identifies one rule by ruleName together with resourceGroupName and subscriptionId,
        /// which makes four payload keys in all.
        /// </summary>
        public void RemoveDataCollectionRule(OrganizationO365Settings o365Settings, string ruleName, string resourceGroupName, string subscriptionId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDataCollectionRule"), new
            {
                o365Settings = o365Settings,
                ruleName = ruleName,
                resourceGroupName = resourceGroupName,
                subscriptionId = subscriptionId
            }));

            // Failure is reported only through the thrown exception, because the method returns
            // void.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Asynchronous twin of RemoveDataCollectionRule; the payload must stay identical to the
        /// blocking version.
        /// </summary>
        public async Task RemoveDataCollectionRuleAsync(OrganizationO365Settings o365Settings, string ruleName, string resourceGroupName, string subscriptionId)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDataCollectionRule"), new
            {
                o365Settings = o365Settings,
                ruleName = ruleName,
                resourceGroupName = resourceGroupName,
                subscriptionId = subscriptionId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Removes a single association chosen by objectId. The endpoint path differs from the
        /// plural RemoveDataCollectionRuleAssociations only by the trailing s, and that plural call
        /// takes a resource group name instead.
        /// </summary>
        public void RemoveDataCollectionRuleAssociation(OrganizationO365Settings o365Settings, string objectId, string subscriptionId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDataCollectionRuleAssociation"), new
            {
                o365Settings = o365Settings,
                objectId = objectId,
                subscriptionId = subscriptionId
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Asynchronous twin of RemoveDataCollectionRuleAssociation, with the same endpoint and
        /// keys.
        /// </summary>
        public async Task RemoveDataCollectionRuleAssociationAsync(OrganizationO365Settings o365Settings, string objectId, string subscriptionId)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDataCollectionRuleAssociation"), new
            {
                o365Settings = o365Settings,
                objectId = objectId,
                subscriptionId = subscriptionId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        #endregion

        #region Customer Snapshot Report

        /// <summary>
        /// Unlike the other calls here, this one passes o365Settings itself as the payload rather
        /// than wrapping it under a named property in an anonymous object.
        /// </summary>
        public CustomerSnapshotReportScoresModel GetCustomerSnapshotReportData(OrganizationO365Settings o365Settings)
        {
            // Because the settings object is the whole body, adding a second argument here would
            // mean switching to an anonymous object and so changing the request's shape.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<CustomerSnapshotReportScoresModel, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerSnapshotReportData"), o365Settings));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Asynchronous twin of GetCustomerSnapshotReportData; it also sends the bare settings
        /// object as the body.
        /// </summary>
        public async Task<CustomerSnapshotReportScoresModel> GetCustomerSnapshotReportDataAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<CustomerSnapshotReportScoresModel, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerSnapshotReportData"), o365Settings);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        #endregion

        #region AzureAD Security Alerts

        /// <summary>
        /// The security alert calls send the settings under the key settings, not o365Settings. The
        /// nullable startWithinLastXDays and status are forwarded unchanged, including null, and no
        /// default or filter is applied here.
        /// </summary>
        public SecurityAlertsModel GetSecurityAlerts(OrganizationO365Settings settings, int? startWithinLastXDays, string vendorProvider, SecurityAlertStatus? status)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SecurityAlertsModel, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityAlerts"), new
            {
                settings = settings,
                startWithinLastXDays = startWithinLastXDays,
                vendorProvider = vendorProvider,
                status = status
            }));

            // Data is returned only after this check passes; a failed query throws instead of
            // returning an empty model.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Asynchronous twin of GetSecurityAlerts, with the same four keys, so a null filter is
        /// sent as null in both versions.
        /// </summary>
        public async Task<SecurityAlertsModel> GetSecurityAlertsAsync(OrganizationO365Settings settings, int? startWithinLastXDays, string vendorProvider, SecurityAlertStatus? status)
        {
            var response = await SendPostRequestAsync<SecurityAlertsModel, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityAlerts"), new
            {
                settings = settings,
                startWithinLastXDays = startWithinLastXDays,
                vendorProvider = vendorProvider,
                status = status
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Fetches one alert by alertId. The id is passed through without checks, so an empty or
        /// null id reaches the endpoint as given.
        /// </summary>
        public SecurityAlert GetSecurityAlertById(OrganizationO365Settings settings, string alertId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SecurityAlert, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityAlertById"), new
            {
                settings = settings,
                alertId = alertId
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Asynchronous twin of GetSecurityAlertById.
        /// </summary>
        public async Task<SecurityAlert> GetSecurityAlertByIdAsync(OrganizationO365Settings settings, string alertId)
        {
            var response = await SendPostRequestAsync<SecurityAlert, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityAlertById"), new
            {
                settings = settings,
                alertId = alertId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Sends the whole SecurityAlertUpdateStatusModel under one key. Nothing comes back, so the
        /// caller learns of failure only through the exception.
        /// </summary>
        public void UpdateSecurityAlertStatus(OrganizationO365Settings settings, SecurityAlertUpdateStatusModel securityAlertUpdateStatusModel)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSecurityAlertStatus"), new
            {
                settings = settings,
                securityAlertUpdateStatusModel = securityAlertUpdateStatusModel
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Asynchronous twin of UpdateSecurityAlertStatus, with the same two keys.
        /// </summary>
        public async Task UpdateSecurityAlertStatusAsync(OrganizationO365Settings settings, SecurityAlertUpdateStatusModel securityAlertUpdateStatusModel)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSecurityAlertStatus"), new
            {
                settings = settings,
                securityAlertUpdateStatusModel = securityAlertUpdateStatusModel
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        #endregion

        #region Entra Authentication Methods

        /// <summary>
        /// Lists a user's authentication methods. The user is chosen by userPrincipalName, and the
        /// array is returned exactly as the response's Data holds it.
        /// </summary>
        public AuthMethod[] GetUserAuthMethods(OrganizationO365Settings settings, string userPrincipalName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AuthMethod[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserAuthMethods"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Asynchronous twin of GetUserAuthMethods.
        /// </summary>
        public async Task<AuthMethod[]> GetUserAuthMethodsAsync(OrganizationO365Settings settings, string userPrincipalName)
        {
            var response = await SendPostRequestAsync<AuthMethod[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserAuthMethods"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Returns the EmailAuthMethod carried in the response's Data, and only after a successful
        /// call.
        /// </summary>
        public EmailAuthMethod CreateEmailAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string emailAddress)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailAuthMethod, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEmailAuthMethod"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName,
                emailAddress = emailAddress
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Asynchronous twin of CreateEmailAuthMethod, with the same three keys.
        /// </summary>
        public async Task<EmailAuthMethod> CreateEmailAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string emailAddress)
        {
            var response = await SendPostRequestAsync<EmailAuthMethod, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEmailAuthMethod"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName,
                emailAddress = emailAddress
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Deletion takes emailMethodId rather than the email address used when creating the
        /// method, so the caller must already hold the method's id.
        /// </summary>
        public void DeleteEmailAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string emailMethodId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteEmailAuthMethod"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName,
                emailMethodId = emailMethodId
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Asynchronous twin of DeleteEmailAuthMethod; like the blocking version it returns nothing
        /// and signals failure only by throwing.
        /// </summary>
        public async Task DeleteEmailAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string emailMethodId)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteEmailAuthMethod"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName,
                emailMethodId = emailMethodId
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// phoneType travels as an AuthPhoneType enum value beside the phone number string, and
        /// both are forwarded unchanged. The request blocks through RunSync like the other
        /// synchronous methods.
        /// </summary>
        public PhoneAuthMethod CreatePhoneAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string phoneNumber, AuthPhoneType phoneType)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<PhoneAuthMethod, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreatePhoneAuthMethod"), new
            {
                settings = settings,
                userPrincipalName = userPrincipalName,
                phoneNumber = phoneNumber,
                phoneType = phoneType
            }));

            // A failed creation throws here, so a PhoneAuthMethod is returned only for a
            // successful response.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        #endregion
    }
}
