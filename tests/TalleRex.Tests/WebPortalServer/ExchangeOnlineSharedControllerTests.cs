using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A mailbox exists when Exchange Online names its type; a missing tenant, a refused call or a server
/// failure reads as no mailbox, and any other business error still reaches the caller.
/// </summary>
public class ExchangeOnlineSharedControllerTests
{
	private static Task<bool> Exists(Func<object[], object> answer)
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetMailboxTypeIfExists"] = answer;
		return new ExchangeOnlineSharedController(fakes.Provider, null!, null!).IsMailboxExists(1, "ann@contoso.com");
	}

	private static Func<object[], object> Failing(params string[] messages) =>
		_ => throw new BusinessErrorException(messages.Select(m => new BusinessError { Message = m }).ToArray());

	[Fact]
	public async Task Only_a_named_type_is_a_mailbox_and_only_the_known_failures_read_as_none()
	{
		Assert.True(await Exists(_ => "UserMailbox"));
		Assert.False(await Exists(_ => ""));

		// Missing tenant (by its guid), refused call and server failure, on the message or on one error of several.
		Assert.False(await Exists(Failing($"The tenant for tenant guid '{Guid.NewGuid()}' does not exist")));
		Assert.False(await Exists(Failing("Access is unauthorized")));
		Assert.False(await Exists(Failing("Timeout", "Graph answered internalservererror(500)")));
		Assert.False(await Exists(Failing("Timeout", "OrganizationFromTenantGuidNotFound")));

		// Any other failure is the caller's to handle.
		await Assert.ThrowsAsync<BusinessErrorException>(() => Exists(Failing("The mailbox quota is exceeded")));
	}
}
