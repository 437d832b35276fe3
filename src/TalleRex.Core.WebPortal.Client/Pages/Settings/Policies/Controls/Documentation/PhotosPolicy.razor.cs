/*
 * Loads the photos policy settings for UserId into Model when the component initialises, and saves
 * them on submit. IsLoading is set before the fetch and cleared only after the base initialisation
 * finishes, so it covers both steps. After a save, the returned settings replace Model only when
 * the form is not saving and exiting, and the menu is then reset.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation
{
    using System = global::System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Microsoft.Extensions.Localization;
    using Microsoft.AspNetCore.Authorization;
    using global::TalleRex.Core.WebPortal.Client;
    using global::TalleRex.Core.WebPortal.Client.Shared;
    using global::TalleRex.Core.WebPortal.Components;
    using global::TalleRex.Core.WebPortal.Components.FormControls;
    using global::TalleRex.Core.WebPortal.Shared.Helpers;
#nullable restore
    using global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
    using global::TalleRex.Core.WebPortal.Controllers.Settings.Policies;
    using global::TalleRex.Core.WebPortal.Controllers;
    using global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
    using global::TalleRex.Core.WebPortal.Dto.Documentation;
    public partial class PhotosPolicy : ControlBase<PhotosPolicyUi>
    {

        [Inject]
        protected IDocumentationPoliciesController PoliciesController { get; set; }
        [Inject]
        protected IMenuController MenuController { get; set; }
        /// <summary>
        /// HandleSubmit reads SaveAndExit from this field, so it must be assigned before any
        /// submit.
        /// </summary>
        FormBase<PhotosPolicyUi> _form;

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            Model = await PoliciesController.GetPhotosPolicySettings(UserId);

            await base.OnInitializedAsync();

            IsLoading = false;
        }

        protected override async Task HandleSubmit()
        {
            var model = await PoliciesController.SavePhotosPolicySettings(UserId, Model);

            // When the user stays on the page, Model takes the copy returned by
            // SavePhotosPolicySettings in place of the edited one.
            if (_form.SaveAndExit == false)
            {
                Model = model;
            }

            await MenuController.ResetMenu();
        }
    }
}
#pragma warning restore 1591
