using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The client's PasswordGenerator (053): a password follows the policy of its owner, read once a minute per
/// owner; a length asked for caps that one password and leaves the policy kept for the next.</summary>
public class PasswordGeneratorTests
{
	[Fact]
	public async Task AskedLength_CapsOnlyThatPassword_AndThePolicyIsReadOncePerOwner()
	{
		var policy = new PasswordPolicy { MinLength = 6, MaxLength = 16, MinNumbers = 2, MinUpperCase = 1, MinSymbols = 0 };
		var (organizations, fake) = ControllerFake.Create<IOrganizationSharedController>((_, _) => Task.FromResult(policy));
		var generator = new PasswordGenerator(
			ControllerFake.Create<IUsersController>((name, _) => throw new InvalidOperationException(name)).Controller,
			new MemoryCache(new MemoryCacheOptions()),
			organizations,
			ControllerFake.Create<IDatabasePoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller,
			ControllerFake.Create<IHyperVPoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller,
			ControllerFake.Create<IWebPoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var capped = await generator.GeneratedPassword(9, PasswordPolicyType.OrganizationUser, 8);
		var plain = await generator.GeneratedPassword(9, PasswordPolicyType.OrganizationUser);
		await generator.GeneratedPassword(10, PasswordPolicyType.OrganizationUser, null);

		Assert.Equal(8, capped.Length);
		Assert.Equal(12, plain.Length);
		Assert.True(capped.Count(char.IsDigit) >= 2 && plain.Count(char.IsDigit) >= 2);
		Assert.Equal(16, policy.MaxLength);
		Assert.Equal([9, 10], fake.Calls.Select(c => (int?)c.Args[0]));
	}
}
