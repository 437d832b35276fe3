/*
 * Client-side wrapper for a remote statistics service that manages servers and sites. Each
 * operation comes as a blocking method and an awaitable twin, and both post to the same
 * "StatisticsServer/..." route resolved by EnviromentHelper.GetUri. Every request goes through the
 * inherited SendPostRequestAsync with the same trailing arguments, true and default. A response
 * whose IsSuccess is false is never handed back: GetException turns it into an exception that is
 * thrown to the caller. When changing a route or payload, edit both members of the pair so they
 * stay in step.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Statistics;

namespace TalleRex.Core.Server.Client;

public class StatisticsServerProxy : ServiceProxy
{
    /// <summary>
    /// This query takes no input, so an empty anonymous object is posted as the body.
    /// </summary>
    public StatsServer[] GetServers()
    {
        // RunSync runs the asynchronous request and hands its response back to this synchronous
        // caller.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<StatsServer[], object>(EnviromentHelper.GetUri("StatisticsServer/GetServers"), new { }, true, default));
        if (!response.IsSuccess)
            throw response.GetException();
     
        // The null-forgiving operator only silences the compiler, so a successful response without
        // data still returns null despite the non-nullable return type.
        return response.Data!;
    }
    
    public async Task<StatsServer[]> GetServersAsync()
    {
        var response = await SendPostRequestAsync<StatsServer[], object>(EnviromentHelper.GetUri("StatisticsServer/GetServers"), new { }, true, default);
        
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
    
    /// <summary>
    /// The bare siteName string is posted as the whole request body rather than being wrapped in an
    /// object.
    /// </summary>
    public string GetSiteId(string siteName)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("StatisticsServer/GetSiteId"), siteName, true, default));
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
    public async Task<string> GetSiteIdAsync(string siteName)
    {
        var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("StatisticsServer/GetSiteId"), siteName, true, default);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
    
    /// <summary>
    /// Unlike GetServers, this returns only strings, with no StatsSite details.
    /// </summary>
    public string[] GetSites()
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("StatisticsServer/GetSites"), new { }, true, default));
        if (!response.IsSuccess)
            throw response.GetException();
     
        return response.Data!;
    }
    
    public async Task<string[]> GetSitesAsync()
    {
        var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("StatisticsServer/GetSites"), new { }, true, default);
        
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

    /// <summary>
    /// The bare siteId string is posted as the body, the same way GetSiteId sends siteName.
    /// </summary>
    public StatsSite GetSite(string siteId)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<StatsSite, object>(EnviromentHelper.GetUri("StatisticsServer/GetSite"), siteId, true, default));
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
    
    public async Task<StatsSite> GetSiteAsync(string siteId)
    {
        var response = await SendPostRequestAsync<StatsSite, object>(EnviromentHelper.GetUri("StatisticsServer/GetSite"), siteId, true, default);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
    
    /// <summary>
    /// Returns whatever string the server sends back for the newly added site.
    /// </summary>
    public string AddSite(StatsSite site)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("StatisticsServer/AddSite"), site, true, default));
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }
    
    public async Task<string> AddSiteAsync(StatsSite site)
    {
        var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("StatisticsServer/AddSite"), site, true, default);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data!;
    }

    /// <summary>
    /// This uses the overload with one type argument, whose response is read only for IsSuccess, so
    /// nothing is returned.
    /// </summary>
    public void UpdateSite(StatsSite site)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<StatsSite>(EnviromentHelper.GetUri("StatisticsServer/UpdateSite"), site, true, default));
        if (!response.IsSuccess)
            throw response.GetException();
    }
    
    public async Task UpdateSiteAsync(StatsSite site)
    {
        var response = await SendPostRequestAsync<StatsSite>(EnviromentHelper.GetUri("StatisticsServer/UpdateSite"), site, true, default);

        if (!response.IsSuccess)
            throw response.GetException();
    }

    /// <summary>
    /// The bare siteId string is the body, and success is reported only by the absence of an
    /// exception.
    /// </summary>
    public void DeleteSite(string siteId)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(EnviromentHelper.GetUri("StatisticsServer/DeleteSite"), siteId, true, default));
        if (!response.IsSuccess)
            throw response.GetException();
    }
    
    /// <summary>
    /// A failed delete surfaces as the exception thrown from the awaited task.
    /// </summary>
    public async Task DeleteSiteAsync(string siteId)
    {
        var response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("StatisticsServer/DeleteSite"), siteId, true, default);

        if (!response.IsSuccess)
            throw response.GetException();
    }
}
