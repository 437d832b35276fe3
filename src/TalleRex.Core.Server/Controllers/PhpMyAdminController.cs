/*
 * Returns whatever the process-wide default MemoryCache holds under "phpMyAdminToken_" plus the
 * token. The result is null when no entry exists for that key.
 */
using System.Runtime.Caching;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.Server.Controllers;

[Route("[controller]/[action]")]
[ApiController]
public class PhpMyAdminController : ApiControllerBase
{
    /// <summary>
    /// MemoryCache.Default is one shared instance per process, so any entry added anywhere in this
    /// process under the same key is visible here.
    /// </summary>
    private readonly MemoryCache _cache = MemoryCache.Default;

    public PhpMyAdminController(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    [HttpPost]
    public object GetPhpMyAdminCredentials(string token)
    {
        return _cache.Get("phpMyAdminToken_" + token);
    }
}
