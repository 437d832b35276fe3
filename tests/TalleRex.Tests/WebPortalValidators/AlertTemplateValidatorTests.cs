using System.Reflection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure.AlertTemplates;

namespace TalleRex.Tests.WebPortalValidators;

public class AlertTemplateValidatorTests
{
    /// <summary>A shared controller that knows some template names (per user) and records each lookup.</summary>
    public class SharedControllerWithTemplates : DispatchProxy
    {
        public HashSet<(int, string)> Names { get; } = new();
        public List<string> Asked { get; } = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod!.Name != nameof(IMicrosoftOnlineSharedController.GetAzureAlertTemplateByName))
                throw new InvalidOperationException(targetMethod.Name);
            var (userId, name) = ((int)args![0]!, (string)args[1]!);
            Asked.Add(name);
            return Task.FromResult(Names.Contains((userId, name)) ? new AlertTemplateUi { Name = name, UserId = userId } : null);
        }
    }

    private static (AlertTemplateValidator, SharedControllerWithTemplates) Create()
    {
        var shared = DispatchProxy.Create<IMicrosoftOnlineSharedController, SharedControllerWithTemplates>();
        var fake = (SharedControllerWithTemplates)(object)shared;
        fake.Names.Add((7, "CPU high"));
        return (new AlertTemplateValidator(shared, new StringLocalizer<AlertTemplateValidator>(new ResourceManagerStringLocalizerFactory(
            Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance))), fake);
    }

    private static AlertTemplateUi Template(string name, int id = 0, AlertTypeUi type = AlertTypeUi.Metric) => new()
    {
        Id = id, UserId = 7, Name = name, AlertType = type, SearchQuery = "AzureActivity", EmailAddresses = "ops@contoso.com",
    };

    [Fact]
    public async Task NameQueryAndAddresses_AreRequired()
    {
        var (validator, _) = Create();
        Assert.Equal(new[] { "EmailAddresses", "Name", "SearchQuery" },
            (await validator.ValidateAsync(new AlertTemplateUi())).Errors.Select(e => e.PropertyName).Order());
        Assert.True((await validator.ValidateAsync(Template("Disk full"))).IsValid);
    }

    [Fact]
    public async Task NewTemplate_MustNotTakeANameTheUserHas_EditedOnesAreNotLookedUp()
    {
        var (validator, fake) = Create();
        Assert.Equal("Name", Assert.Single((await validator.ValidateAsync(Template("CPU high"))).Errors).PropertyName);
        Assert.True((await validator.ValidateAsync(Template("CPU high", id: 3))).IsValid);
        Assert.Equal(new[] { "CPU high" }, fake.Asked);
    }

    [Theory]
    [InlineData(5, 1440, true)]
    [InlineData(4, 5, false)]
    [InlineData(5, 1441, false)]
    public async Task LogAlert_BoundsQuerySpanAndIntervalTo5To1440(int span, int interval, bool valid)
    {
        var (validator, _) = Create();
        var template = Template("Failed logins", type: AlertTypeUi.LogAlertAction);
        template.QueryTimeSpan = span;
        template.Interval = interval;
        Assert.Equal(valid, (await validator.ValidateAsync(template)).IsValid);

        template.AlertType = AlertTypeUi.Metric;
        Assert.True((await validator.ValidateAsync(template)).IsValid);
    }
}
