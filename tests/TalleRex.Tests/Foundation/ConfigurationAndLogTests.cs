using System.Configuration;
using System.Diagnostics;
using TalleRex.Base.Configuration;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;

namespace TalleRex.Tests.Foundation;

/// <summary>040 configuration elements and Log; 005's BadRequestException.</summary>
public class ConfigurationAndLogTests
{
	public class Site : ConfigurationElement
	{
		[ConfigurationProperty("name", IsKey = true)]
		public string Name { get => (string)this["name"]; set => this["name"] = value; }

		[ConfigurationProperty("port")]
		public int Port { get => (int)this["port"]; set => this["port"] = value; }
	}

	public class Sites : Collection<string, Site>
	{
		protected override object GetElementKey(ConfigurationElement element) => ((Site)element).Name;
	}

	[Fact]
	public void Collection_IsADictionaryKeyedByEachElementsOwnKey()
	{
		var sites = new Sites { new Site { Name = "a", Port = 1 } };
		// The key given to Add is ignored: the element is stored under its own key.
		sites.Add("ignored", new Site { Name = "b", Port = 2 });
		// The indexer replaces an entry of the same key.
		sites["a"] = new Site { Name = "a", Port = 3 };

		Assert.Equal(new[] { "a", "b" }, sites.Keys.OrderBy(k => k));
		Assert.Equal(3, sites["a"].Port);
		Assert.False(sites.TryGetValue("c", out _));
		Assert.True(sites.Remove("b"));
		Assert.False(sites.Remove("b"));
		Assert.Equal(new[] { 3 }, sites.Values.Select(s => s.Port));
	}

	[Fact]
	public void SecurityElement_Defaults()
	{
		var security = new SecurityElement();

		Assert.False(security.RequireSSL);
		Assert.True(security.UpdateRequiresSSL);
		Assert.Equal("", security.HttpsCertificate);
		Assert.Equal("1234567890", security.CryptoKey);
	}

	[Fact]
	public void Log_RaisesEntriesAtOrAboveTheLevel_FormattingOnlyWithArguments()
	{
		var seen = new List<LogTraceEventArgs>();
		LogTraceEvent handler = seen.Add;
		Log.LogTraceEvent += handler;
		try
		{
			Log.SetTraceLevel(TraceLevel.Warning);
			Log.WriteInfo("hidden");
			Log.WriteWarning("disk {0} at {1}%", "C", 95);
			Log.WriteWarning("literal {x}");

			Log.SetLogLevel(Microsoft.Extensions.Logging.LogLevel.None);
			Log.WriteError("off", new Exception());
		}
		finally
		{
			Log.LogTraceEvent -= handler;
			Log.SetTraceLevel(TraceLevel.Info);
		}

		var mine = seen.Where(e => e.Message is "hidden" or "disk {0} at {1}%" or "literal {x}" or "off").ToList();
		Assert.Equal(2, mine.Count);
		Assert.All(mine, e => Assert.Equal(TraceLevel.Warning, e.LogLevelType));
		Assert.EndsWith("WARNING: disk C at 95%", mine[0].ResultMessage);
		Assert.EndsWith("WARNING: literal {x}", mine[1].ResultMessage);
	}

	[Fact]
	public void BadRequestException_CarriesTheBodyAndItsTitle()
	{
		var body = new BadRequest { Title = "Invalid name", Errors = new() { ["Name"] = ["Required"] } };
		var ex = new BadRequestException(body);

		Assert.Equal("Invalid name", ex.Message);
		Assert.Same(body, ex.Error);
		Assert.Throws<NullReferenceException>(() => new BadRequestException(null!));
	}
}
