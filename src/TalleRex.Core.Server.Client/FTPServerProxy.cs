/*
 * Client for a remote FTP server service that manages sites and accounts. Each operation posts a
 * payload to a relative "FTPServer/..." route resolved through EnviromentHelper.GetUri. A response
 * that reports failure is turned into a thrown exception, and a successful one yields its Data.
 * Every operation comes in a blocking form that runs the request through AsyncHelpers.RunSync and
 * an awaitable form that awaits it with ConfigureAwait(false). The class adds no fields, so calls
 * share no state here and can be made in any order.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.Core.Server.Client;

/// <summary>
/// Relies on ServiceProxy for SendPostRequestAsync. The overload with a result type argument
/// carries Data back, and the one without only reports success or failure.
/// </summary>
public class FTPServerProxy : ServiceProxy
{
	/// <summary>
	/// Blocking variant. The body is an anonymous object, so the server receives siteId and state
	/// as two named properties.
	/// </summary>
	public void ChangeSiteState(string siteId, ServerState state)
	{
		// RunSync holds the calling thread until the post completes, so a caller on a UI or
		// request thread waits for the full round trip.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/ChangeSiteState"), new { siteId, state }));
		// The check runs before anything else, so a failed status change is never silently
		// ignored; the exception comes from the response rather than from this class.
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task ChangeSiteStateAsync(string siteId, ServerState state)
	{
		// ConfigureAwait(false) lets the success check resume without returning to the caller's
		// synchronization context.
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/ChangeSiteState"), new { siteId, state }).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	public ServerState GetSiteState(string siteId)
	{
		// Unlike ChangeSiteState, siteId is posted as the bare string body rather than wrapped in
		// an object. The second type argument only declares the payload type as object.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ServerState, object>(EnviromentHelper.GetUri("FTPServer/GetSiteState"), siteId));
		if (!response.IsSuccess) throw response.GetException();
		// The null-forgiving operator only silences the compiler. If the server reports success
		// without data, whatever Data holds is returned unchanged.
		return response.Data!;
	}

	public async Task<ServerState> GetSiteStateAsync(string siteId)
	{
		var response = await SendPostRequestAsync<ServerState, object>(EnviromentHelper.GetUri("FTPServer/GetSiteState"), siteId).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public bool SiteExists(string siteId)
	{
		// The call must succeed before the flag is read, so a transport or server error surfaces
		// as an exception rather than as a false result.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("FTPServer/SiteExists"), siteId));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<bool> SiteExistsAsync(string siteId)
	{
		var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("FTPServer/SiteExists"), siteId).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public FtpSite[] GetSites()
	{
		// The endpoint takes no input, but the post still needs a body, so an empty anonymous
		// object is sent.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<FtpSite[], object>(EnviromentHelper.GetUri("FTPServer/GetSites"), new { }));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<FtpSite[]> GetSitesAsync()
	{
		var response = await SendPostRequestAsync<FtpSite[], object>(EnviromentHelper.GetUri("FTPServer/GetSites"), new { }).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public FtpSite GetSite(string siteId)
	{
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<FtpSite, object>(EnviromentHelper.GetUri("FTPServer/GetSite"), siteId));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<FtpSite> GetSiteAsync(string siteId)
	{
		var response = await SendPostRequestAsync<FtpSite, object>(EnviromentHelper.GetUri("FTPServer/GetSite"), siteId).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public string CreateSite(FtpSite site)
	{
		// Returns whatever string the server places in Data on success; the value is not inspected
		// here.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("FTPServer/CreateSite"), site));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<string> CreateSiteAsync(FtpSite site)
	{
		var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("FTPServer/CreateSite"), site).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public void UpdateSite(FtpSite site)
	{
		// The whole FtpSite is posted, so the server receives every property of the object as the
		// caller built it.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/UpdateSite"), site));
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task UpdateSiteAsync(FtpSite site)
	{
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/UpdateSite"), site).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	public void DeleteSite(string siteId)
	{
		// Deletion is addressed by id alone, matching GetSite and SiteExists rather than the
		// object-based UpdateSite.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/DeleteSite"), siteId));
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task DeleteSiteAsync(string siteId)
	{
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/DeleteSite"), siteId).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	public bool AccountExists(string accountName)
	{
		// Accounts are keyed by name, so accountName plays the role that siteId plays for sites.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("FTPServer/AccountExists"), accountName));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<bool> AccountExistsAsync(string accountName)
	{
		var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("FTPServer/AccountExists"), accountName).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public FtpAccount[] GetAccounts()
	{
		// As with GetSites, an empty object stands in for the missing input; the array is returned
		// exactly as deserialized.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<FtpAccount[], object>(EnviromentHelper.GetUri("FTPServer/GetAccounts"), new { }));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<FtpAccount[]> GetAccountsAsync()
	{
		var response = await SendPostRequestAsync<FtpAccount[], object>(EnviromentHelper.GetUri("FTPServer/GetAccounts"), new { }).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public FtpAccount GetAccount(string accountName)
	{
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<FtpAccount, object>(EnviromentHelper.GetUri("FTPServer/GetAccount"), accountName));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<FtpAccount> GetAccountAsync(string accountName)
	{
		var response = await SendPostRequestAsync<FtpAccount, object>(EnviromentHelper.GetUri("FTPServer/GetAccount"), accountName).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public void CreateAccount(FtpAccount account)
	{
		// Only success is checked, because the non-generic overload returns no data. Any
		// server-assigned values are not copied back into account.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/CreateAccount"), account));
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task CreateAccountAsync(FtpAccount account)
	{
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/CreateAccount"), account).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	public void UpdateAccount(FtpAccount account)
	{
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/UpdateAccount"), account));
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task UpdateAccountAsync(FtpAccount account)
	{
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/UpdateAccount"), account).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	public void DisableAccount(FtpAccount account)
	{
		// Disabling posts the full account object, whereas DeleteAccount needs only the name.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/DisableAccount"), account));
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task DisableAccountAsync(FtpAccount account)
	{
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/DisableAccount"), account).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	public void DeleteAccount(string accountName)
	{
		// Failure to delete, for example because of a server-side rejection, reaches the caller as
		// the exception from GetException.
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/DeleteAccount"), accountName));
		if (!response.IsSuccess) throw response.GetException();
	}

	public async Task DeleteAccountAsync(string accountName)
	{
		var response = await SendPostRequestAsync(EnviromentHelper.GetUri("FTPServer/DeleteAccount"), accountName).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
	}

	/// <summary>
	/// The names travel as a single array body. This method does not check that the returned array
	/// has one entry per name, so callers that index it by position rely on the server to keep the
	/// order and length.
	/// </summary>
	public bool[] GetAccountsIsEnabledList(string[] accountNames)
	{
		var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool[], object>(EnviromentHelper.GetUri("FTPServer/GetAccountsIsEnabledList"), accountNames));
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}

	public async Task<bool[]> GetAccountsIsEnabledListAsync(string[] accountNames)
	{
		// The same request as the blocking form, awaited without context capture. The bool array
		// is passed through unvalidated.
		var response = await SendPostRequestAsync<bool[], object>(EnviromentHelper.GetUri("FTPServer/GetAccountsIsEnabledList"), accountNames).ConfigureAwait(false);
		if (!response.IsSuccess) throw response.GetException();
		return response.Data!;
	}
}
