using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.StatisticsServers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The statistics sign-in page: only an absolute http(s) target is taken, and the credentials go
/// into the posted form as encoded hidden inputs.
/// </summary>
public class StatsLoginPageTests
{
	[Fact]
	public void Target_is_an_absolute_web_address_and_the_form_posts_the_encoded_fields_and_password()
	{
		// Target: absolute http or https only.
		Assert.Equal(new Uri("https://stats.example.test/login"), StatsLoginPage.Target(new StatsSiteLogin { Url = "https://stats.example.test/login" }));
		Assert.Null(StatsLoginPage.Target(new StatsSiteLogin { Url = "javascript:alert(1)" }));
		Assert.Null(StatsLoginPage.Target(new StatsSiteLogin { Url = "/login" }));
		Assert.Null(StatsLoginPage.Target(null));

		var html = StatsLoginPage.Render(new StatsSiteLogin
		{
			Url = "https://stats.example.test/login?a=1&b=2",
			Fields = new Dictionary<string, string> { ["user"] = "al\"ice" },
			PasswordField = "pass",
			Password = "<p&w>",
		});

		// Form: posts to the encoded address, each field and the password as encoded hidden inputs.
		Assert.Contains("<form method=\"post\" action=\"https://stats.example.test/login?a=1&amp;b=2\">", html);
		Assert.Contains("<input type=\"hidden\" name=\"user\" value=\"al&quot;ice\">", html);
		Assert.Contains("<input type=\"hidden\" name=\"pass\" value=\"&lt;p&amp;w&gt;\">", html);
		Assert.DoesNotContain("<p&w>", html);

		// No password field named: no password input.
		var withoutPassword = StatsLoginPage.Render(new StatsSiteLogin { Url = "https://stats.example.test/", Password = "secret" });
		Assert.DoesNotContain("secret", withoutPassword);
	}
}
