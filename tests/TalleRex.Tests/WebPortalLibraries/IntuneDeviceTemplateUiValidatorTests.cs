using System.Reflection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Validators.Settings;

namespace TalleRex.Tests.WebPortalLibraries;

public class IntuneDeviceTemplateUiValidatorTests
{
    /// <summary>A devices controller that only searches its stored templates by a name fragment.</summary>
    public class DevicesWithTemplates : DispatchProxy
    {
        public List<IntuneDeviceTemplateUi> Templates { get; } = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod!.Name != nameof(IDevicesController.GetIntuneDeviceTemplates))
                throw new InvalidOperationException(targetMethod.Name);
            var filter = (IntuneTemplatesPagedFilter)args![0]!;
            var found = Templates.Where(t => t.Name.Contains(filter.FilterValue, StringComparison.OrdinalIgnoreCase)).ToArray();
            return Task.FromResult(new TablePagedDataUi<IntuneDeviceTemplateUi> { Data = found, Total = found.Length });
        }
    }

    [Fact]
    public async Task TemplateNames_AreUniqueIgnoringCase()
    {
        var devices = DispatchProxy.Create<IDevicesController, DevicesWithTemplates>();
        ((DevicesWithTemplates)(object)devices).Templates.Add(new IntuneDeviceTemplateUi { Id = 1, Name = "Baseline" });
        var validator = new IntuneDeviceTemplateUiValidator(devices, new StringLocalizer<IntuneDeviceTemplateUiValidator>(
            new ResourceManagerStringLocalizerFactory(Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));

        Assert.False((await validator.ValidateAsync(new IntuneDeviceTemplateUi { Name = "BASELINE" })).IsValid);
        Assert.True((await validator.ValidateAsync(new IntuneDeviceTemplateUi { Id = 1, Name = "baseline" })).IsValid);
        Assert.True((await validator.ValidateAsync(new IntuneDeviceTemplateUi { Name = "Baseline 2" })).IsValid);
    }
}
