/*
 * Exposes the server's AutoDiscovery endpoints as client calls, each in a blocking and an
 * awaitable form. Every method builds its URL by passing an "AutoDiscovery/<action>" path to
 * EnviromentHelper.GetUri and posts a body through the inherited SendPostRequestAsync. It then
 * checks IsSuccess: on failure it throws the exception from response.GetException, otherwise it
 * returns response.Data. Only IsInstalled sends a caller value, the provider name; the other calls
 * post a new NoArgsRequest. The synchronous variants run a local SendAsync through
 * AsyncHelpers.RunSync, so each sync and async pair hits the same endpoint with the same
 * arguments.
 */
namespace TalleRex.Core.Server.Client;

using System;
using System.Threading.Tasks;

using Base.BaseProxy.Base;
using Base.BaseProxy.Base.Models;
using Base.BaseProxy.Helpers;


#pragma warning disable CS0067


public partial class AutoDiscoveryProxy :   ServiceProxy
{
    /// <summary>
    /// Posts providerName itself as the request body, typed as object, and returns the BoolResult
    /// that comes back for it.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.BoolResult IsInstalled(System.String providerName)
    {
 
        // SendAsync is a local function declared just below; C# allows calling it before its
        // declaration, and RunSync hands its ApiResponse back to this synchronous method.
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse<TalleRex.Providers.Base.ResultObjects.BoolResult>> SendAsync()
        {
            return await this.SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.BoolResult, object>(this.EnviromentHelper.GetUri("AutoDiscovery/IsInstalled"),  providerName, true);
        }
        // A failed response becomes a thrown exception rather than a return value, so callers
        // never receive Data from an unsuccessful call.
        if (!response.IsSuccess)
            throw response.GetException();

        // Only reached when IsSuccess is true, so Data is returned without further checks.
        return response.Data;

        
    }
    // Async version
    public async Task<TalleRex.Providers.Base.ResultObjects.BoolResult> IsInstalledAsync(System.String providerName)
    {
        
        // Same endpoint and body as IsInstalled, but awaited instead of run synchronously.
        var response = await this.SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.BoolResult, object>(this.EnviromentHelper.GetUri("AutoDiscovery/IsInstalled"),  providerName, true);
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    public System.String  GetServerVersion()
    {
 
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse<System.String>> SendAsync()
        {
            // Endpoints without parameters still post a fresh NoArgsRequest as the body.
            return await this.SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerVersion"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        }
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;

        
    }
    // Async version
    public async Task<System.String > GetServerVersionAsync()
    {
        
        var response = await this.SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerVersion"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Returns the response deserialized as a ServerConnectionInfoInstance.
    /// </summary>
    public TalleRex.Base.Core.Web.ServerConnectionInfoInstance  GetServerInfo()
    {
 
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse<TalleRex.Base.Core.Web.ServerConnectionInfoInstance>> SendAsync()
        {
            return await this.SendPostRequestAsync<TalleRex.Base.Core.Web.ServerConnectionInfoInstance, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerInfo"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        }
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;

        
    }
    // Async version
    public async Task<TalleRex.Base.Core.Web.ServerConnectionInfoInstance > GetServerInfoAsync()
    {
        
        var response = await this.SendPostRequestAsync<TalleRex.Base.Core.Web.ServerConnectionInfoInstance, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerInfo"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    public System.String  GetServerSID()
    {
 
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse<System.String>> SendAsync()
        {
            return await this.SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerSID"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        }
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;

        
    }
    // Async version
    public async Task<System.String > GetServerSIDAsync()
    {
        
        var response = await this.SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerSID"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// The result type is a nullable Guid, so Data can be null even when the call succeeds.
    /// </summary>
    public System.Nullable<System.Guid>  GetServerGuid()
    {
 
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse<System.Nullable<System.Guid>>> SendAsync()
        {
            return await this.SendPostRequestAsync<System.Nullable<System.Guid>, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerGuid"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        }
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;

        
    }
    // Async version
    public async Task<System.Nullable<System.Guid> > GetServerGuidAsync()
    {
        
        var response = await this.SendPostRequestAsync<System.Nullable<System.Guid>, object>(this.EnviromentHelper.GetUri("AutoDiscovery/GetServerGuid"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    public System.Boolean  IsAzure()
    {
 
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse<System.Boolean>> SendAsync()
        {
            return await this.SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("AutoDiscovery/IsAzure"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        }
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;

        
    }
    // Async version
    public async Task<System.Boolean > IsAzureAsync()
    {
        
        // Awaitable counterpart of IsAzure; a failure surfaces as an exception thrown after the
        // await.
        var response = await this.SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("AutoDiscovery/IsAzure"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Returns nothing: the call either completes or throws the response's exception.
    /// </summary>
    public void  AuthenticationCheck()
    {
 
        var response = AsyncHelpers.RunSync(() => SendAsync()); 
        async Task<ApiResponse> SendAsync()
        {
            // Uses the SendPostRequestAsync overload without a result type, which yields a plain
            // ApiResponse with no Data to read.
            return await this.SendPostRequestAsync<AutoDiscoveryProxy.NoArgsRequest>(this.EnviromentHelper.GetUri("AutoDiscovery/AuthenticationCheck"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        }
        if (!response.IsSuccess)
            throw response.GetException();

        
    }
    // Async version
    public async Task AuthenticationCheckAsync()
    {
        
        // NoArgsRequest here is the same nested type, written without the AutoDiscoveryProxy
        // qualifier used elsewhere.
        var response = await this.SendPostRequestAsync<NoArgsRequest>(this.EnviromentHelper.GetUri("AutoDiscovery/AuthenticationCheck"),  new AutoDiscoveryProxy.NoArgsRequest(), true);
        if (!response.IsSuccess)
            throw response.GetException();
    }


}
