/*
 * Exposes Exchange server operations on mail contacts, distribution lists, email disclaimers and
 * public folders as thin client calls: each method posts its arguments to a fixed
 * "ExchangeServer/..." route built by EnviromentHelper.GetUri and unwraps the ApiResponse that
 * comes back. Most operations come in pairs: a synchronous method drives SendPostRequestAsync
 * through AsyncHelpers.RunSync, and an async method awaits the same call directly with the same
 * route and payload. Calls that need only an account name send the bare accountName string as the
 * body, while calls with several arguments wrap them in an anonymous object. A failed response
 * becomes an exception via GetException and is thrown; on success, typed calls return
 * response.Data and void calls simply return. The methods share no fields in this part of the
 * class and do not depend on one another's call order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeServerProxy : ServiceProxy
    {
        #region Mail contacts
        // GetContactMailFlowSettings

        public ExchangeContact GetContactMailFlowSettings(string accountName)
        {
            // RunSync takes a delegate that produces the request task and hands back the finished
            // ApiResponse. This keeps the method's signature synchronous while it reuses exactly
            // the same send path as GetContactMailFlowSettingsAsync.
            ApiResponse<ExchangeContact> data = AsyncHelpers.RunSync(delegate
            {
                // accountName itself is the request body, not wrapped in an object, so the
                // endpoint receives a bare string; the second generic argument object matches that
                // loosely typed body. default(CancellationToken) can never be cancelled, so the
                // call runs until SendPostRequestAsync completes or fails on its own.
                return SendPostRequestAsync<ExchangeContact, object>(EnviromentHelper.GetUri("ExchangeServer/GetContactMailFlowSettings"), accountName, true, default(CancellationToken));
            });
            if (!data.IsSuccess)
            {
                // The success check comes before Data is read, so a caller never gets Data from a
                // failed response. The exception built by GetException takes the place of the
                // result.
                throw data.GetException();
            }

            // Data is returned exactly as the response holds it. No null check is added here, so
            // whatever the server yields for an unknown account reaches the caller unchanged.
            return data.Data;
        }

        /// <summary>
        /// Uses the same route and body as the synchronous version. When renaming the endpoint or
        /// changing the payload, both methods must be edited, because nothing shared between them
        /// keeps them in step.
        /// </summary>
        public async Task<ExchangeContact> GetContactMailFlowSettingsAsync(string accountName)
        {
            ApiResponse<ExchangeContact> response = await SendPostRequestAsync<ExchangeContact, object>(EnviromentHelper.GetUri("ExchangeServer/GetContactMailFlowSettings"), accountName, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // SetContactMailFlowSettings

        public void SetContactMailFlowSettings(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            ApiResponse res = AsyncHelpers.RunSync(delegate
            {
                // An anonymous object takes its property names from the variables used, so
                // renaming accountName, acceptAccounts, rejectAccounts or
                // requireSenderAuthentication changes the field names the server receives. Null
                // arrays are placed in the body as they are, because this method checks none of
                // its arguments.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetContactMailFlowSettings"), new { accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication }, true, default(CancellationToken));
            });
            if (!res.IsSuccess)
            {
                // A void operation has no Data to return, so IsSuccess is its only signal. Without
                // this throw, a failed update would look like success to the caller.
                throw res.GetException();
            }
        }

        /// <summary>
        /// Awaits SendPostRequestAsync directly instead of going through RunSync. It therefore
        /// suits callers that are already on an async path, and it sends the same body as the
        /// synchronous setter.
        /// </summary>
        public async Task SetContactMailFlowSettingsAsync(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            ApiResponse res = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetContactMailFlowSettings"), new { accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication }, true, default(CancellationToken));
            if (!res.IsSuccess)
            {
                throw res.GetException();
            }
        }

        #endregion

        #region Distribution lists
        //CreateDistributionList

        public void CreateDistributionList(string organizationId, string organizationDistinguishedName, string displayName, string accountName, string name, string domain, string[] managedBy, string[] addressLists, ImportInfo importInfo)
        {
            ApiResponse res = AsyncHelpers.RunSync(delegate
            {
                // All nine arguments, including importInfo and the managedBy and addressLists
                // arrays, travel in one body object. The field names follow the parameter names,
                // so the parameter list and what the server expects must stay matched.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateDistributionList"), new { organizationId, organizationDistinguishedName, displayName, accountName, name, domain, managedBy, addressLists, importInfo }, true, default(CancellationToken));
            });
            if (!res.IsSuccess)
            {
                throw res.GetException();
            }
        }

        /// <summary>
        /// Mirrors CreateDistributionList argument for argument. A change to the body shape has to
        /// be made in both places.
        /// </summary>
        public async Task CreateDistributionListAsync(string organizationId, string organizationDistinguishedName, string displayName, string accountName, string name, string domain, string[] managedBy, string[] addressLists, ImportInfo importInfo)
        {
            ApiResponse res = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateDistributionList"), new { organizationId, organizationDistinguishedName, displayName, accountName, name, domain, managedBy, addressLists, importInfo }, true, default(CancellationToken));
            if (!res.IsSuccess)
            {
                throw res.GetException();
            }
        }

        // DeleteDistributionList

        public void DeleteDistributionList(string accountName)
        {
            ApiResponse response = AsyncHelpers.RunSync(delegate
            {
                // As with the contact getter, only the account name is posted as the raw body; no
                // organization identifier goes with it.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/DeleteDistributionList"), accountName, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async counterpart of DeleteDistributionList, with the same bare-string body. Failure
        /// surfaces as the thrown exception from GetException rather than as a faulted task result
        /// value.
        /// </summary>
        public async Task DeleteDistributionListAsync(string accountName)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/DeleteDistributionList"), accountName, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        // GetDistributionListGeneralSettings

        public ExchangeDistributionList GetDistributionListGeneralSettings(string accountName)
        {
            ApiResponse<ExchangeDistributionList> response = AsyncHelpers.RunSync(delegate
            {
                // The general, mail-flow and permissions getters all return
                // ExchangeDistributionList. Which of its members get filled is decided by the
                // server for each route, not by this proxy.
                return SendPostRequestAsync<ExchangeDistributionList, object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListGeneralSettings"), accountName, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<ExchangeDistributionList> GetDistributionListGeneralSettingsAsync(string accountName)
        {
            ApiResponse<ExchangeDistributionList> response = await SendPostRequestAsync<ExchangeDistributionList, object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListGeneralSettings"), accountName, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // SetDistributionListGeneralSettings

        public void SetDistributionListGeneralSettings(string accountName, string displayName, bool hideFromAddressBook, ExchangeAccount[] managedBy, ExchangeAccount[] members, string notes, string[] addressLists)
        {
            ApiResponse response = AsyncHelpers.RunSync(delegate
            {
                // Here managedBy and members are ExchangeAccount arrays, whereas
                // CreateDistributionList takes managedBy as string[]. The body carries whichever
                // objects are passed, so the two routes expect differently shaped managedBy
                // fields.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListGeneralSettings"), new { accountName, displayName, hideFromAddressBook, managedBy, members, notes, addressLists }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends the same seven named fields as the synchronous setter. hideFromAddressBook is a
        /// plain bool, so it is always present in the body, even when false.
        /// </summary>
        public async Task SetDistributionListGeneralSettingsAsync(string accountName, string displayName, bool hideFromAddressBook, ExchangeAccount[] managedBy, ExchangeAccount[] members, string notes, string[] addressLists)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListGeneralSettings"), new { accountName, displayName, hideFromAddressBook, managedBy, members, notes, addressLists }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        // GetDistributionListMailFlowSettings

        public ExchangeDistributionList GetDistributionListMailFlowSettings(string accountName)
        {
            ApiResponse<ExchangeDistributionList> response = AsyncHelpers.RunSync(delegate
            {
                // Same bare-accountName body as the general-settings getter; only the route
                // differs, and that route decides which mail-flow data comes back.
                return SendPostRequestAsync<ExchangeDistributionList, object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListMailFlowSettings"), accountName, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<ExchangeDistributionList> GetDistributionListMailFlowSettingsAsync(string accountName)
        {
            ApiResponse<ExchangeDistributionList> response = await SendPostRequestAsync<ExchangeDistributionList, object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListMailFlowSettings"), accountName, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // SetDistributionListMailFlowSettings

        public void SetDistributionListMailFlowSettings(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication, string[] addressLists)
        {
            ApiResponse response = AsyncHelpers.RunSync(delegate
            {
                // The body matches SetContactMailFlowSettings plus an addressLists field. For
                // example, two accept accounts, no reject accounts and true go out as
                // acceptAccounts with two entries, an empty or null rejectAccounts, and
                // requireSenderAuthentication true.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListMailFlowSettings"), new { accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication, addressLists }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of SetDistributionListMailFlowSettings; its anonymous object must list the
        /// same five fields for the server to read it the same way.
        /// </summary>
        public async Task SetDistributionListMailFlowSettingsAsync(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication, string[] addressLists)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListMailFlowSettings"), new { accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication, addressLists }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        // GetDistributionListEmailAddresses

        public ExchangeEmailAddress[] GetDistributionListEmailAddresses(string accountName)
        {
            ApiResponse<ExchangeEmailAddress[]> response = AsyncHelpers.RunSync(delegate
            {
                // Returns whatever array the response holds. The array may be empty, and this
                // method adds no null check, so callers that iterate it should allow for both
                // cases.
                return SendPostRequestAsync<ExchangeEmailAddress[], object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListEmailAddresses"), accountName, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<ExchangeEmailAddress[]> GetDistributionListEmailAddressesAsync(string accountName)
        {
            ApiResponse<ExchangeEmailAddress[]> response = await SendPostRequestAsync<ExchangeEmailAddress[], object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListEmailAddresses"), accountName, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // SetDistributionListEmailAddresses

        public void SetDistributionListEmailAddresses(string accountName, string[] emailAddresses, string[] addressLists)
        {
            ApiResponse response = AsyncHelpers.RunSync(delegate
            {
                // The whole emailAddresses array goes in one request alongside addressLists. The
                // server receives the full set at once, not one address per call.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListEmailAddresses"), new { accountName, emailAddresses, addressLists }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task SetDistributionListEmailAddressesAsync(string accountName, string[] emailAddresses, string[] addressLists)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListEmailAddresses"), new { accountName, emailAddresses, addressLists }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        // SetDistributionListPrimaryEmailAddress

        public void SetDistributionListPrimaryEmailAddress(string accountName, string emailAddress, string[] addressLists)
        {
            ApiResponse response = AsyncHelpers.RunSync(delegate
            {
                // Takes a single emailAddress string rather than an array. This sets it apart from
                // SetDistributionListEmailAddresses, even though both routes also carry
                // addressLists.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListPrimaryEmailAddress"), new { accountName, emailAddress, addressLists }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task SetDistributionListPrimaryEmailAddressAsync(string accountName, string emailAddress, string[] addressLists)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListPrimaryEmailAddress"), new { accountName, emailAddress, addressLists }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        // SetDistributionListPermissions

        public void SetDistributionListPermissions(string organizationId, string accountName, string[] sendAsAccounts, string[] sendOnBehalfAccounts, string[] addressLists)
        {
            ApiResponse response = AsyncHelpers.RunSync(delegate
            {
                // organizationId is sent alongside accountName because this route, unlike the
                // other distribution-list setters, takes it. sendAsAccounts and
                // sendOnBehalfAccounts are separate arrays, so each permission kind is sent on its
                // own.
                return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListPermissions"), new { organizationId, accountName, sendAsAccounts, sendOnBehalfAccounts, addressLists }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task SetDistributionListPermissionsAsync(string organizationId, string accountName, string[] sendAsAccounts, string[] sendOnBehalfAccounts, string[] addressLists)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetDistributionListPermissions"), new { organizationId, accountName, sendAsAccounts, sendOnBehalfAccounts, addressLists }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        // GetDistributionListPermissions

        public ExchangeDistributionList GetDistributionListPermissions(string organizationId, string accountName)
        {
            ApiResponse<ExchangeDistributionList> response = AsyncHelpers.RunSync(delegate
            {
                // Unlike the other distribution-list getters, this one wraps organizationId and
                // accountName in an object. The endpoint therefore receives two named fields
                // rather than a bare string.
                return SendPostRequestAsync<ExchangeDistributionList, object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListPermissions"), new { organizationId, accountName }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<ExchangeDistributionList> GetDistributionListPermissionsAsync(string organizationId, string accountName)
        {
            ApiResponse<ExchangeDistributionList> response = await SendPostRequestAsync<ExchangeDistributionList, object>(EnviromentHelper.GetUri("ExchangeServer/GetDistributionListPermissions"), new { organizationId, accountName }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
        #endregion


        #region Email-Disclaimers

        // SetDisclaimer

        public int SetDisclaimer(string organizationDistinguishedName, string name, string text, string organizationId)
        {
            ApiResponse<int> response = AsyncHelpers.RunSync(delegate
            {
                // The int result is passed back without being interpreted; what the number means
                // is decided by the server. The text argument goes in the body as given, with no
                // length or content check here.
                return SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/SetDisclaimer"), new { organizationDistinguishedName, name, text, organizationId }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<int> SetDisclaimerAsync(string organizationDistinguishedName, string name, string text, string organizationId)
        {
            // Same four-field body as SetDisclaimer. The int from Data is returned only after
            // IsSuccess has been confirmed.
            ApiResponse<int> response = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/SetDisclaimer"), new { organizationDistinguishedName, name, text, organizationId }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // RemoveDisclaimer

        public int RemoveDisclaimer(string name, string organizationId)
        {
            ApiResponse<int> response = AsyncHelpers.RunSync(delegate
            {
                // Sends the disclaimer name with organizationId. Because the body holds only these
                // two fields, the server has nothing else to tell disclaimers apart by.
                return SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveDisclaimer"), new { name, organizationId }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<int> RemoveDisclaimerAsync(string name, string organizationId)
        {
            ApiResponse<int> response = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveDisclaimer"), new { name, organizationId }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // AddDisclamerMember

        public int AddDisclamerMember(string name, string member, string organizationId)
        {
            ApiResponse<int> response = AsyncHelpers.RunSync(delegate
            {
                // name selects the disclaimer and member is a single string, so adding several
                // members takes one call each.
                return SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/AddDisclamerMember"), new { name, member, organizationId }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<int> AddDisclamerMemberAsync(string name, string member, string organizationId)
        {
            ApiResponse<int> response = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/AddDisclamerMember"), new { name, member, organizationId }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // RemoveDisclamerMember

        public int RemoveDisclamerMember(string name, string member, string organizationId)
        {
            ApiResponse<int> response = AsyncHelpers.RunSync(delegate
            {
                // Same three-field body shape as AddDisclamerMember, sent to its own route, so the
                // two differ only in the endpoint name.
                return SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveDisclamerMember"), new { name, member, organizationId }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<int> RemoveDisclamerMemberAsync(string name, string member, string organizationId)
        {
            ApiResponse<int> response = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveDisclamerMember"), new { name, member, organizationId }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        // RenameDisclamer

        public int RenameDisclamer(string name, string newName, string organizationId)
        {
            ApiResponse<int> response = AsyncHelpers.RunSync(delegate
            {
                // Sends the old name and newName together in a single request, so the server
                // receives both values in one call.
                return SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/RenameDisclamer"), new { name, newName, organizationId }, true, default(CancellationToken));
            });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        public async Task<int> RenameDisclamerAsync(string name, string newName, string organizationId)
        {
            ApiResponse<int> response = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("ExchangeServer/RenameDisclamer"), new { name, newName, organizationId }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
        #endregion

        #region Public Folders

        public void CreatePublicFolder(string organizationDistinguishedName, string organizationId, string securityGroup, string parentFolder, string folderName, bool mailEnabled, string accountName, string name, string domain)
        {
            // Written as a lambda instead of an anonymous delegate, which behaves the same here.
            // All nine arguments, including the mailEnabled flag and the accountName, name and
            // domain fields, go into one body object.
            ApiResponse apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreatePublicFolder"), new { organizationDistinguishedName, organizationId, securityGroup, parentFolder, folderName, mailEnabled, accountName, name, domain }, true, default(CancellationToken)));
            if (!apiResponse.IsSuccess)
            {
                // With no Data to return, a failed creation is reported only by this thrown
                // exception.
                throw apiResponse.GetException();
            }
        }
        #endregion
    }
}
