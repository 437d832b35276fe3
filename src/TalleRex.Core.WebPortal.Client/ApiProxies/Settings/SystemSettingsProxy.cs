/*
 * Client proxy for ISystemSettingsController. It checks whether IP geolocation is enabled, fetches
 * stored geolocation data for an external IP, gets an Azure Maps token, runs the client IP filter
 * check and reads a dashboard warning percentage. Each sends a POST under Settings/SystemSettings,
 * with an empty object when there is nothing to send. Calls whose result may be absent go through
 * PostNullable, and the rest use Post. Every call has a second overload that forwards an optional
 * cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

#nullable enable
public class SystemSettingsProxy : ProxyBase<ISystemSettingsController>, ISystemSettingsController
{
    public SystemSettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// No argument is sent; only the bool result is returned.
    /// </summary>
    public async Task<bool> CheckIfIpGeolocationApiEnabled()
    {
        return await this.Post<bool>("Settings/SystemSettings/CheckIfIpGeolocationApiEnabled", new { });
    }

    public async Task<bool> CheckIfIpGeolocationApiEnabled(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<bool>("Settings/SystemSettings/CheckIfIpGeolocationApiEnabled", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The external IP string is the whole body, and PostNullable is used to match the nullable
    /// result type.
    /// </summary>
    public async Task<IpGeolocationDataUi?> GetIpGeolocationDataFromDb(string externalIp)
    {
        return await this.PostNullable<IpGeolocationDataUi>("Settings/SystemSettings/GetIpGeolocationDataFromDb", externalIp);
    }

    public async Task<IpGeolocationDataUi?> GetIpGeolocationDataFromDb(string externalIp, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.PostNullable<IpGeolocationDataUi>("Settings/SystemSettings/GetIpGeolocationDataFromDb", externalIp, cancellationToken, timeout);
    }

    /// <summary>
    /// Also goes through PostNullable, so a caller must check for null before using the token.
    /// </summary>
    public async Task<AzureMapsTokenUi?> GetAzureMapsToken()
    {
        return await this.PostNullable<AzureMapsTokenUi>("Settings/SystemSettings/GetAzureMapsToken", new { });
    }

    public async Task<AzureMapsTokenUi?> GetAzureMapsToken(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.PostNullable<AzureMapsTokenUi>("Settings/SystemSettings/GetAzureMapsToken", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts an empty object and returns the bool result of the filter check as is.
    /// </summary>
    public async Task<bool> CheckClientIpFilterSettings()
    {
        return await this.Post<bool>("Settings/SystemSettings/CheckClientIpFilterSettings", new { });
    }

    public async Task<bool> CheckClientIpFilterSettings(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<bool>("Settings/SystemSettings/CheckClientIpFilterSettings", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The percentage arrives as a double; its range is set on the other side and is not checked
    /// here.
    /// </summary>
    public async Task<double> GetUpdateDashboardWarningMessagePercentage()
    {
        return await this.Post<double>("Settings/SystemSettings/GetUpdateDashboardWarningMessagePercentage", new { });
    }

    public async Task<double> GetUpdateDashboardWarningMessagePercentage(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<double>("Settings/SystemSettings/GetUpdateDashboardWarningMessagePercentage", new { }, cancellationToken, timeout);
    }
}
