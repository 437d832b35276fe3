/*
 * Forwards SharePoint list permission changes, OneDrive shortcut operations, user and OneDrive
 * lookups, and Azure plan and partner billing queries to a remote service over HTTP POST. Every
 * method builds its endpoint address from the route "MicrosoftOnlineServices/" followed by its own
 * operation name and posts its arguments as the request body. When the response's IsSuccess is
 * false, the method throws the exception from response.GetException() instead of returning. Most
 * operations come in pairs: the Async form awaits SendPostRequestAsync, while the blocking form
 * wraps the same call in AsyncHelpers.RunSync and makes the calling thread wait. The code here
 * keeps no state of its own, so the methods can be called in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using System;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region List Permissions
        /// <summary>
        /// Fetches the permissions that one account holds on one list of the site at siteUrl.
        /// Unlike the other list methods, it puts the whole ExchangeAccount object into the body
        /// rather than a principal name string.
        /// </summary>
        public async Task<ExternalLogResult<LibraryUserPermission>> GetListOneUserPermissionsAsync(OrganizationO365Settings o365Settings, string siteUrl,
            ExchangeAccount account, Guid listId)
        {
            // The property names of this anonymous object are the names the posted body is built
            // from. Renaming one still compiles, but it changes what the endpoint receives.
            ApiResponse<ExternalLogResult<LibraryUserPermission>> response = await this.SendPostRequestAsync<ExternalLogResult<LibraryUserPermission>, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetListOneUserPermissions"),
                new
                {
                    o365Settings = o365Settings,
                    siteUrl = siteUrl,
                    account = account,
                    listId = listId,
                });

            // A failed response is turned into an exception rather than returned, so a caller gets
            // either data or a throw, never a result marked as failed.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Data is read only after the success check, so callers never see the payload of a
            // failed response.
            return response.Data;
        }


        /// <summary>
        /// Grants roleDefinition to the user on the list identified by listId. AsyncHelpers.RunSync
        /// takes a lambda that starts the POST and yields a plain ApiResponse, so the calling
        /// thread is held until the request completes.
        /// </summary>
        public void AddListUserPermissionLevel(OrganizationO365Settings o365Settings, string siteUrl,
            string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            // The overload with one type argument returns an ApiResponse without Data, because
            // this operation reports only success or failure.
            ApiResponse response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/AddListUserPermissionLevel"),
               new
               {
                   o365Settings = o365Settings,
                   siteUrl = siteUrl,
                   userPrincipalName = userPrincipalName,
                   listId = listId,
                   roleDefinition = roleDefinition
               })
            );

            // Nothing is returned on success, so the absence of an exception is the only sign that
            // the permission level was added.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Awaitable twin of AddListUserPermissionLevel, posting to the same route with the same
        /// five fields. A change to the payload has to be made in both methods, or the two forms
        /// will send different bodies.
        /// </summary>
        public async Task AddListUserPermissionLevelAsync(OrganizationO365Settings o365Settings, string siteUrl,
            string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            ApiResponse response = await this.SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddListUserPermissionLevel"),
                new
                {
                    o365Settings = o365Settings,
                    siteUrl = siteUrl,
                    userPrincipalName = userPrincipalName,
                    listId = listId,
                    roleDefinition = roleDefinition
                });

                // As in the blocking form, any unsuccessful response surfaces as the exception
                // that GetException builds.
                if (!response.IsSuccess)
                {
                throw response.GetException();
                }
        }

        /// <summary>
        /// Removes roleDefinition from the user on the list. The payload matches the add operation
        /// field for field, and only the route differs, so the route alone decides between granting
        /// and revoking.
        /// </summary>
        public void RemoveListUserPermissionLevel(OrganizationO365Settings o365Settings, string siteUrl,
            string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            // The blocking wait happens inside RunSync, which returns only after the POST has
            // produced its response.
            ApiResponse response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveListUserPermissionLevel"),
               new
               {
                   o365Settings = o365Settings,
                   siteUrl = siteUrl,
                   userPrincipalName = userPrincipalName,
                   listId = listId,
                   roleDefinition = roleDefinition
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Awaitable twin of RemoveListUserPermissionLevel, with the same route and fields.
        /// </summary>
        public async Task RemoveListUserPermissionLevelAsync(OrganizationO365Settings o365Settings, string siteUrl,
            string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            ApiResponse response = await this.SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveListUserPermissionLevel"),
                new
                {
                    o365Settings = o365Settings,
                    siteUrl = siteUrl,
                    userPrincipalName = userPrincipalName,
                    listId = listId,
                    roleDefinition = roleDefinition
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        #endregion


        #region OneDrive

        /// <summary>
        /// Posts the user, the shortcut name, the site URL and the list id to the shortcut-creation
        /// route, and returns the string the service sends back in Data.
        /// </summary>
        public string AddOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, 
            string shortcutName, string siteUrl, Guid listId)
        {
            // Here SendPostRequestAsync takes two type arguments: string is the type that Data is
            // read as, and object is the body type.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string, object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOneDriveSharepointShortcut"),
               new
               {
                   o365Settings = o365Settings,
                   userPrincipalName = userPrincipalName,
                   shortcutName = shortcutName,
                   siteUrl = siteUrl,
                   listId = listId
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // The returned string is passed through unchanged; no check for null or empty is made
            // here.
            return response.Data;
        }
        /// <summary>
        /// Awaitable twin of AddOneDriveSharepointShortcut, with the same route, fields and string
        /// result.
        /// </summary>
        public async Task<string> AddOneDriveSharepointShortcutAsync(OrganizationO365Settings o365Settings, string userPrincipalName, 
            string shortcutName, string siteUrl, Guid listId)
        {

            var response = await this.SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOneDriveSharepointShortcut"),
                new
                {
                    o365Settings = o365Settings,
                    userPrincipalName = userPrincipalName,
                    shortcutName = shortcutName,
                    siteUrl = siteUrl,
                    listId = listId
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Deletes the shortcut item identified by driveItemId in the OneDrive of
        /// userPrincipalName. The identifier is an opaque string that is forwarded as given.
        /// </summary>
        public void DeleteOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, 
            string driveItemId)
        {

            // This call expects no result data, so it uses the single-type-argument overload and
            // returns nothing on success.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteOneDriveSharepointShortcut"),
               new
               {
                   o365Settings = o365Settings,
                   userPrincipalName = userPrincipalName,
                   driveItemId = driveItemId
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

        }
        /// <summary>
        /// Awaitable twin of DeleteOneDriveSharepointShortcut.
        /// </summary>
        public async Task DeleteOneDriveSharepointShortcutAsync(OrganizationO365Settings o365Settings, string userPrincipalName, 
            string driveItemId)
        {

            // The body carries the same three fields as the blocking form, so both forms reach the
            // endpoint identically.
            var response = await this.SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteOneDriveSharepointShortcut"),
                new
                {
                    o365Settings = o365Settings,
                    userPrincipalName = userPrincipalName,
                    driveItemId = driveItemId
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

        }

        /// <summary>
        /// Sends a new shortcutName for the drive item identified by driveItemId in the user's
        /// OneDrive. Only the route and the extra name field separate this call from the delete
        /// call.
        /// </summary>
        public void RenameOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, 
            string driveItemId, string shortcutName)
        {

            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameOneDriveSharepointShortcut"),
               new
               {
                   o365Settings = o365Settings,
                   userPrincipalName = userPrincipalName,
                   driveItemId = driveItemId,
                   shortcutName = shortcutName
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

        }
        /// <summary>
        /// Awaitable twin of RenameOneDriveSharepointShortcut, with the same four fields.
        /// </summary>
        public async Task RenameOneDriveSharepointShortcutAsync(OrganizationO365Settings o365Settings, string userPrincipalName, 
            string driveItemId, string shortcutName)
        {

            var response = await this.SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameOneDriveSharepointShortcut"),
                new
                {
                    o365Settings = o365Settings,
                    userPrincipalName = userPrincipalName,
                    driveItemId = driveItemId,
                    shortcutName = shortcutName
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }


        #endregion



        #region Completeness methods

        /// <summary>
        /// Looks up password expiry details for a single user principal name and returns them as an
        /// MsolUserPasswordExpiryInfo read from Data.
        /// </summary>
        public MsolUserPasswordExpiryInfo GetUserPasswordExpiryInfo(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            // The body pairs the organization settings with one principal name, the same shape
            // that CheckO365UserAvailability posts to a different route.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<MsolUserPasswordExpiryInfo, object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserPasswordExpiryInfo"),
               new
               {
                   o365Settings = o365Settings,
                   userPrincipalName = userPrincipalName
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetUserPasswordExpiryInfo.
        /// </summary>
        public async Task<MsolUserPasswordExpiryInfo> GetUserPasswordExpiryInfoAsync(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            var response = await this.SendPostRequestAsync<MsolUserPasswordExpiryInfo, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserPasswordExpiryInfo"),
                new
                {
                    o365Settings = o365Settings,
                    userPrincipalName = userPrincipalName
                });


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Sends the whole array of principal names in one request, so a single round trip covers
        /// many users. The method returns the O365OneDriveInfo array from Data, and nothing here
        /// ties its length or order to the input array.
        /// </summary>
        public O365OneDriveInfo[] GetO365OneDrivesInfoWithItemsNumber(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
        {
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<O365OneDriveInfo[], object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OneDrivesInfoWithItemsNumber"),
               new
               {
                   o365Settings = o365Settings,
                   usersPrincipalNames = usersPrincipalNames
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetO365OneDrivesInfoWithItemsNumber, which sends the same array field
        /// in one request.
        /// </summary>
        public async Task<O365OneDriveInfo[]> GetO365OneDrivesInfoWithItemsNumberAsync(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
        {
            var response = await this.SendPostRequestAsync<O365OneDriveInfo[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OneDrivesInfoWithItemsNumber"),
                new
                {
                    o365Settings = o365Settings,
                    usersPrincipalNames = usersPrincipalNames
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Unlike the other methods, this posts o365Settings itself as the body rather than inside
        /// an anonymous wrapper, so the settings' own fields sit at the top level of the request.
        /// It returns the bool from Data.
        /// </summary>
        public bool OrgAdminImpersonationAssignmentIfNotYet(OrganizationO365Settings o365Settings)
        {
            // No anonymous object is built here; changing this to a wrapper would move the
            // settings under a named field and change what the endpoint receives.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/OrgAdminImpersonationAssignmentIfNotYet"),
               o365Settings)
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of OrgAdminImpersonationAssignmentIfNotYet, which also posts the bare
        /// settings object.
        /// </summary>
        public async Task<bool> OrgAdminImpersonationAssignmentIfNotYetAsync(OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/OrgAdminImpersonationAssignmentIfNotYet"),
                o365Settings);


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Returns the bool from Data for one user principal name. A false result is a successful
        /// answer, while a failed request throws instead, so the two cases stay distinct.
        /// </summary>
        public bool CheckO365UserAvailability(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckO365UserAvailability"),
               new
               {
                   o365Settings = o365Settings,
                   userPrincipalName = userPrincipalName
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

       /// <summary>
       /// Awaitable twin of CheckO365UserAvailability.
       /// </summary>
       public async Task<bool> CheckO365UserAvailabilityAsync(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            var response = await this.SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckO365UserAvailability"),
                new
                {
                    o365Settings = o365Settings,
                    userPrincipalName = userPrincipalName
                });


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Requests Azure plan utilization records for one currency and invoice period. No
        /// organization settings are sent, so the request depends only on these two values and
        /// whatever the service holds on its side.
        /// </summary>
        public UtilizationRecordAzurePlan[] GetAzurePlanUtilizationRecordsV2(string currency, AzurePlanInvoicePeriod period)
        {
            // The currency string is forwarded without validation, so an empty or unknown code
            // reaches the endpoint as given.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<UtilizationRecordAzurePlan[], object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanUtilizationRecordsV2"),
               new
               {
                   currency = currency,
                   period = period
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Awaitable twin of GetAzurePlanUtilizationRecordsV2.
        /// </summary>
        public async Task<UtilizationRecordAzurePlan[]> GetAzurePlanUtilizationRecordsV2Async(string currency, AzurePlanInvoicePeriod period)
        {
            var response = await this.SendPostRequestAsync<UtilizationRecordAzurePlan[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanUtilizationRecordsV2"),
                new
                {
                    currency = currency,
                    period = period
                });


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// The body is the bare integer daysBefore, not an object with a named field. For example,
        /// GetPartnerInvoices(30) posts just the number 30.
        /// </summary>
        public PartnerInvoice[] GetPartnerInvoices(int daysBefore)
        {
            // Because the int is boxed to object for the body parameter, a negative or zero value
            // is sent unchanged; no range check is made here.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<PartnerInvoice[], object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerInvoices"),
                daysBefore)
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetPartnerInvoices, which also posts the bare integer.
        /// </summary>
        public async Task<PartnerInvoice[]> GetPartnerInvoicesAsync(int daysBefore)
        {
            var response = await this.SendPostRequestAsync<PartnerInvoice[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerInvoices"),
                daysBefore);


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

       /// <summary>
       /// Posts a customer id and a subscription id, and returns the string array from Data.
       /// </summary>
       public string[] GetAzurePlanSubscriptions(string customerId, string subscriptionId)
        {
            // The field names customerId and subscriptionId must match the ones the awaitable form
            // sends, or the two forms would send different bodies.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string[], object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanSubscriptions"),
               new
               {
                   customerId = customerId,
                    subscriptionId = subscriptionId
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetAzurePlanSubscriptions.
        /// </summary>
        public async Task<string[]> GetAzurePlanSubscriptionsAsync(string customerId, string subscriptionId)
        {
            var response = await this.SendPostRequestAsync<string[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanSubscriptions"),
                new
                {
                    customerId = customerId,
                    subscriptionId = subscriptionId
                });


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Takes a customer id like GetAzurePlanSubscriptions, but sends the subscription under the
        /// field name azurePlanSubscriptionId and reads Data as PartnerSubscription objects rather
        /// than strings.
        /// </summary>
        public PartnerSubscription[] GetAzurePlanSubscriptionsFullInfo(string customerId, string azurePlanSubscriptionId)
        {
            // The field name differs from the one in GetAzurePlanSubscriptions, so copying one
            // payload into the other route would send a name that route was not given.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<PartnerSubscription[], object>(
               EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanSubscriptionsFullInfo"),
               new
               {
                   customerId = customerId,
                   azurePlanSubscriptionId = azurePlanSubscriptionId
               })
            );

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        
        /// <summary>
        /// Awaitable twin of GetAzurePlanSubscriptionsFullInfo, with the same
        /// azurePlanSubscriptionId field name.
        /// </summary>
        public async Task<PartnerSubscription[]> GetAzurePlanSubscriptionsFullInfoAsync(string customerId, string azurePlanSubscriptionId)
        {
            var response = await this.SendPostRequestAsync<PartnerSubscription[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzurePlanSubscriptionsFullInfo"),
                new
                {
                    customerId = customerId,
                    azurePlanSubscriptionId = azurePlanSubscriptionId
                });


            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        #endregion
    }
}
