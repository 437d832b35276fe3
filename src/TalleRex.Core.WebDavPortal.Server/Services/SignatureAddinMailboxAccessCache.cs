using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>
/// Process-local cache for mailbox send-right decisions used by the browser signature add-in.
/// </summary>
public sealed class SignatureAddinMailboxAccessCache
{
	/// <summary>
	/// How long an access decision read from Exchange stays current.
	/// </summary>
	public static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(30);

	private readonly MemoryCache _cache = new(new MemoryCacheOptions());

	/// <summary>
	/// Returns one cached access decision or performs a single read for the caller and mailbox pair.
	/// </summary>
	public async Task<bool> GetOrReadAsync(int userAccountId, int mailboxAccountId, Func<Task<bool>> read)
	{
		// The key is the two account ids joined by a colon, e.g. 12 and 34 give "12:34".
		string key = $"{userAccountId}:{mailboxAccountId}";
		if (_cache.TryGetValue(key.AsSpan(), out bool allowed))
		{
			return allowed;
		}

		allowed = await read();
		// Exceptions from read propagate and nothing is cached, so the next call reads again.
		_cache.Set(key, allowed, Lifetime);
		return allowed;
	}
}
