/*
 * Wraps a remote MicrosoftOnlineServices service so that callers can invoke its operations as
 * ordinary methods on a proxy. Each method packs its arguments into an anonymous object and POSTs
 * it through the inherited SendPostRequestAsync to a route built by EnviromentHelper.GetUri from a
 * fixed "MicrosoftOnlineServices/..." path. Every operation except AssignLicenseToUsers comes as a
 * pair. The blocking form wraps the same call in AsyncHelpers.RunSync, and the awaitable form uses
 * await. Each method checks IsSuccess on the response and throws the exception the response builds
 * when the call fails. Otherwise it returns Data or simply returns. The methods share no state of
 * their own, so calls are independent and can happen in any order.
 */
namespace TalleRex.Core.Server.Client;

using System;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Client proxy class for MicrosoftOnlineServices
/// </summary>
#region Class : MicrosoftOnlineServicesProxy

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    
    
    /// <summary>
    /// Has no blocking counterpart, unlike every other operation here. The whole users array and a
    /// single offer travel in one request, so one response reports on all of them through the
    /// BulkAssignResult. Passing default(CancellationToken) means a caller cannot cancel the
    /// request once it has started.
    /// </summary>
    public async Task<BulkAssignResult> AssignLicenseToUsersAsync(OrganizationUser[] users, OrganizationO365Settings settings, O365Offer offer)
    {
        // The property names of the anonymous object, not the parameter names, are the keys the
        // payload carries. Renaming a property changes what the route receives, even though the
        // parameter on the left of each assignment would compile unchanged.
        ApiResponse<BulkAssignResult> apiResult = await SendPostRequestAsync<BulkAssignResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignLicenseToUsers"), new
        {
            users = users,
            settings = settings,
            offer = offer,
        }, true, default(CancellationToken));
        // A failed response is turned into a thrown exception via GetException, so callers never
        // see an unsuccessful ApiResponse.
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        // Data is returned without further checks. A successful response with null Data therefore
        // reaches the caller as null rather than as an error.
        return apiResult.Data;
    }
    
    /// <summary>
    /// This blocking variant sends the same payload to the same route as
    /// GetADUsersFromAADUsersAsync. A change to the route or to the payload keys has to be made in
    /// both methods, or the two forms will diverge.
    /// </summary>
    public OrganizationUser[] GetADUsersFromAADUsers(OrganizationO365Settings o365Settings, OrganizationUser[] users)
    {
        // The lambda hands RunSync a function that starts the request, and RunSync holds the
        // calling thread until the task finishes and yields the ApiResponse.
        ApiResponse<OrganizationUser[]> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetADUsersFromAADUsers"), new
            {
                o365Settings = o365Settings,
                users = users,
            }, true, default(CancellationToken));
        });
        // The blocking and awaitable forms apply the same failure rule, so switching between them
        // does not change error handling.
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaits the POST instead of blocking, otherwise identical to GetADUsersFromAADUsers,
    /// including the payload keys o365Settings and users.
    /// </summary>
    public async Task<OrganizationUser[]> GetADUsersFromAADUsersAsync(OrganizationO365Settings o365Settings, OrganizationUser[] users)
    {
        ApiResponse<OrganizationUser[]> apiResult = await SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetADUsersFromAADUsers"), new
        {
            o365Settings = o365Settings,
            users = users,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Sends both user objects together with the principal name and object id of the user and of
    /// the manager in one request. The syncImmutableId flag is forwarded unchanged. Nothing is
    /// returned, so success is known only by the absence of an exception.
    /// </summary>
    public void SyncUserAttributesFromOrgUser(OrganizationUser orgUser, OrganizationUser adUser, string userPrincipalName, string azureObjectId, string managerPrincipalName, string managerAzureObjectId, OrganizationO365Settings o365Settings, bool syncImmutableId)
    {
        // The non-generic SendPostRequestAsync yields a plain ApiResponse without Data, so only
        // IsSuccess is inspected.
        ApiResponse apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserAttributesFromOrgUser"), new
            {
                orgUser = orgUser,
                adUser = adUser,
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                managerPrincipalName = managerPrincipalName,
                managerAzureObjectId = managerAzureObjectId,
                o365Settings = o365Settings,
                syncImmutableId = syncImmutableId,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Awaitable twin of SyncUserAttributesFromOrgUser. Its eight payload keys must stay identical
    /// to those in the blocking form.
    /// </summary>
    public async Task SyncUserAttributesFromOrgUserAsync(OrganizationUser orgUser, OrganizationUser adUser, string userPrincipalName, string azureObjectId, string managerPrincipalName, string managerAzureObjectId, OrganizationO365Settings o365Settings, bool syncImmutableId)
    {
        ApiResponse apiResult = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserAttributesFromOrgUser"), new
        {
            orgUser = orgUser,
            adUser = adUser,
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            managerPrincipalName = managerPrincipalName,
            managerAzureObjectId = managerAzureObjectId,
            o365Settings = o365Settings,
            syncImmutableId = syncImmutableId,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// The photo byte array is placed in the payload as it is, next to the settings and both user
    /// identifiers. This method does not inspect or resize it.
    /// </summary>
    public void UpdateUserThumbnailPhoto(OrganizationO365Settings settings, string objectId, string userPrincipalName, byte[] photo)
    {
        // Blocks until the upload request completes, so a large photo holds the calling thread for
        // the whole round trip.
        ApiResponse apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserThumbnailPhoto"), new
            {
                settings = settings,
                objectId = objectId,
                userPrincipalName = userPrincipalName,
                photo = photo,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Awaitable form of UpdateUserThumbnailPhoto, sending the same four keys to the same route.
    /// </summary>
    public async Task UpdateUserThumbnailPhotoAsync(OrganizationO365Settings settings, string objectId, string userPrincipalName, byte[] photo)
    {
        ApiResponse apiResult = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateUserThumbnailPhoto"), new
        {
            settings = settings,
            objectId = objectId,
            userPrincipalName = userPrincipalName,
            photo = photo,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Returns the byte array from Data directly. An empty or null array on a successful response
    /// is passed back unchanged, so callers must handle both themselves.
    /// </summary>
    public byte[] GetUserThumbnailPhoto(OrganizationO365Settings settings, string objectId, string userPrincipalName)
    {
        ApiResponse<byte[]> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserThumbnailPhoto"), new
            {
                settings = settings,
                objectId = objectId,
                userPrincipalName = userPrincipalName,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of GetUserThumbnailPhoto, with the same three payload keys and the same
    /// return rule.
    /// </summary>
    public async Task<byte[]> GetUserThumbnailPhotoAsync(OrganizationO365Settings settings, string objectId, string userPrincipalName)
    {
        ApiResponse<byte[]> apiResult = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserThumbnailPhoto"), new
        {
            settings = settings,
            objectId = objectId,
            userPrincipalName = userPrincipalName,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Sends one attribute, mobilePhone, for the user identified by both userPrincipalName and
    /// azureObjectId. Both identifiers always go in the payload, even when one of them is null.
    /// </summary>
    public void SyncUserMobilePhone(OrganizationO365Settings o365Settings, string userPrincipalName, string azureObjectId, string mobilePhone)
    {
        ApiResponse apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserMobilePhone"), new
            {
                o365Settings = o365Settings,
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                mobilePhone = mobilePhone,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Awaitable form of SyncUserMobilePhone, sending the same payload.
    /// </summary>
    public async Task SyncUserMobilePhoneAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string azureObjectId, string mobilePhone)
    {
        ApiResponse apiResult = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserMobilePhone"), new
        {
            o365Settings = o365Settings,
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            mobilePhone = mobilePhone,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Follows the same single-attribute pattern as SyncUserMobilePhone, with office as the only
    /// value sent.
    /// </summary>
    public void SyncUserOffice(OrganizationO365Settings o365Settings, string userPrincipalName, string azureObjectId, string office)
    {
        ApiResponse apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserOffice"), new
            {
                o365Settings = o365Settings,
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                office = office,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Awaitable form of SyncUserOffice, sending the same payload.
    /// </summary>
    public async Task SyncUserOfficeAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string azureObjectId, string office)
    {
        ApiResponse apiResult = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncUserOffice"), new
        {
            o365Settings = o365Settings,
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            office = office,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Sends the AD user object together with the user's identifiers and returns the string found
    /// in Data on success.
    /// </summary>
    public string SetAadUserLocationAttributes(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, OrganizationUser adUser)
    {
        ApiResponse<string> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAadUserLocationAttributes"), new
            {
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                o365Settings = o365Settings,
                adUser = adUser,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of SetAadUserLocationAttributes, with the same payload keys.
    /// </summary>
    public async Task<string> SetAadUserLocationAttributesAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, OrganizationUser adUser)
    {
        ApiResponse<string> apiResult = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAadUserLocationAttributes"), new
        {
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            o365Settings = o365Settings,
            adUser = adUser,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Sends both offerToAdd and offerToRemove in a single request and returns the Guid from Data.
    /// A failure throws, so no partial result is returned to the caller.
    /// </summary>
    public Guid ChangeUserLicense(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, O365Offer offerToAdd, O365Offer offerToRemove)
    {
        // Guid is a value type, so a successful response whose Data was never set still yields a
        // Guid rather than null.
        ApiResponse<Guid> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<Guid, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangeUserLicense"), new
            {
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                settings = settings,
                offerToAdd = offerToAdd,
                offerToRemove = offerToRemove,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of ChangeUserLicense, with the same five payload keys.
    /// </summary>
    public async Task<Guid> ChangeUserLicenseAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, O365Offer offerToAdd, O365Offer offerToRemove)
    {
        ApiResponse<Guid> apiResult = await SendPostRequestAsync<Guid, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangeUserLicense"), new
        {
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            settings = settings,
            offerToAdd = offerToAdd,
            offerToRemove = offerToRemove,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Returns the identifier as a string. RemoveLicenseFromUserBySkuId and
    /// ChangeUserLicenseBySkuId take a Guid, so a caller chaining them has to convert it first. For
    /// example, GetProductSkuId(settings, offer) posts o365Settings and offer to
    /// "MicrosoftOnlineServices/GetProductSkuId" and returns Data on success.
    /// </summary>
    public string GetProductSkuId(OrganizationO365Settings o365Settings, O365Offer offer)
    {
        ApiResponse<string> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetProductSkuId"), new
            {
                o365Settings = o365Settings,
                offer = offer,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of GetProductSkuId, with the same two payload keys.
    /// </summary>
    public async Task<string> GetProductSkuIdAsync(OrganizationO365Settings o365Settings, O365Offer offer)
    {
        ApiResponse<string> apiResult = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetProductSkuId"), new
        {
            o365Settings = o365Settings,
            offer = offer,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Identifies the license by a Guid rather than an O365Offer and returns nothing, so success is
    /// known only by the absence of an exception.
    /// </summary>
    public void RemoveLicenseFromUserBySkuId(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
    {
        ApiResponse apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveLicenseFromUserBySkuId"), new
            {
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                o365Settings = o365Settings,
                skuId = skuId,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// Awaitable form of RemoveLicenseFromUserBySkuId.
    /// </summary>
    public async Task RemoveLicenseFromUserBySkuIdAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
    {
        ApiResponse apiResult = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveLicenseFromUserBySkuId"), new
        {
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            o365Settings = o365Settings,
            skuId = skuId,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
    }
    
    /// <summary>
    /// This is the SKU-id counterpart of ChangeUserLicense. Both Guids are value types, so they are
    /// always present in the payload and cannot be omitted.
    /// </summary>
    public Guid ChangeUserLicenseBySkuId(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, Guid skuIdToAdd, Guid skuIdToRemove)
    {
        ApiResponse<Guid> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<Guid, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangeUserLicenseBySkuId"), new
            {
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                settings = settings,
                skuIdToAdd = skuIdToAdd,
                skuIdToRemove = skuIdToRemove,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of ChangeUserLicenseBySkuId, returning the Guid from Data.
    /// </summary>
    public async Task<Guid> ChangeUserLicenseBySkuIdAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, Guid skuIdToAdd, Guid skuIdToRemove)
    {
        ApiResponse<Guid> apiResult = await SendPostRequestAsync<Guid, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangeUserLicenseBySkuId"), new
        {
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            settings = settings,
            skuIdToAdd = skuIdToAdd,
            skuIdToRemove = skuIdToRemove,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Takes the same parameters as GetUserO365LicensesSimple and returns the same array type. The
    /// two methods differ only in the route they post to.
    /// </summary>
    public O365UserLicense[] GetUserO365LicensesExtra(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings)
    {
        ApiResponse<O365UserLicense[]> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<O365UserLicense[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365LicensesExtra"), new
            {
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                orgSettings = orgSettings,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of GetUserO365LicensesExtra. Note that its settings key is orgSettings rather
    /// than o365Settings.
    /// </summary>
    public async Task<O365UserLicense[]> GetUserO365LicensesExtraAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings)
    {
        ApiResponse<O365UserLicense[]> apiResult = await SendPostRequestAsync<O365UserLicense[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365LicensesExtra"), new
        {
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            orgSettings = orgSettings,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Posts to the GetUserO365LicensesSimple route with the same three payload keys as the Extra
    /// variant.
    /// </summary>
    public O365UserLicense[] GetUserO365LicensesSimple(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings)
    {
        ApiResponse<O365UserLicense[]> apiResult = AsyncHelpers.RunSync(() => 
        {
            return SendPostRequestAsync<O365UserLicense[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365LicensesSimple"), new
            {
                userPrincipalName = userPrincipalName,
                azureObjectId = azureObjectId,
                orgSettings = orgSettings,
            }, true, default(CancellationToken));
        });
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
    
    /// <summary>
    /// Awaitable form of GetUserO365LicensesSimple. The array in Data is returned without being
    /// checked for null or for being empty.
    /// </summary>
    public async Task<O365UserLicense[]> GetUserO365LicensesSimpleAsync(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings)
    {
        ApiResponse<O365UserLicense[]> apiResult = await SendPostRequestAsync<O365UserLicense[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserO365LicensesSimple"), new
        {
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            orgSettings = orgSettings,
        }, true, default(CancellationToken));
        if ((apiResult.IsSuccess == false)) 
        {
            throw apiResult.GetException();
        }
        return apiResult.Data;
    }
}

#endregion
