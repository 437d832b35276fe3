/*
 * Presents every TwoFactorProviderUi value in a localized dropdown and two-way binds the chosen
 * provider through TwoFactor and TwoFactorChanged. After each render it shows a warning when
 * one-time password is selected but HasAuthOtpSecret is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public partial class OrgUserTwoFactorAuth : ComponentBase
    {
        private List<DropdownSelectorItem<TwoFactorProviderUi>> _providers = [];
        private MessageBox _messageBox;

        [Inject] public IJSRuntime Js { get; set; } = null!;

        [Parameter]
        public TwoFactorProviderUi TwoFactor { get; set; }
        [Parameter]
        public EventCallback<TwoFactorProviderUi> TwoFactorChanged { get; set; }

        [Parameter]
        public bool HasAuthOtpSecret { get; set; }

        protected override void OnInitialized()
        {
            // Builds one item per enum value and uses the value's name as the localization key for
            // its label.
            _providers = [.. Enum.GetValues<TwoFactorProviderUi>().Select(x =>
                new DropdownSelectorItem<TwoFactorProviderUi>(x, LocalizationHelper.Localize<OrgUserTwoFactorAuth>(this, x.ToString())))];
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // This runs after every render, so hiding the message first removes the warning once
            // its condition stops holding; the null-conditional skips the call while no message
            // box is assigned.
            _messageBox?.Hide();
            if (TwoFactor == TwoFactorProviderUi.OneTimePassword && !HasAuthOtpSecret)
            {
                _messageBox?.ShowMessage(MessageBoxType.Warning, LocalizationHelper.Localize<OrgUserTwoFactorAuth>(this, "AuthOtpIsRequired"));
            }
        }

        private async Task SelectedTwoFactorChanged(TwoFactorProviderUi value)
        {
            // The local value is updated before notifying, so the component shows the new choice
            // even if the parent does not pass it back.
            TwoFactor = value;
            await TwoFactorChanged.InvokeAsync(TwoFactor);
        }
    }
}
