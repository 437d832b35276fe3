/*
 * Renders the CerberusFTP settings form: a service URL, an admin user name and an admin password,
 * inside the same spinner-wrapped EditForm used by the other settings components. The two text
 * fields write into the model as they change. The password goes through a secret input whose
 * keep-existing state is read and written through base-class helpers keyed by the property name.
 * Model and IsLoading come from the base component, which gets the form back through Form.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    /// <summary>
    /// Bound to the "CerberusFTP6" provider key only.
    /// </summary>
    [ServiceSettingsComponent("CerberusFTP6")]
    public class CerberusFtp : BaseServiceSettingsComponent<CerberusFtpSettingsUi>
    {
        /// <summary>
        /// The tree has the same shape as the other settings forms: a wrapper at sequence 0, a
        /// null-model guard, then an EditForm whose editors use ascending sequence numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SpinnerWrapper>(0);
            builder.AddComponentParameter(1, "IsLoading", IsLoading);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerBuilder =>
            {
                if (Model == null)
                {
                    // While Model is null nothing below runs, including the password lookups, so
                    // they are only made once a model exists.
                    return;
                }

                spinnerBuilder.OpenComponent<EditForm>(4);
                spinnerBuilder.AddComponentParameter(5, "Model", Model);
                spinnerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(7);
                    formBuilder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.ServiceUrl));
                    formBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(10);
                        editorBuilder.AddComponentParameter(11, "Value", Model.ServiceUrl);
                        // The callback's receiver is this component, so after the assignment it
                        // re-renders and the Value passed above shows the new URL.
                        editorBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ServiceUrl = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(14);
                    formBuilder.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => Model.AdminUsername));
                    formBuilder.AddComponentParameter(16, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(17);
                        editorBuilder.AddComponentParameter(18, "Value", Model.AdminUsername);
                        // The user name is stored exactly as typed, with no trimming here.
                        editorBuilder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AdminUsername = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    // For a stored secret, the user can keep the existing value instead of
                    // entering it again; the choice is tracked by the name "AdminPassword", which
                    // must match the model property.
                    formBuilder.OpenComponent<SecretInputFor>(21);
                    formBuilder.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => Model.AdminPassword));
                    // UseExisting is looked up again on every render, so once SetUseExisting has
                    // run and the component re-renders, the input shows the new choice.
                    formBuilder.AddComponentParameter(23, "UseExisting", GetUseExisting("AdminPassword"));
                    // The choice is recorded under the same name used by the two lookups next to
                    // it; any other string here would store it where GetUseExisting never reads
                    // it.
                    formBuilder.AddComponentParameter(24, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, (bool useExisting) => SetUseExisting("AdminPassword", useExisting)));
                    // The keep-existing option appears only when a password is already stored, so
                    // on first setup a value has to be typed.
                    formBuilder.AddComponentParameter(25, "ShowUseExisting", IsSecretStored("AdminPassword"));
                    formBuilder.AddComponentParameter(26, "Value", Model.AdminPassword);
                    // The typed password goes into the model whatever the UseExisting flag is;
                    // this component does not clear one when the other changes.
                    formBuilder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AdminPassword = value));
                    formBuilder.CloseComponent();
                }));
                // Sequence 28 follows the secret input's last parameter; like the editors, the
                // capture only runs once Model is set.
                spinnerBuilder.AddComponentReferenceCapture(28, component => Form = (EditForm)component);
                spinnerBuilder.CloseComponent();
            }));
            // Closes the root wrapper, which balances the OpenComponent at sequence 0.
            builder.CloseComponent();
        }
    }
}
