/*
 * Renders the licensing wizard step, where a license can be requested through an editor or
 * uploaded as a file. The current license is held in _license. It is set either by the editor's or
 * the clear component's OnLicenseUpdated callback, or by re-reading it from the server after an
 * upload. While a license is present, the editor is collapsed and the quotas and clear sections
 * are shown. Only an upload followed by a non-null read enables the panel's next button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Licensing;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup
{
    /// <summary>
    /// A step to proceed to registration of a new TalleRex license.
    /// </summary>
    public class LicensingStep : ComponentBase
    {
        [Inject] private NavigationManager Nav { get; set; }

        [Inject] private ISystemController SystemController { get; set; }

        [Inject] private IFirstSetupController FirstStepController { get; set; }

        [Inject] private IInnerJS<Index> JsIndex { get; set; }

        private LicenseFileUi _license;

        /// <summary>
        /// Cascaded by the hosting step panel. It may be null, hence the null-conditional call
        /// below.
        /// </summary>
        [CascadingParameter(Name = "CurrentStepPanel")]
        public StepPanel<string> StepPanelRef { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            // Cast to MarkupString so the localized intro is inserted as raw HTML rather than
            // encoded text.
            builder.AddContent(1, (MarkupString)LocalizationHelper.Localize<LicensingStep>(this, "licenseIntroduceMessage"));
            builder.CloseElement();

            builder.OpenComponent<LicensingStepGetLicenseEditor>(3);
            builder.AddComponentParameter(4, "StepPanelRef", StepPanelRef);
            builder.AddComponentParameter(5, "OnLicenseUpdated", EventCallback.Factory.Create<LicenseFileUi>(this, LicenseUpdated));
            builder.AddComponentParameter(6, "Collapsed", _license != null);
            builder.CloseComponent();

            builder.OpenComponent<UploadLicense>(8);
            builder.AddComponentParameter(9, "OnLicenseUploaded", EventCallback.Factory.Create(this, LicenseUploaded));
            builder.CloseComponent();

            if (_license != null)
            {
                builder.OpenComponent<LicenseQuotas>(10);
                builder.AddComponentParameter(11, "License", _license);
                builder.CloseComponent();

                builder.OpenComponent<ClearLicense>(13);
                builder.AddComponentParameter(14, "License", _license);
                builder.AddComponentParameter(15, "OnLicenseUpdated", EventCallback.Factory.Create<LicenseFileUi>(this, LicenseUpdated));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Only stores the license and never enables or disables the next button. The re-render
        /// comes from the EventCallback completing.
        /// </summary>
        private async Task LicenseUpdated(LicenseFileUi license)
        {
            _license = license;
            await Task.CompletedTask;
        }

        private async Task LicenseUploaded()
        {
            // Read as the licence editor beside it reads it: with its quotas, verified by the server.
            _license = await SystemController.GetCurrentLicense(true, false);
            if (_license != null)
            {
                StepPanelRef?.EnableNextButton();
            }
            // Explicit re-render so the quotas and clear sections appear, or stay hidden if the
            // read returned null.
            StateHasChanged();
        }
    }
}
