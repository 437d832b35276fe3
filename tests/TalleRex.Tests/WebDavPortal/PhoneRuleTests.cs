using System.Reflection;
using FluentValidation;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Validators.Shared;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal validators' Phone rule: filled-in numbers are checked by the server for the model's country.</summary>
public class PhoneRuleTests
{
	[Fact]
	public async Task NumberTheServerRejects_FailsWithTheCountryInTheMessage()
	{
		var users = PhoneChecker.Create(valid: false);

		var result = await new ContactValidator(users).ValidateAsync(new Contact { Phone = "123", Country = "DE" });

		Assert.Equal(("123", "DE"), ((PhoneChecker)(object)users).Asked);
		Assert.Equal("Phone has incorrect format for DE.", Assert.Single(result.Errors).ErrorMessage);
	}

	[Theory]
	[InlineData("", "DE")]
	[InlineData("123", "")]
	public async Task EmptyNumberOrNoCountry_PassesWithoutAskingTheServer(string phone, string country)
	{
		var users = PhoneChecker.Create(valid: false);

		var result = await new ContactValidator(users).ValidateAsync(new Contact { Phone = phone, Country = country });

		Assert.True(result.IsValid);
		Assert.Null(((PhoneChecker)(object)users).Asked);
	}

	public class Contact
	{
		public string Phone { get; set; } = "";
		public string Country { get; set; } = "";
	}

	private sealed class ContactValidator : AbstractValidator<Contact>
	{
		public ContactValidator(IUsersController users) => RuleFor(x => x.Phone).Phone(users, x => x.Country);
	}

	/// <summary>An IUsersController that only answers IsValidPhone, and keeps what it was asked.</summary>
	public class PhoneChecker : DispatchProxy
	{
		private bool _valid;
		public (string, string)? Asked { get; private set; }

		public static IUsersController Create(bool valid)
		{
			var users = DispatchProxy.Create<IUsersController, PhoneChecker>();
			((PhoneChecker)(object)users)._valid = valid;
			return users;
		}

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			Assert.Equal(nameof(IUsersController.IsValidPhone), targetMethod!.Name);
			Asked = ((string)args![0]!, (string)args[1]!);
			return Task.FromResult(_valid);
		}
	}
}
