/*
 * Issues, looks up and purges WebDAV access tokens, passing all storage work to the
 * CynedexCloudFolders proxy of the injected provider. CreateToken builds a token from the caller's
 * account and organization item claims and stores it. The two GetToken overloads fetch a token by
 * its stored numeric Id or by its GUID value. ClearExpiredTokens asks storage to drop the expired
 * ones.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution ;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server;

namespace TalleRex.Core.WebDavPortal.Server.Services ;

public class AccessTokenManager : IScopedService
{
	private readonly IProxyProvider _proxyProvider;
	private readonly CryptoManager _cryptography;
	
	public AccessTokenManager(IProxyProvider proxyProvider, CryptoManager cryptography)
	{
		_proxyProvider = proxyProvider;
		_cryptography = cryptography;
	}

	/// <summary>
	/// Tokens get a random GUID and last 3 hours, in UTC; Id is set only after storage
	/// returns it.
	/// </summary>
	public async Task<WebDavAccessToken> CreateToken(ApiAuthUser user, string filePath)
	{
		var token = new WebDavAccessToken
		{
			AccessToken = _cryptography.CreateSecureGuid(),
			AccountId = user.AccountId,
			ItemId = user.OrgItemId,
			ExpirationDate = DateTime.UtcNow.AddHours(3),
			FilePath = filePath
		};

		token.Id = await _proxyProvider.CynedexCloudFolders.AddWebDavAccessTokenAsync(token);
		return token;
	}

	public async Task<WebDavAccessToken> GetToken(int id)
	{
		var token = await _proxyProvider.CynedexCloudFolders.GetWebDavAccessTokenByIdAsync(id);
		return token;
	}

	public async Task<WebDavAccessToken> GetToken(Guid guid)
	{
		// Looks the token up by the GUID handed out as AccessToken, not by the numeric row Id.
		var token = await _proxyProvider.CynedexCloudFolders.GetWebDavAccessTokenByAccessTokenAsync(guid);
		return token;
	}

	public async Task ClearExpiredTokens()
	{
		await _proxyProvider.CynedexCloudFolders.DeleteExpiredWebDavAccessTokensAsync();
	}
}
