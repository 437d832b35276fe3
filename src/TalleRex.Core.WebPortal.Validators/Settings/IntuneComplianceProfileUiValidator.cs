/*
 * Rejects an IntuneComplianceProfileUi whose Name is empty or already used by another compliance
 * profile. The uniqueness check asks the Intune controller for profiles filtered by the name, then
 * looks for an exact case-insensitive match. A match that carries the model's own Id does not
 * count as a clash, so an existing profile can be saved again under its current name.
 */
using System;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

namespace TalleRex.Core.WebPortal.Validators.Settings;

    public class IntuneComplianceProfileUiValidator : AbstractValidator<IntuneComplianceProfileUi>
    {
        public IntuneComplianceProfileUiValidator(IIntuneController controller, IStringLocalizer<IntuneComplianceProfileUiValidator> localizer)
        {
            RuleFor(model => model.Name)
                .NotEmpty()
                .MustAsync(async (template, _, _, _) =>
                {
                    // PageIndex 0 with PageSize int.MaxValue requests all filtered results as a
                    // single page, so the check is not limited to a first page.
                    var names = await controller.GetIntuneComplianceProfiles(new IntuneCompliantsPagedFilter
                    {
                        FilterValue = template.Name,
                        OrderBy = string.Empty,
                        PageIndex = 0,
                        PageSize = int.MaxValue,
                        Platforms = [],
                    });

                    var found = Array.Find(names.Data, e => e.Name.Equals(template.Name, StringComparison.InvariantCultureIgnoreCase));
                    // Example: editing profile Id 5 named "Baseline" finds itself and passes,
                    // while a new profile named "baseline" fails against Id 5.
                    return found is null || found.Id == template.Id;
                })
                .WithMessage(localizer["TemplateNameExists"]);
        }
    }
