/*
 * Renders the settings form for the "AzureDNS" service key. A spinner wrapper holds an EditForm,
 * but only once Model is non-null. The form has text editors for TenantId, ClientId,
 * SubscriptionId and ResourceGroupName and a secret input for ClientSecret. Each input reads its
 * value from Model and writes edits straight back through a ValueChanged callback, so Model always
 * holds the current form state. The ClientSecret input also carries the base class's use-existing
 * state for that property, and the rendered EditForm instance is captured into Form.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// The string "AzureDNS" is the key this component is registered under; it is a literal, so
/// renaming the class leaves the key unchanged.
/// </summary>
[Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent.ServiceSettingsComponent("AzureDNS")]
public class AzureDnsSettings : BaseServiceSettingsComponent<AzureDnsSettingsUi>
{
    /// <summary>
    /// The render tree is built by hand, and each integer sequence number is fixed to its call
    /// site. The numbers must stay unique and unchanged across renders so the renderer can diff
    /// frames, so a new element needs a fresh number rather than a renumbering of the others.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SpinnerWrapper>(0);
        builder.AddComponentParameter(1, "IsLoading", IsLoading);
        builder.AddComponentParameter(2, "DisplayLabel", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerContent =>
        {
            // While Model is null only the empty spinner wrapper is rendered, with no form and no
            // reference capture, so Form stays unset until a render that has a model.
            if (Model != null)
            {
                spinnerContent.OpenComponent<EditForm>(4);
                spinnerContent.AddComponentParameter(5, "Model", Model);
                spinnerContent.AddAttribute(6, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => formContent =>
                {
                    formContent.OpenComponent<EditorWithLabelFor<string>>(7);
                    // The For lambda reaches Model through the component rather than through a
                    // captured copy, so it reflects whichever Model instance is current when it is
                    // evaluated.
                    formContent.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.TenantId));
                    formContent.AddAttribute(9, "ChildContent", (RenderFragment)(editorContent =>
                    {
                        editorContent.OpenComponent<TextInput<string>>(10);
                        editorContent.AddComponentParameter(11, "Value", Model.TenantId);
                        // Creating the callback with this as receiver makes Blazor re-render this
                        // component after each change, so the form shows the updated value.
                        editorContent.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.TenantId = value));
                        editorContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                    formContent.AddMarkupContent(13, "\r\n            ");

                    formContent.OpenComponent<EditorWithLabelFor<string>>(14);
                    formContent.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => Model.ClientId));
                    formContent.AddAttribute(16, "ChildContent", (RenderFragment)(editorContent =>
                    {
                        editorContent.OpenComponent<TextInput<string>>(17);
                        editorContent.AddComponentParameter(18, "Value", Model.ClientId);
                        editorContent.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ClientId = value));
                        editorContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                    formContent.AddMarkupContent(20, "\r\n            ");

                    formContent.OpenComponent<SecretInputFor>(21);
                    formContent.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => Model.ClientSecret));
                    // GetUseExisting, SetUseExisting and IsSecretStored all use
                    // nameof(AzureDnsSettingsUi.ClientSecret), which gives the key "ClientSecret".
                    // The three calls must share that key, or the toggle, its stored state and its
                    // visibility would refer to different entries.
                    formContent.AddComponentParameter(23, "UseExisting", GetUseExisting(nameof(AzureDnsSettingsUi.ClientSecret)));
                    formContent.AddComponentParameter(24, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, v => SetUseExisting(nameof(AzureDnsSettingsUi.ClientSecret), v)));
                    formContent.AddComponentParameter(25, "ShowUseExisting", IsSecretStored(nameof(AzureDnsSettingsUi.ClientSecret)));
                    formContent.AddComponentParameter(26, "Value", Model.ClientSecret);
                    // The typed secret goes into Model.ClientSecret, while the use-existing flag
                    // is kept separately through SetUseExisting.
                    formContent.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ClientSecret = value));
                    formContent.CloseComponent();
                    formContent.AddMarkupContent(28, "\r\n            ");

                    formContent.OpenComponent<EditorWithLabelFor<string>>(29);
                    formContent.AddComponentParameter(30, "For", (Expression<Func<string>>)(() => Model.SubscriptionId));
                    formContent.AddAttribute(31, "ChildContent", (RenderFragment)(editorContent =>
                    {
                        editorContent.OpenComponent<TextInput<string>>(32);
                        editorContent.AddComponentParameter(33, "Value", Model.SubscriptionId);
                        editorContent.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.SubscriptionId = value));
                        editorContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                    formContent.AddMarkupContent(35, "\r\n            ");

                    formContent.OpenComponent<EditorWithLabelFor<string>>(36);
                    formContent.AddComponentParameter(37, "For", (Expression<Func<string>>)(() => Model.ResourceGroupName));
                    formContent.AddAttribute(38, "ChildContent", (RenderFragment)(editorContent =>
                    {
                        editorContent.OpenComponent<TextInput<string>>(39);
                        editorContent.AddComponentParameter(40, "Value", Model.ResourceGroupName);
                        editorContent.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ResourceGroupName = value));
                        editorContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                }));
                // After the EditForm renders, its instance is stored in Form so code outside
                // BuildRenderTree can reach it. The cast holds because the capture is attached to
                // the EditForm component opened just above.
                spinnerContent.AddComponentReferenceCapture(42, form => Form = (EditForm)form);
                spinnerContent.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
