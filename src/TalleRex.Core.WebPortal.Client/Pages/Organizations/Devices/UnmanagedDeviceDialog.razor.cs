/*
 * Modal dialog that shows the details of one managed device as read-only labelled fields. A parent
 * keeps a reference to this component and calls OpenDialog with the device. OpenDialog stores the
 * device, re-renders so the body is built from it, and then opens the ModalDialog whose reference
 * was captured during rendering. Until a device has been set, the body shows only a spinner. Text
 * properties go through AddTextField, and the two boolean properties go through AddYesNoField,
 * which prints a localized yes or no instead of an input.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices
{
    public class UnmanagedDeviceDialog : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until this component has
        /// rendered once.
        /// </summary>
        private ModalDialog _modalDialog;
        /// <summary>
        /// The device being shown. It stays set after the dialog is used, and a later OpenDialog
        /// call replaces it.
        /// </summary>
        private ManagedDeviceUi _device;

        public async Task OpenDialog(ManagedDeviceUi device)
        {
            // A call made before the first render finds no dialog reference and returns without
            // storing the device or opening anything.
            if (_modalDialog == null) return;
            _device = device;
            // Re-render before opening so the dialog opens with the new device's fields rather
            // than the previous one's.
            StateHasChanged();
            await _modalDialog.OpenDialog();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Dialog.Title", null));
            builder.AddComponentParameter(2, "Width", "800px");
            builder.AddComponentParameter(3, "ShowMessageBox", false);
            builder.AddComponentParameter(4, "ShowOkButton", false);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderDeviceDetails);
            builder.AddComponentReferenceCapture(6, component => _modalDialog = (ModalDialog)component);
            builder.CloseComponent();
        }

        private void RenderDeviceDetails(RenderTreeBuilder builder)
        {
            if (_device == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            // Sequences step by 10 because each helper also uses its own sequence plus 1 and plus
            // 2. For example, the field at 10 also takes 11 and 12, which leaves 20 free for the
            // next field.
            AddTextField(builder, 10, () => _device.DisplayName, _device.DisplayName, value => _device.DisplayName = value);
            AddTextField(builder, 20, () => _device.DeviceId, _device.DeviceId, value => _device.DeviceId = value);
            AddTextField(builder, 30, () => _device.ObjectId, _device.ObjectId, value => _device.ObjectId = value);
            AddYesNoField(builder, 40, () => _device.Enabled, _device.Enabled);
            AddTextField(builder, 50, () => _device.OperatingSystem, _device.OperatingSystem, value => _device.OperatingSystem = value);
            AddTextField(builder, 60, () => _device.Ownership, _device.Ownership, value => _device.Ownership = value);
            AddTextField(builder, 70, () => _device.Version, _device.Version, value => _device.Version = value);
            AddTextField(builder, 80, () => _device.JoinType, _device.JoinType, value => _device.JoinType = value);
            AddTextField(builder, 90, () => _device.Owner, _device.Owner, value => _device.Owner = value);
            AddTextField(builder, 100, () => _device.UserPrincipalName, _device.UserPrincipalName, value => _device.UserPrincipalName = value);
            AddTextField(builder, 110, () => _device.ManagementAgent, _device.ManagementAgent, value => _device.ManagementAgent = value);
            // IsCompliant is nullable, so a missing value is shown as no, while Enabled is passed
            // as it stands.
            AddYesNoField(builder, 120, () => _device.IsCompliant, _device.IsCompliant.GetValueOrDefault());
            AddTextField(builder, 130, () => _device.Registered, _device.Registered, value => _device.Registered = value);
            AddTextField(builder, 140, () => _device.Activity, _device.Activity, value => _device.Activity = value);
        }

        private void AddTextField<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, T value, Action<T> setValue)
        {
            builder.OpenComponent<EditorWithLabelFor<T>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            // The value is captured when the dialog renders, so the input shows the property as it
            // was at that render. The read-only input still gets a ValueChanged callback that
            // writes back through setValue. The callback is created with this component as its
            // receiver, so the component re-renders after it runs.
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<T>>(0);
                content.AddComponentParameter(1, "ReadOnly", true);
                content.AddComponentParameter(2, "Value", value);
                content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void AddYesNoField<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, bool value)
        {
            builder.OpenComponent<EditorWithLabelFor<T>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content =>
            {
                // No input is rendered here; the child content is only the localized text for the
                // value.
                content.AddContent(0, value
                    ? LocalizationHelper.Localize(this, "Yes", null)
                    : LocalizationHelper.Localize(this, "no", null));
            }));
            builder.CloseComponent();
        }
    }
}
