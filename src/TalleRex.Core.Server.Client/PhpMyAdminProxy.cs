/*
 * Fetches phpMyAdmin credentials by posting a token to the PhpMyAdmin/GetPhpMyAdminCredentials
 * endpoint, with a blocking method and an awaitable one.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client;

public class PhpMyAdminProxy : ServiceProxy
{
    #region Public Methods

    public object GetPhpMyAdminCredentials(string token)
    {
        // Blocks the caller until the asynchronous POST finishes.
        var result = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<object, object>(EnviromentHelper.GetUri("PhpMyAdmin/GetPhpMyAdminCredentials"),
                token));

        // A failed result is thrown as its exception, so callers only receive Data on success.
        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<object> GetPhpMyAdminCredentialsAsync(string token)
    {
        var result =
            await SendPostRequestAsync<object, object>(EnviromentHelper.GetUri("PhpMyAdmin/GetPhpMyAdminCredentials"),
                token);

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    #endregion
}
