/*
 * Loads, edits and saves one Intune ESP profile; the same page creates, copies or updates,
 * depending on its query values. On initialization the profile is fetched by "id", or cloned from
 * "copyFromId" with its identity fields cleared, or built new with defaults. Submission validates
 * the form, then runs the create or update call through the cascaded BackgroundActions with
 * localized start and success messages. After a save-and-exit submit it navigates to the templates
 * page. Load and save errors are shown as toasts.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.IntuneEspTemplates
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/intune-esp-templates/edit")]
    public partial class Edit : ComponentBase
    {
        private IntuneEspProfileUi? _profile;
        private EditForm? _editForm = default;
        private SubmitButtonsPanel _buttonsPanel = default!;


        /// <summary>
        /// A positive value means the existing profile is edited; zero means a new one is created.
        /// After a create it holds the new profile's id.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int TemplateId
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// Read only when TemplateId is not positive.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "copyFromId")]
        public int CopyFromId
        {
            get;
            set;
        } = 0;


        [CascadingParameter]
        public BackgroundActions? BackgroundActions
        {
            get;
            set;
        }

        [Inject]
        private NavigationManager? NavigationManager
        {
            get;
            set;
        }

        [Inject]
        private IIntuneController? Controller
        {
            get;
            set;
        }

        [Inject]
        private IJSRuntime? Js
        {
            get;
            set;
        }

        /// <summary>
        /// These flags are set before and cleared after loading and saving, and the clearing also
        /// runs after a toasted error.
        /// </summary>
        private bool _isLoading = false;
        private bool _isUpdating = false;


        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            _isLoading = true;

            try
            {
                if (TemplateId > 0)
                {
                    _profile = await Controller!.GetEspProfile(TemplateId);
                }
                else if (CopyFromId > 0)
                {
                    // If the source is not found, an empty profile is used. The identity, default
                    // flag and organization link are cleared so that saving creates a separate
                    // profile and leaves the source unchanged.
                    IntuneEspProfileUi? src = await Controller!.GetEspProfile(CopyFromId);
                    _profile = src ?? new();
                    _profile.Id = 0;
                    _profile.DisplayName = string.Empty;
                    _profile.Description = string.Empty;
                    _profile.IsDefault = false;
                    _profile.IntuneEspOrganizationProfile = null;
                }
                else
                {
                    // A new profile starts with an empty name and a 60-minute install progress
                    // timeout.
                    _profile = new IntuneEspProfileUi
                    {
                        DisplayName = string.Empty,
                        InstallProgressTimeoutInMinutes = 60,
                    };
                }
            }
            catch (Exception ex)
            {
                // If loading fails, _profile can stay null, and HandleSubmit then does nothing.
                await ErrorHelper.ToastError(Js!, ex);
            }

            _isLoading = false;
        }


        private async Task HandleSubmit(EditContext context)
        {
            // Nothing is submitted until both the form and the profile exist.
            if (_editForm == null || _profile == null)
            {
                return;
            }

            if (!await _editForm.Validate())
            {
                return;
            }

            _isUpdating = true;

            try
            {
                // The message arguments are evaluated before the action runs, so a first create
                // shows the "Add" texts even though TemplateId changes inside the action.
                await BackgroundActions!.RunActionAsync(async () =>
                {
                    if (TemplateId > 0)
                    {
                        await Controller!.UpdateEspProfile(_profile);
                    }
                    else
                    {
                        // Keeping the new id means a later plain Save on this page updates the
                        // profile instead of creating another one.
                        TemplateId = await Controller!.CreateEspProfile(_profile);
                        _profile.Id = TemplateId;
                    }
                },
                    TemplateId > 0 ? LocalizationHelper.Localize<Edit>(this, "Init.Edit") : LocalizationHelper.Localize<Edit>(this, "Init.Add"),
                    TemplateId > 0 ? LocalizationHelper.Localize<Edit>(this, "Success.Edit") : LocalizationHelper.Localize<Edit>(this, "Success.Add"));

                // After a plain Save the user stays on the page; only the save-and-exit button
                // leaves it.
                if (_buttonsPanel!.IsSaveAndExitSubmit)
                {
                    RedirectBack();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js!, ex);
            }

            _isUpdating = false;
        }

        private void RedirectBack()
        {
            // This returns to the page built for Control.IntuneEspTemplates.
            string url = UrlInfo.BuildUrl(Control.IntuneEspTemplates);
            NavigationManager!.NavigateTo(url);
        }
    }
}
