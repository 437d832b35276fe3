using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Validators.EnterpriseStorage;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalValidators;

/// <summary>The cloud folder create page's form: a folder with a Soft quota (the first choice) is submitted.</summary>
public class SharedFolderAddValidatorTests
{
    [Fact]
    public async Task A_folder_with_a_soft_quota_is_valid()
    {
        var (shared, _) = ControllerFake.Create<IOrganizationSharedController>((_, _) =>
            Task.FromResult(new OrganizationStatisticsUi { AllocatedEnterpriseStorageSpace = -1 }));
        var validator = new SharedFolderAddValidator(shared, new StringLocalizer<SharedFolderAddValidator>(
            new ResourceManagerStringLocalizerFactory(Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));

        var result = await validator.ValidateAsync(new SharedFolderAdd { OrgItemId = 8, Name = "Docs", FolderSize = 1, FsrmQuotaType = FolderQuotaType.Soft });

        Assert.True(result.IsValid, string.Join("; ", result.Errors));
    }
}
