using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization {
    public partial class GlobalExchangeOnlineSecurityPolicy : ControlBase<GlobalExchangeOnlineSecurityPolicyUi> {
        #region Constants

        /// <inheritdoc cref="TargetedUserProtectionActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi>[] TargetedUserProtectionActionDropdownItems { get => [
            new(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.NoAction, LocTargetedUserProtectionAction[Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.NoAction.ToString()]),
            new(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.BccMessage, LocTargetedUserProtectionAction[Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.BccMessage.ToString()]),
            new(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Delete, LocTargetedUserProtectionAction[Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Delete.ToString()]),
            new(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.MoveToJmf, LocTargetedUserProtectionAction[Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.MoveToJmf.ToString()]),
            new(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Quarantine, LocTargetedUserProtectionAction[Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Quarantine.ToString()]),
            new(Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Redirect, LocTargetedUserProtectionAction[Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Redirect.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamSpamActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamSpamActionUi>[] AntiSpamSpamActionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamSpamActionUi.AddXHeader, LocAntiSpamSpamAction[Microsoft365SecurityAntiSpamSpamActionUi.AddXHeader.ToString()]),
            new(Microsoft365SecurityAntiSpamSpamActionUi.Delete, LocAntiSpamSpamAction[Microsoft365SecurityAntiSpamSpamActionUi.Delete.ToString()]),
            new(Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject, LocAntiSpamSpamAction[Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject.ToString()]),
            new(Microsoft365SecurityAntiSpamSpamActionUi.MoveToJmf, LocAntiSpamSpamAction[Microsoft365SecurityAntiSpamSpamActionUi.MoveToJmf.ToString()]),
            new(Microsoft365SecurityAntiSpamSpamActionUi.Quarantine, LocAntiSpamSpamAction[Microsoft365SecurityAntiSpamSpamActionUi.Quarantine.ToString()]),
            new(Microsoft365SecurityAntiSpamSpamActionUi.Redirect, LocAntiSpamSpamAction[Microsoft365SecurityAntiSpamSpamActionUi.Redirect.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamHighConfidenceSpamActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi>[] AntiSpamHighConfidenceSpamActionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.AddXHeader, LocAntiSpamHighConfidenceSpamAction[Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.AddXHeader.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Delete, LocAntiSpamHighConfidenceSpamAction[Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Delete.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.ModifySubject, LocAntiSpamHighConfidenceSpamAction[Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.ModifySubject.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.MoveToJmf, LocAntiSpamHighConfidenceSpamAction[Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.MoveToJmf.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Quarantine, LocAntiSpamHighConfidenceSpamAction[Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Quarantine.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Redirect, LocAntiSpamHighConfidenceSpamAction[Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Redirect.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamPhishSpamActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamPhishSpamActionUi>[] AntiSpamPhishSpamActionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamPhishSpamActionUi.AddXHeader, LocAntiSpamPhishSpamAction[Microsoft365SecurityAntiSpamPhishSpamActionUi.AddXHeader.ToString()]),
            new(Microsoft365SecurityAntiSpamPhishSpamActionUi.Delete, LocAntiSpamPhishSpamAction[Microsoft365SecurityAntiSpamPhishSpamActionUi.Delete.ToString()]),
            new(Microsoft365SecurityAntiSpamPhishSpamActionUi.ModifySubject, LocAntiSpamPhishSpamAction[Microsoft365SecurityAntiSpamPhishSpamActionUi.ModifySubject.ToString()]),
            new(Microsoft365SecurityAntiSpamPhishSpamActionUi.MoveToJmf, LocAntiSpamPhishSpamAction[Microsoft365SecurityAntiSpamPhishSpamActionUi.MoveToJmf.ToString()]),
            new(Microsoft365SecurityAntiSpamPhishSpamActionUi.Quarantine, LocAntiSpamPhishSpamAction[Microsoft365SecurityAntiSpamPhishSpamActionUi.Quarantine.ToString()]),
            new(Microsoft365SecurityAntiSpamPhishSpamActionUi.Redirect, LocAntiSpamPhishSpamAction[Microsoft365SecurityAntiSpamPhishSpamActionUi.Redirect.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamBulkSpamActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamBulkSpamActionUi>[] AntiSpamBulkSpamActionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader.ToString()]),
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.Delete, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.Delete.ToString()]),
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.ModifySubject, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.ModifySubject.ToString()]),
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.MoveToJmf, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.MoveToJmf.ToString()]),
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.NoAction, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.NoAction.ToString()]),
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.Quarantine, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.Quarantine.ToString()]),
            new(Microsoft365SecurityAntiSpamBulkSpamActionUi.Redirect, LocAntiSpamBulkSpamAction[Microsoft365SecurityAntiSpamBulkSpamActionUi.Redirect.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamHighConfidencePhishActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>[] AntiSpamHighConfidencePhishActionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.MoveToJmf, LocAntiSpamHighConfidencePhishAction[Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.MoveToJmf.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Redirect, LocAntiSpamHighConfidencePhishAction[Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Redirect.ToString()]),
            new(Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine, LocAntiSpamHighConfidencePhishAction[Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamTestModeActionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamTestModeActionUi>[] AntiSpamTestModeActionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamTestModeActionUi.None, LocAntiSpamTestModeAction[Microsoft365SecurityAntiSpamTestModeActionUi.None.ToString()]),
            new(Microsoft365SecurityAntiSpamTestModeActionUi.AddXHeader, LocAntiSpamTestModeAction[Microsoft365SecurityAntiSpamTestModeActionUi.AddXHeader.ToString()]),
            new(Microsoft365SecurityAntiSpamTestModeActionUi.BccMessage, LocAntiSpamTestModeAction[Microsoft365SecurityAntiSpamTestModeActionUi.BccMessage.ToString()]),
        ]; }

        /// <inheritdoc cref="AntiSpamFilteringOptionDropdownItems" />
        private DropdownItem<Microsoft365SecurityAntiSpamFilteringOptionUi>[] AntiSpamFilteringOptionDropdownItems { get => [
            new(Microsoft365SecurityAntiSpamFilteringOptionUi.Off, LocAntiSpamFilteringOption[Microsoft365SecurityAntiSpamFilteringOptionUi.Off.ToString()]),
            new(Microsoft365SecurityAntiSpamFilteringOptionUi.On, LocAntiSpamFilteringOption[Microsoft365SecurityAntiSpamFilteringOptionUi.On.ToString()]),
            new(Microsoft365SecurityAntiSpamFilteringOptionUi.Test, LocAntiSpamFilteringOption[Microsoft365SecurityAntiSpamFilteringOptionUi.Test.ToString()]),
        ]; }

        #endregion Constants
    }
}
