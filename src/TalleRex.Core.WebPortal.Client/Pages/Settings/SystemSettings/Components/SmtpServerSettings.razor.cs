/*
 * Code-behind for a Blazor component that edits an SMTP settings model passed in by its parent,
 * asks an injected controller for the current refresh-token state, and keeps a private flag for
 * whether Entra information is shown.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public partial class SmtpServerSettings
    {
        private bool showEntraInfo;

        [Parameter]
        public SmtpServerSettingsModel Model { get; set; }

        [Parameter]
        public EventCallback<SmtpServerSettingsModel> ModelChanged { get; set; }

        [Parameter]
        public EventCallback OnUpdateRefreshToken { get; set; }

        [Inject]
        private Core.WebPortal.Controllers.Settings.ISystemSettingsSmtpController SystemSettingsSmtpController { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// NavigationManager.BaseUri always ends with a slash, so the API path is appended directly
        /// with no separator added.
        /// </summary>
        private string ReplayUrl => $"{NavigationManager.BaseUri}api/SmtpOAuthV2/";

        private async Task<RefreshTokenState> GetRefreshTokenState()
        {
            return await SystemSettingsSmtpController.GetRefreshTokenState();
        }

        private void EmailSettingsTypeChanged(SystemSettingsEmailType type)
        {
            // This sets the property on the shared model object but does not invoke ModelChanged,
            // so the parent receives no callback from this change.
            Model.EmailSettingsType = type;
        }

        private void ShowEntraInfo()
        {
            showEntraInfo = true;
        }

        private void HideEntraInfo()
        {
            showEntraInfo = false;
        }
    }
}
