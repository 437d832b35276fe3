using System.Reflection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline;

namespace TalleRex.Tests.WebPortalLibraries;

public class EODistributionGroupValidatorTests
{
    /// <summary>An Exchange Online shared controller that knows some mailboxes and records each lookup.</summary>
    public class SharedControllerWithMailboxes : DispatchProxy
    {
        public HashSet<string> Mailboxes { get; } = new();
        public List<string> Asked { get; } = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod!.Name != nameof(IExchangeOnlineSharedController.IsMailboxExists))
                throw new InvalidOperationException(targetMethod.Name);
            var identity = (string)args![1]!;
            Asked.Add(identity);
            return Task.FromResult(Mailboxes.Contains(identity));
        }
    }

    [Fact]
    public async Task Managers_AreRequiredAndMustBeExistingMailboxes_CheckedUntilTheFirstMissing()
    {
        var shared = DispatchProxy.Create<IExchangeOnlineSharedController, SharedControllerWithMailboxes>();
        var fake = (SharedControllerWithMailboxes)(object)shared;
        fake.Mailboxes.Add("ann@contoso.com");
        var validator = new EODistributionGroupGeneralSettingsValidator(shared,
            new StringLocalizer<EODistributionGroupGeneralSettingsValidator>(new ResourceManagerStringLocalizerFactory(
                Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));

        var none = await validator.ValidateAsync(new EODistributionGroupGeneralSettings { ManagedBy = [] });
        Assert.Equal("ManagedBy", Assert.Single(none.Errors).PropertyName);
        Assert.Empty(fake.Asked);

        var settings = new EODistributionGroupGeneralSettings
        {
            ManagedBy = [new EOAccount { PrimaryEmailAddress = "ann@contoso.com" }, new EOAccount { PrimaryEmailAddress = "gone@contoso.com" }, new EOAccount { PrimaryEmailAddress = "x@contoso.com" }],
        };
        Assert.Equal("ManagedBy", Assert.Single((await validator.ValidateAsync(settings)).Errors).PropertyName);
        Assert.Equal(new[] { "ann@contoso.com", "gone@contoso.com" }, fake.Asked);

        settings.ManagedBy = [settings.ManagedBy[0]];
        Assert.True((await validator.ValidateAsync(settings)).IsValid);
    }
}
