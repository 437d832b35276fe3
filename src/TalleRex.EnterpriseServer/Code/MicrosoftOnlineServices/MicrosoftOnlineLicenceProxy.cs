using System;
using System.Threading;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The proxy of TalleRex.Core.Server.Client with the two licence routes that Core.Server's Microsoft Online controller holds and the
/// proxy lacks (taking a licence off a user, swapping one for another), sent as its other calls are: one POST with
/// the arguments as named fields.
/// </summary>
public class MicrosoftOnlineLicenceProxy : MicrosoftOnlineServicesProxy
{
    public void RemoveLicenseFromUserBySkuId(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveLicenseFromUserBySkuId"),
            new { userPrincipalName, azureObjectId, o365Settings, skuId }));
        if (!response.IsSuccess)
            throw response.GetException();
    }

    public Guid ChangeUserLicenseBySkuId(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, Guid skuIdToAdd, Guid skuIdToRemove)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Guid, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangeUserLicenseBySkuId"),
            new { userPrincipalName, azureObjectId, settings, skuIdToAdd, skuIdToRemove }, true, default(CancellationToken)));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
    }

    public Guid ChangeUserLicense(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings,
        TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offerToAdd, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer offerToRemove)
    {
        var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<Guid, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangeUserLicense"),
            new { userPrincipalName, azureObjectId, settings, offerToAdd, offerToRemove }, true, default(CancellationToken)));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
    }
}
