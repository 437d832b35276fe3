/*
 * Rejects an IntuneDeviceTemplateUi whose Name is empty or already taken by another template. The
 * devices controller is queried with the name as filter value in one unbounded page. Names are
 * compared ignoring case, and a match with the template's own Id is treated as no clash.
 */
using System;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Validators.Settings;

    public class IntuneDeviceTemplateUiValidator : AbstractValidator<IntuneDeviceTemplateUi>
    {
        public IntuneDeviceTemplateUiValidator(IDevicesController controller, IStringLocalizer<IntuneDeviceTemplateUiValidator> localizer)
        {
            RuleFor(model => model.Name)
                .NotEmpty()
                .MustAsync(async (template, _, _, _) =>
                {
                    // The async rule gets the whole template as its first argument, so both Name
                    // and Id are available for the lookup.
                    var data = await controller.GetIntuneDeviceTemplates(new IntuneTemplatesPagedFilter
                    {
                        FilterValue = template.Name,
                        OrderBy = string.Empty,
                        PageIndex = 0,
                        PageSize = int.MaxValue,
                        Platforms = [],
                    });

                    var found = Array.Find(data.Data, e => e.Name.Equals(template.Name, StringComparison.InvariantCultureIgnoreCase));
                    // A clash is reported only when a different template owns the same name. Only
                    // the first match found is compared.
                    return found is null || found.Id == template.Id;
                })
                .WithMessage(localizer["TemplateNameExists"]);
        }
    }
