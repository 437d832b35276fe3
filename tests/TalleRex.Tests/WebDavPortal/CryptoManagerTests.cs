using TalleRex.Core.WebDavPortal.Server.Services;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDav server's agent encryption (CryptoUtils.EncryptForAgent / DecryptForAgent).</summary>
public class CryptoManagerTests
{
	[Fact]
	public void AgentEncrypt_HidesTheText_AndAgentDecryptGivesItBack()
	{
		var crypto = new CryptoManager();

		var first = crypto.AgentEncrypt("agent sécret 42");
		var second = crypto.AgentEncrypt("agent sécret 42");

		Assert.DoesNotContain("sécret", first);
		// A fresh IV each time: the same text never gives the same cipher text.
		Assert.NotEqual(first, second);
		Assert.Equal("agent sécret 42", crypto.AgentDecrypt(first));
		Assert.Equal("agent sécret 42", crypto.AgentDecrypt(second));
	}
}
