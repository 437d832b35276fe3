/*
 * Shows a confirmation dialog when a location's manager changes: it displays the proposed new
 * manager and the previous one side by side and reports whichever the user keeps. The markup is
 * built by hand in BuildRenderTree around a ModalDialog, whose instance is captured into _modal
 * once it renders. A caller must let the component render before calling OpenDialog, which stores
 * both managers and opens the modal. Confirm reports the new manager and Cancel reports the old
 * one; either button closes the modal first and then raises OnManagerSelected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public class LocationManagerChangedDialog : ComponentBase
    {
        [Inject]
        private IconsService Icons { get; set; }
        
        /// <summary>
        /// Filled in by the component reference capture in BuildRenderTree, so it stays null until
        /// the first render has completed.
        /// </summary>
        private ModalDialog _modal;
        /// <summary>
        /// The two candidates are kept between OpenDialog and a button click; the render tree reads
        /// them to fill the read-only fields.
        /// </summary>
        private OrganizationUserUi _oldManager;
        private OrganizationUserUi _newManager;

        [Parameter]
        public EventCallback<OrganizationUserUi> OnManagerSelected { get; set; }

        /// <summary>
        /// If called before the modal has rendered, this returns without storing the managers or
        /// showing anything.
        /// </summary>
        public async Task OpenDialog(OrganizationUserUi oldManager, OrganizationUserUi newManager)
        {
            if (_modal is null) return;
            _oldManager = oldManager;
            _newManager = newManager;
            
            await _modal.OpenDialog();
        }

        /// <summary>
        /// Bound to the Confirm button: the proposed new manager is kept.
        /// </summary>
        private async Task SelectNew()
        {
            await CloseDialog();
            await SelectManager(_newManager);
        }
        /// <summary>
        /// Bound to the Cancel button: the change is rejected by reporting the previous manager
        /// back.
        /// </summary>
        private async Task SelectOld()
        {
            await CloseDialog();
            await SelectManager(_oldManager);
        }
        
        /// <summary>
        /// With no subscriber, the choice is dropped silently after the dialog closes.
        /// </summary>
        private async Task SelectManager(OrganizationUserUi selection)
        {
            if (OnManagerSelected.HasDelegate)
            {
                await OnManagerSelected.InvokeAsync(selection);
            }
        }

        private async Task CloseDialog()
        {
            if (_modal is null) return;
            await _modal.Close();
        }

        /// <summary>
        /// Produces "DisplayName (UserPrincipalName)", for example DisplayName "Ann" with
        /// UserPrincipalName "u1" gives "Ann (u1)". An empty principal name still leaves the
        /// separating space, so the result is "Ann ". A null manager gives an empty string.
        /// </summary>
        private static string GetManagerName(OrganizationUserUi manager)
        {
            if (manager is null)
                return string.Empty;
            
            return manager.DisplayName +
                   $" {(string.IsNullOrEmpty(manager.UserPrincipalName) ? string.Empty : $"({manager.UserPrincipalName})")}";
        }

        private string Text(string key)
        {
            return LocalizationHelper.Localize<LocationManagerChangedDialog>(this, key, null);
        }

        /// <summary>
        /// The integer sequence numbers are fixed and unique within this method, which is what
        /// Blazor's diffing relies on. Any edit must keep each number stable and unused elsewhere
        /// in the method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "Title", Text("Text_Title"));
            builder.AddComponentParameter(2, "ShowOkButton", false);
            builder.AddComponentParameter(3, "ShowCancelButton", false);
            builder.AddComponentParameter(4, "ShowMessageBox", false);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Alert>(6);
                content.AddComponentParameter(7, "Style", AlertStyle.Warning);
                content.AddAttribute(8, "ChildContent", (RenderFragment)(alert =>
                    alert.AddContent(9, Text("Text_ManagerChangeMessage"))));
                content.CloseComponent();
                content.AddMarkupContent(10, "\r\n\r\n    ");

                content.OpenComponent<EditorWithLabel>(11);
                content.AddComponentParameter(12, "Label", Text("Label_NewManager"));
                content.AddAttribute(13, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(14);
                    // The field only displays a name. The empty ValueChanged callback gives the
                    // bound input a handler that does nothing.
                    editor.AddComponentParameter(15, "ReadOnly", true);
                    editor.AddComponentParameter(16, "Autocomplete", Autocomplete.Off);
                    editor.AddComponentParameter(17, "Value", GetManagerName(_newManager));
                    editor.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, EventCallback<string>.Empty));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(19, "\r\n\r\n    ");

                content.OpenComponent<EditorWithLabel>(20);
                content.AddComponentParameter(21, "Label", Text("Label_OldManager"));
                content.AddAttribute(22, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(23);
                    editor.AddComponentParameter(24, "ReadOnly", true);
                    editor.AddComponentParameter(25, "Autocomplete", Autocomplete.Off);
                    editor.AddComponentParameter(26, "Value", GetManagerName(_oldManager));
                    editor.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, EventCallback<string>.Empty));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(28, "\r\n\r\n    ");

                content.OpenElement(29, "div");
                content.AddAttribute(30, "class", "card-body text-center");

                content.OpenComponent<Button>(31);
                // Confirm is a Submit-type button, while Cancel below is a plain Button type. Both
                // route through OnClick to their handlers.
                content.AddComponentParameter(32, "Type", ButtonType.Submit);
                content.AddComponentParameter(33, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(34, "IconClass", Icons.Class(IconUi.Check, IconSize.Large));
                content.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create(this, SelectNew));
                content.AddAttribute(36, "ChildContent", (RenderFragment)(button =>
                    button.AddContent(37, Text("Button_Confirm"))));
                content.CloseComponent();
                content.AddMarkupContent(38, "\r\n        ");

                content.OpenComponent<Button>(39);
                content.AddComponentParameter(40, "Type", ButtonType.Button);
                content.AddComponentParameter(41, "Style", ButtonStyle.Secondary);
                content.AddComponentParameter(42, "IconClass", Icons.Class(IconUi.Close, IconSize.Large));
                content.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create(this, SelectOld));
                content.AddAttribute(44, "ChildContent", (RenderFragment)(button =>
                    button.AddContent(45, Text("Button_Cancel"))));
                content.CloseComponent();

                content.CloseElement();
            }));
            // Captures the rendered ModalDialog into _modal; OpenDialog and CloseDialog do nothing
            // until this has run.
            builder.AddComponentReferenceCapture(46, component => _modal = (ModalDialog)component);
            builder.CloseComponent();
        }
    }
}   
