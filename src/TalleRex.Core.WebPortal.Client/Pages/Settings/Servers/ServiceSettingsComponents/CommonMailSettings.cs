/*
 * Renders a settings form with one field, the server IP address id, shared by six mail provider
 * keys. The field is edited with an IP address selector that is given the current server's id, and
 * the chosen id is written back to the model through the selector's change callback. As in the
 * other settings forms, the base component supplies Model, IsLoading and ServerId and gets the
 * EditForm back through Form.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    /// <summary>
    /// One component serves all of these mail providers, because each one only needs the server IP
    /// address setting.
    /// </summary>
    [ServiceSettingsComponent("AbilityMailServer", "ArgoMail", "hMailServer", "hMailServer43", "hMailServer5", "MailEnable")]
    public class CommonMailSettings : BaseServiceSettingsComponent<CommonMailSettingsUi>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SpinnerWrapper>(0);
            builder.AddComponentParameter(1, "IsLoading", IsLoading);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerBuilder =>
            {
                if (Model == null)
                {
                    // An early return leaves the wrapper with no children, so the selector and the
                    // ServerId it needs are not used until a model is loaded.
                    return;
                }

                spinnerBuilder.OpenComponent<EditForm>(4);
                spinnerBuilder.AddComponentParameter(5, "Model", Model);
                spinnerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // The field holds an integer address id, not an address string; the selector
                    // lists the addresses of the server given by ServerId.
                    formBuilder.OpenComponent<EditorWithLabelFor<int>>(7);
                    // The int generic argument of the editor matches the int type of
                    // ServerIpAddress that this expression names.
                    formBuilder.AddComponentParameter(8, "For", (Expression<Func<int>>)(() => Model.ServerIpAddress));
                    formBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<SelectIPAddress>(10);
                        // ServerId is passed on each render, so if the base changes it, the
                        // selector gets the new id the next time this component renders.
                        editorBuilder.AddComponentParameter(11, "ServerId", ServerId);
                        editorBuilder.AddComponentParameter(12, "Style", ButtonStyle.Secondary);
                        editorBuilder.AddComponentParameter(13, "Class", "mt-2");
                        // The parameter names keep the selector component's own spelling,
                        // "IPAdressId", and have to match it exactly.
                        editorBuilder.AddComponentParameter(14, "IPAdressId", Model.ServerIpAddress);
                        // The selector reports an int id; for example, picking the address with id
                        // 7 sets ServerIpAddress to 7, and the next render passes 7 back as
                        // IPAdressId.
                        editorBuilder.AddComponentParameter(15, "IPAdressIdChanged", EventCallback.Factory.Create<int>(this, value => Model.ServerIpAddress = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();
                }));
                // Sequence 16 follows the selector's last parameter; the capture runs inside the
                // Model check, so Form is only assigned once a model exists.
                spinnerBuilder.AddComponentReferenceCapture(16, component => Form = (EditForm)component);
                spinnerBuilder.CloseComponent();
            }));
            // Closes the spinner wrapper, the one root frame of this tree.
            builder.CloseComponent();
        }
    }
}
