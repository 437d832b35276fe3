using Microsoft.ApplicationInsights.DataContracts;
using TalleRex.Core.WebDavPortal.Server.StartupExtensions;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>Secrets in URLs are masked before telemetry leaves the WebDav server.</summary>
public class SensitiveUrlTelemetryTests
{
	[Fact]
	public void Initialize_MasksTokensInRequestUrlsAndDependencyData_KeepsTheRest()
	{
		var initializer = new SensitiveUrlTelemetryInitializer();
		var request = new RequestTelemetry { Url = new Uri("https://portal.example/wopi/files/7?Access_Token=abc123&ui=en") };
		var dependency = new DependencyTelemetry
		{
			Data = "https://rds.example/RDWeb/Login.aspx?login=ann&token=s3cr3t https://other.example/?tokens=keep",
			Target = "rds.example",
		};

		initializer.Initialize(request);
		initializer.Initialize(dependency);

		Assert.Equal("https://portal.example/wopi/files/7?Access_Token=***&ui=en", request.Url.ToString());
		Assert.Equal("https://rds.example/RDWeb/Login.aspx?login=ann&token=*** https://other.example/?tokens=keep", dependency.Data);
		Assert.Equal("rds.example", dependency.Target);
	}
}
