using System.Diagnostics;
using System.Text;
using Newtonsoft.Json.Linq;
using TalleRex.Base.BaseProxy.Base.Models;

namespace TalleRex.Core.Server.Client;

/// <summary>
/// The two per-call options some proxies of this client pass beside ServiceProxy's own: autoLog (the call and
/// its outcome are written to the log) and verifyPrincipalSession (the signed-in principal's token must still
/// be in force before anything is sent).
/// </summary>
internal static class ServiceProxyCallOptions
{
    /// <summary>Sends the call and logs it: its duration on success, the failure with its exception otherwise.</summary>
    public static async Task<TResponse> Logged<TResponse>(Uri uri, Func<Task<TResponse>> send) where TResponse : ApiResponse
    {
        var watch = Stopwatch.StartNew();
        var response = await send();
        if (response.IsSuccess)
        {
            TalleRex.Base.Log.Log.WriteInfo($"{uri?.AbsolutePath} succeeded in {watch.ElapsedMilliseconds} ms.");
        }
        else
        {
            TalleRex.Base.Log.Log.WriteError($"{uri?.AbsolutePath} failed after {watch.ElapsedMilliseconds} ms.", response.GetException());
        }
        return response;
    }

    /// <summary>
    /// Whether the principal's session is in force: a JWT whose exp (seconds since 1970, UTC) is not past. A
    /// call made with the server's own credentials (no JWT) has no principal session to check.
    /// </summary>
    public static bool PrincipalSessionInForce(string jwtToken, DateTime utcNow)
    {
        if (string.IsNullOrEmpty(jwtToken)) return true;

        var parts = jwtToken.Split('.');
        if (parts.Length < 2) return false;
        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var exp = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["exp"];
            return exp == null || DateTimeOffset.FromUnixTimeSeconds(exp.Value<long>()).UtcDateTime > utcNow;
        }
        catch (Exception ex) when (ex is FormatException or Newtonsoft.Json.JsonException)
        {
            return false;
        }
    }
}
