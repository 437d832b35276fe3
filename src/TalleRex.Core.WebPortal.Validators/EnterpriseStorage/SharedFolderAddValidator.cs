/*
 * Validates a request to add a shared folder: the name must match the folder-name pattern, the
 * quota type and size must be set, and the size must fit in the organization's remaining
 * enterprise storage. That remaining space is fetched through the injected controller using the
 * instance's OrgItemId, so the rule runs asynchronously and the validator must be run through
 * ValidateAsync.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Validators.Attributes;
using System;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Validators.EnterpriseStorage
{
    /// <summary>
    /// Defines validation rules for <see cref="SharedFolderAdd"/>
    /// </summary>
    public class SharedFolderAddValidator : AbstractValidator<SharedFolderAdd>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SharedFolderAddValidator"/> class.
        /// </summary>
        public SharedFolderAddValidator(IOrganizationSharedController organizationSharedController, IStringLocalizer<SharedFolderAddValidator> localize)
        {
            RuleFor(x => x.Name)
                .Matches(RegexPatterns.CorrectFolderNameRegex())
                .NotEmpty();
            RuleFor(x => x.FsrmQuotaType).NotEmpty();
            RuleFor(x => x.FolderSize)
                .NotEmpty()
                .CustomAsync(async (folderSize, context, _) =>
                {
                    var data = await organizationSharedController.GetOrganizationStatisticsByOrganization(context.InstanceToValidate.OrgItemId);
                    // An allocation of -1 skips the capacity check entirely, so any non-empty size
                    // passes.
                    if (data.AllocatedEnterpriseStorageSpace != -1)
                    {
                        // Free space is (allocated − used) / 1024, rounded to two decimals; for
                        // example, 10240 allocated and 5120 used give 5, so a folder size of 6
                        // fails and 5 passes.
                        var currentFreeSpace = Math.Round(((double)data.AllocatedEnterpriseStorageSpace - (double)data.UsedEnterpriseStorageSpace) / 1024, 2);
                        if (currentFreeSpace < folderSize)
                        {
                            // The localized FolderSizeMaxValue text is formatted with the computed
                            // free space.
                            context.AddFailure(string.Format(CultureInfo.InvariantCulture, localize["FolderSizeMaxValue"], currentFreeSpace));
                        }
                    }
                });
        }
    }
}
