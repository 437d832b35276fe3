using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Tests.WebPortalValidators;

/// <summary>
/// The create-mailbox page: a new user's mailbox with an empty address (account name) is refused with the form's
/// message; a mailbox for existing users takes no new-user fields.
/// </summary>
public class CreateMailboxValidatorTests
{
    private static StringLocalizer<T> Localizer<T>() =>
        new(new ResourceManagerStringLocalizerFactory(Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance));

    [Fact]
    public async Task A_new_user_s_mailbox_with_an_empty_address_is_refused()
    {
        var validator = new CreateMailboxValidator(new OrgUserCreationModelValidator(
            new PasswordValidator(null!, null!, Localizer<PasswordValidator>()), Localizer<OrgUserCreationModelValidator>(), null!));
        var model = new MailboxCreateUi
        {
            MailboxCreateUserOption = MailboxCreateUserOption.CreateNew,
            UserModel = new OrgUserCreationModel
            {
                DisplayName = "Ann Lee", FirstName = "Ann", LastName = "Lee", AccountName = "", UserPrincipalName = "@",
                IsSendPasswordRequestEmail = true, AlternateEmail = "ann@home.test", CreationOptions = new OrgUserCreationOptions(),
            },
        };

        var result = await validator.ValidateAsync(model);

        Assert.Contains(result.Errors, e => e.PropertyName == "UserModel.AccountName");
        model.MailboxCreateUserOption = MailboxCreateUserOption.ExistingUser;
        Assert.True((await validator.ValidateAsync(model)).IsValid);
    }
}
