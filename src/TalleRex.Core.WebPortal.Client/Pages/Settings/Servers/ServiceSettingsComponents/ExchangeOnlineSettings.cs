/*
 * Renders the Exchange Online settings form inside a spinner, shown only once Model is set, with a
 * labelled text input for the partner user name and a secret input for the partner password. The
 * secret input's use-existing flag is read and written through inherited helpers keyed by
 * PartnerPasswordKey. The toggle is offered only when a secret is already stored under that key.
 * Settings collection is left to the inherited GetSettingsDictionary.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("ExchangeOnline")]
public class ExchangeOnlineSettings : BaseServiceSettingsComponent<ExchangeOnlineSettingsUi>
{
    /// <summary>
    /// A single key shared by the get, set and stored-secret checks, so all three refer to the same
    /// secret.
    /// </summary>
    private const string PartnerPasswordKey = "PartnerPassword";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SpinnerWrapper>(0);
        builder.AddComponentParameter(1, "IsLoading", IsLoading);
        builder.AddComponentParameter(2, "DisplayLabel", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderForm);
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        if (Model is null)
        {
            return;
        }

        builder.OpenComponent<PortalEditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        // The EditContext is ignored; the fragment renders RenderFields against the current Model.
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)(context => RenderFields));
        builder.AddComponentReferenceCapture(3, value => Form = (PortalEditForm)value);
        builder.CloseComponent();
    }

    private void RenderFields(RenderTreeBuilder builder)
    {
        // Each field appears only once, so plain sequence numbers 0 to 9 are used without regions.
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.PartnerUsername));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<TextInput<string>>(0);
            inner.AddComponentParameter(1, "Value", Model.PartnerUsername);
            inner.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.PartnerUsername = value));
            inner.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SecretInputFor>(3);
        builder.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => Model.PartnerPassword));
        builder.AddComponentParameter(5, "UseExisting", GetUseExisting(PartnerPasswordKey));
        // Toggling the flag goes through SetUseExisting with the same key; the callback's receiver
        // re-renders the component, so GetUseExisting is read again.
        builder.AddComponentParameter(6, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, v => SetUseExisting(PartnerPasswordKey, v)));
        builder.AddComponentParameter(7, "ShowUseExisting", IsSecretStored(PartnerPasswordKey));
        builder.AddComponentParameter(8, "Value", Model.PartnerPassword);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.PartnerPassword = value));
        builder.CloseComponent();
    }
}
