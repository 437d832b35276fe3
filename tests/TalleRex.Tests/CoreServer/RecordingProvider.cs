using System.Collections.Concurrent;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// Base of the recording providers: Core.Server makes one per request from the Settings header, so
/// the calls (member name and arguments as they reached the provider) and the answers a test sets
/// are kept per type.
/// </summary>
public abstract class RecordingProvider : HostingServiceProviderBase
{
	private static readonly ConcurrentDictionary<(Type, string), object?[]> calls = new();
	private static readonly ConcurrentDictionary<(Type, string), object?> answers = new();

	public override bool IsInstalled() => true;

	public static void SetAnswer<TProvider>(string member, object? answer) => answers[(typeof(TProvider), member)] = answer;

	public static object?[]? CallOf<TProvider>(string member) => calls.GetValueOrDefault((typeof(TProvider), member));

	protected void Record(string member, params object?[] args) => calls[(GetType(), member)] = args;

	protected T Answer<T>(string member, params object?[] args)
	{
		Record(member, args);
		return answers.TryGetValue((GetType(), member), out var answer) ? (T)answer! : default!;
	}
}
