/*
 * Lets an anonymous caller check or redeem a diagnostic bundle download link by its token and an
 * optional PIN, and turns the agent's redemption reply into a DTO for the UI. GetStatus redeems
 * with a null PIN and maps the reply without an attempt count. Redeem keeps a counter for each
 * token in the shared cache, guarded by one static lock. It refuses the link once the counter hits
 * the limit, clears the counter on success, and gives back the counted attempt when the reply is
 * neither success nor a PIN request. Map alone picks the DTO shape for each status.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server.Mapper;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

[ApiController]
[AllowAnonymous]
[Route("api/[controller]/[action]")]
public class DiagnosticBundleDownloadController : ControllerBase, IDiagnosticBundleDownloadController
{
    /// <summary>
    /// A token is refused once its counter reaches this value. Since each counted attempt restarts
    /// the window, the lock lasts an hour from the last counted attempt.
    /// </summary>
    private const int MaxPincodeAttempts = 5;
    private static readonly TimeSpan AttemptWindow = TimeSpan.FromHours(1);
    /// <summary>
    /// Static, so every controller instance in the process shares one lock, and reading and
    /// updating a counter stays atomic across concurrent requests.
    /// </summary>
    private static readonly object AttemptsLock = new();

    private readonly IProxyProvider _proxyProvider;
    private readonly IDistributedMemoryCache _cache;

    public DiagnosticBundleDownloadController(IProxyProvider proxyProvider, IDistributedMemoryCache cache)
    {
        _proxyProvider = proxyProvider;
        _cache = cache;
    }

    [HttpPost]
    public async Task<DiagnosticBundleDownloadDto> GetStatus(Guid token)
    {
        // No attempt is counted here, so checking the status never uses up PIN tries.
        var redemption = await _proxyProvider.WindowsAgent.RedeemDiagnosticBundleDownloadLinkAsync(token, null);
        return Map(redemption);
    }

    [HttpPost]
    public async Task<DiagnosticBundleDownloadDto> Redeem(Guid token, string? pincode)
    {
        // The N format writes the token as 32 hex digits with no hyphens, so each link gets its
        // own counter.
        var cacheKey = $"DiagnosticBundleDownloadAttempts_{token:N}";
        // When there is no entry, attempts stays 0. The read and the counting of this attempt happen
        // under one lock, so concurrent requests each see the attempts of the others.
        int attempts;
        bool locked;
        lock (AttemptsLock)
        {
            _cache.TryGetValue(cacheKey, out attempts);
            locked = attempts >= MaxPincodeAttempts;
            if (!locked)
            {
                attempts++;
                // Each counted attempt resets the one-hour expiry. A link is therefore unlocked only
                // an hour after its last failure.
                _cache.Set(cacheKey, attempts, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = AttemptWindow });
            }
        }

        if (locked)
        {
            Log.WriteWarning($"Diagnostic bundle download link {token:N} exceeded its pincode attempt limit.");

            return new DiagnosticBundleDownloadDto
            {
                ErrorMessage = "Too many incorrect attempts. Ask for a new link.",
                RemainingAttempts = 0,
            };
        }

        var redemption = await _proxyProvider.WindowsAgent.RedeemDiagnosticBundleDownloadLinkAsync(token, pincode);

        // Every PIN-required reply counts as a failed attempt, including a call made with a null
        // PIN. That attempt was already counted above.
        if (redemption.Status == DiagnosticBundleRedemptionStatus.Success)
        {
            _cache.Remove(cacheKey);
        }
        else if (redemption.Status != DiagnosticBundleRedemptionStatus.PincodeRequired)
        {
            lock (AttemptsLock)
            {
                // The reply was neither success nor a PIN request, for example expired or deleted,
                // so the attempt counted earlier is given back. Writing the new value also
                // restarts the one-hour expiry.
                if (_cache.TryGetValue(cacheKey, out int current) && current > 0)
                {
                    _cache.Set(cacheKey, current - 1, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = AttemptWindow });
                }
            }
        }

        // Remaining is worked out from the local count, before any give-back. After the first
        // wrong PIN attempts is 1, so 4 remain. After the fifth it is 5, so 0 remain and the sixth
        // call is refused. Map uses this value only for the PIN-required shape.
        return Map(redemption, Math.Max(0, MaxPincodeAttempts - attempts));
    }

    /// <summary>
    /// Any status without its own arm, including unknown values, gets the generic not-valid
    /// message.
    /// </summary>
    private static DiagnosticBundleDownloadDto Map(DiagnosticBundleRedemption redemption, int? remainingAttempts = null) => redemption.Status switch
    {
        DiagnosticBundleRedemptionStatus.Success => new DiagnosticBundleDownloadDto
        {
            Granted = true,
            DownloadUri = redemption.DownloadUri,
            FileName = redemption.FileName,
            SizeBytes = redemption.SizeBytes,
        },
        DiagnosticBundleRedemptionStatus.PincodeRequired => new DiagnosticBundleDownloadDto
        {
            PincodeRequired = true,
            RemainingAttempts = remainingAttempts,
        },
        DiagnosticBundleRedemptionStatus.Expired => new DiagnosticBundleDownloadDto
        {
            ErrorMessage = "This download link has expired. Ask for a new one.",
        },
        DiagnosticBundleRedemptionStatus.Deleted => new DiagnosticBundleDownloadDto
        {
            ErrorMessage = "This diagnostic bundle is no longer available.",
        },
        _ => new DiagnosticBundleDownloadDto { ErrorMessage = "This download link is not valid." },
    };
}
