using System.Reflection;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines;
using TalleRex.Core.WebPortal.Validators.Mail;
using TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Validators.Shared;
using TalleRex.Core.WebPortal.Validators.Users;
using TalleRex.Core.WebPortal.Validators.Web;

namespace TalleRex.Tests.WebPortalLibraries;

public class SharedValidatorFamiliesTests
{
    private static IStringLocalizer<T> Localizer<T>() =>
        new StringLocalizer<T>(new ResourceManagerStringLocalizerFactory(
            Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance));

    /// <summary>A users controller whose only answer is the password policy of the asked user.</summary>
    public class UsersControllerWithPolicy : DispatchProxy
    {
        public Dictionary<int, PasswordPolicy> Policies { get; } = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            targetMethod!.Name == nameof(IUsersController.GetPasswordPolicy)
                ? Task.FromResult(Policies[(int)args![0]!])
                : throw new InvalidOperationException(targetMethod.Name);
    }

    [Fact]
    public async Task PeerPasswordChange_AppliesTheOwnersPolicyAndConfirmation()
    {
        var users = DispatchProxy.Create<IUsersController, UsersControllerWithPolicy>();
        ((UsersControllerWithPolicy)(object)users).Policies[7] = new PasswordPolicy { MinLength = 8, MinNumbers = 1, MinUpperCase = 1 };
        var service = new PasswordValidatorService(users, null!, null!, new MemoryCache(new MemoryCacheOptions()), null!, null!);
        var validator = new UserPeerChangePasswordModelValidator(
            new PasswordValidator(service, null!, Localizer<PasswordValidator>()), Localizer<UserPeerChangePasswordModelValidator>());

        Assert.True((await validator.ValidateAsync(new UserPeerChangePasswordModel { OwnerId = 7, Password = "Secret12", PasswordConfirmation = "Secret12" })).IsValid);

        var result = await validator.ValidateAsync(new UserPeerChangePasswordModel { OwnerId = 7, Password = "secret", PasswordConfirmation = "other" });
        // too short, no digit and no capital: three failures on the password, one on the confirmation
        Assert.Equal(3, result.Errors.Count(e => e.PropertyName == "Password"));
        Assert.Single(result.Errors, e => e.PropertyName == "PasswordConfirmation");
    }

    [Fact]
    public async Task MailGroup_ReportsMembersThatAreNoAddresses()
    {
        // an existing group (Id set) is not checked for name clashes, so no mail controller is asked
        var validator = new MailGroupUiValidator(null!, Localizer<ServiceProviderItemUiValidator>(), Localizer<PrincipalNameValidator>());

        Assert.True((await validator.ValidateAsync(new MailGroupUi { Id = 3, Members = ["ann.lee@example.com", "bob@example.org"] })).IsValid);
        var result = await validator.ValidateAsync(new MailGroupUi { Id = 3, Members = ["ann.lee@example.com", "bob@", "carol"] });
        Assert.Single(result.Errors, e => e.PropertyName == "Members");
    }

    [Fact]
    public void HostName_IsOneLabelOfAtMostFifteenWithADomain()
    {
        var validator = new UpdateHostNameModelValidator(Localizer<PrincipalNameValidator>());
        bool Valid(string name, string domain) =>
            validator.Validate(new UpdateHostNameModel { HostName = new PrincipalName { Name = name, Domain = domain } }).IsValid;

        Assert.True(Valid("web-01", "example.com"));
        Assert.False(Valid("-web01", "example.com"));
        Assert.False(Valid("web.01", "example.com"));
        Assert.False(Valid("webserver-number1", "example.com"));
        Assert.False(Valid("web01", ""));
    }

    [Fact]
    public void NewFolder_RefusesWindowsDeviceNamesAndForbiddenCharacters()
    {
        var validator = new CreateFolderUiValidator(Localizer<CreateFolderUiValidator>());
        bool Valid(string name) => validator.Validate(new CreateFolderUi { FolderName = name }).IsValid;

        Assert.True(Valid("reports 2026"));
        Assert.False(Valid("con"));
        Assert.False(Valid("LPT1.log"));
        Assert.False(Valid("a<b"));
    }

    [Fact]
    public void SmtpServer_TakesHostNameOrIpAddress()
    {
        var validator = new SmtpServerSettingsModelValidator(Localizer<SystemSettingsModelValidator>());
        bool Valid(string? server) => validator.Validate(new SmtpServerSettingsModel { SmtpServer = server }).IsValid;

        Assert.True(Valid("mail.example.com"));
        Assert.True(Valid("127.0.0.1"));
        Assert.True(Valid(null));
        Assert.False(Valid("mail"));
        Assert.False(Valid("300.1.1.1"));
    }
}
