/*
 * Renders and saves the settings form for a server service registered under "RDS", building the
 * whole UI in C# render-tree code. OnInitializedAsync prepares the state the form reads: the base
 * settings, the Azure organization dropdown items, and the certificate the server already holds
 * for ServiceId. While the form is open, a picked certificate file and its password wait in
 * private fields. When GetSettingsDictionary collects the settings, it first clears an unused
 * central NPS value, then uploads any pending certificate, and only then asks the base class for
 * the dictionary. The render helpers all read from and write back to Model through ValueChanged
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    [ServiceSettingsComponent("RDS")]
    public class RdsSettings : BaseServiceSettingsComponent<RdsSettingsUi>
    {
        #region Properties

        /// <summary>
        /// Filled once during initialization from the connected organizations, with -1 and the
        /// localized "NotSelected" text passed to GetDropdownItems.
        /// </summary>
        private List<DropdownItem<int>> _azureOrganizationServiceItems;
        /// <summary>
        /// _currentCertificate is the server's certificate for ServiceId and is shown read-only;
        /// when it is null the panel shows "CertificateNotExist". _newCertificate holds a picked
        /// file that is not yet uploaded, and null means nothing is pending.
        /// </summary>
        private CertificateEntryUi _currentCertificate, _newCertificate;
        /// <summary>
        /// Bound to the password input and copied into the pending certificate only at upload time,
        /// so it is not cleared after an upload.
        /// </summary>
        private string _newCertificatePassword;

        #endregion

        /// <summary>
        /// On creating component
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Any failure is shown as a toast and the component still renders with whatever was
            // set before the throw. For example, if the organization request fails, the dropdown
            // items stay null and the current certificate is never fetched.
            try
            {
                await base.OnInitializedAsync();

                // CheckCentralNps does nothing while Model is null, so it runs after the base
                // initialization.
                CheckCentralNps();

                var organizationServiceItems = await ServiceController.GetAzureConnectedOrganizations();
                _azureOrganizationServiceItems =
                    organizationServiceItems.GetDropdownItems(-1, LocalizationHelper.Localize<RdsSettings>(this, "NotSelected"));

                _currentCertificate = await ServiceController.GetRdsCertificateByServiceId(ServiceId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JsRuntime, ex);
            }
        }

        /// <summary>
        /// The order matters. Normalizing and uploading happen before the base builds the
        /// dictionary. Upload errors are caught inside UpdateCertificate, so settings are still
        /// returned when the certificate upload fails.
        /// </summary>
        public override async Task<Dictionary<string, string>> GetSettingsDictionary()
        {
            CheckCentralNps();
            await UpdateCertificate();
            return await base.GetSettingsDictionary();
        }

        /// <summary>
        /// Example: with UseCentralNps false and CentralNps "nps01", CentralNps becomes an empty
        /// string, so a hidden value is not saved. When the flag is true, the value is left
        /// untouched.
        /// </summary>
        private void CheckCentralNps()
        {
            if (Model is not null)
            {
                Model.CentralNps = Model.UseCentralNps ? Model.CentralNps : string.Empty;
            }
        }

        #region Certificate

        /// <summary>
        /// Does nothing unless a file was picked. If AddRdsCertificate throws, _newCertificate
        /// stays set, so the next save tries the upload again. After a successful upload, the
        /// current certificate is re-read so the read-only panel shows what the server now holds.
        /// </summary>
        private async Task UpdateCertificate()
        {
            try
            {
                if (_newCertificate is not null)
                {
                    // The password is read here rather than when the file is picked, so edits made
                    // after choosing the file still apply.
                    _newCertificate.Hash = _newCertificatePassword;
                    await ServiceController.AddRdsCertificate(_newCertificate);
                    _newCertificate = null;
                    _currentCertificate = await ServiceController.GetRdsCertificateByServiceId(ServiceId);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JsRuntime, ex);
            }
        }

        #endregion

        /// <summary>
        /// After base binding, a null or empty group name gets the default text, so the editor
        /// never starts blank.
        /// </summary>
        public override void BindSettings()
        {
            base.BindSettings();

            if (string.IsNullOrEmpty(Model.MFADuoGroupName))
            {
                Model.MFADuoGroupName = "DUO MFA Account Sync";
            }
        }

        private async Task LoadFiles(InputFileChangeEventArgs e)
        {
            try
            {
                // The file is copied into memory in full before encoding.
                using (var ms = new MemoryStream())
                {
                    // OpenReadStream throws for files larger than 512000 bytes (500 KiB), and that
                    // exception is shown as a toast. Picking a new file replaces any certificate chosen
                    // earlier.
                    await using var fileStream = e.File.OpenReadStream(512000);
                    await fileStream.CopyToAsync(ms);

                    var bytes = ms.ToArray();

                    // The bytes are stored as Base64 so binary content fits a string property, and
                    // 3 bytes become 4 characters. ServiceId ties the entry to this service.
                    _newCertificate = new CertificateEntryUi
                    {
                        Content = Convert.ToBase64String(bytes),
                        FileName = e.File.Name,
                        ServiceId = ServiceId
                    };
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JsRuntime, ex);
            }
        }

        #region Layout

        /// <summary>
        /// BuildForm is passed as the wrapper's ChildContent, so the form is built whenever the
        /// spinner wrapper renders its content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SpinnerWrapper>(0);
            builder.AddComponentParameter(1, "IsLoading", IsLoading);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildForm);
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            // Nothing renders until Model exists, because every input below reads Model directly.
            if (Model is null)
            {
                return;
            }

            builder.OpenComponent<PortalEditForm>(0);
            builder.AddComponentParameter(1, "Model", Model);
            // The EditContext argument is ignored, and each input reads Model itself.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            // Keeps the rendered form instance in Form on every render.
            builder.AddComponentReferenceCapture(3, value => Form = (PortalEditForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each top-level item has a fixed sequence number, and the helpers wrap their output in a
        /// region. This lets their inner numbers restart at 0 without clashing. The conditional
        /// CentralNps editor keeps its own number 13, so toggling it does not shift the numbers of
        /// the items after it.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomValidationSummary>(0);
            builder.CloseComponent();

            AddPanel(builder, 1, "SslCertificate", BuildNewCertificateBody);
            AddPanel(builder, 2, "CurrentCertificate", BuildCurrentCertificateBody);
            AddPanel(builder, 3, "FullDesktop",
                body => AddTextEditor(body, 0, () => Model.GpoName, Model.GpoName, value => Model.GpoName = value));

            AddCheckBox(builder, 4, () => Model.AllowCollectionsImport, Model.AllowCollectionsImport,
                value => Model.AllowCollectionsImport = value);
            AddCheckBox(builder, 5, () => Model.IsAzureRds, Model.IsAzureRds, value => Model.IsAzureRds = value);

            AddEditorFor(builder, 6, () => Model.AzureOrganizationItemId, BuildAzureOrganizationSelector);

            // A null separator leaves SeparateSymbol unset, so ItemsList uses its own default. The
            // gateway list below passes ';' instead.
            AddItemsList(builder, 7, () => Model.ConnectionBroker, null,
                "BrokerAlreadyExist", "AddNewBroker", "NewConnectionBroker",
                Model.ConnectionBroker, value => Model.ConnectionBroker = value);

            AddTextEditor(builder, 8, () => Model.MFADuoGroupName, Model.MFADuoGroupName,
                value => Model.MFADuoGroupName = value);
            AddTextEditor(builder, 9, () => Model.RemoteAppTrustedRdpPublisherThumbprints, Model.RemoteAppTrustedRdpPublisherThumbprints,
                value => Model.RemoteAppTrustedRdpPublisherThumbprints = value);
            AddTextEditor(builder, 10, () => Model.RootOu, Model.RootOu, value => Model.RootOu = value);
            AddTextEditor(builder, 11, () => Model.ComputersRootOu, Model.ComputersRootOu,
                value => Model.ComputersRootOu = value);

            AddCheckBox(builder, 12, () => Model.UseCentralNps, Model.UseCentralNps, value => Model.UseCentralNps = value);

            // Ticking the checkbox writes Model.UseCentralNps through its callback, and the
            // re-render then shows or hides this editor.
            if (Model.UseCentralNps)
            {
                AddTextEditor(builder, 13, () => Model.CentralNps, Model.CentralNps, value => Model.CentralNps = value);
            }

            AddItemsList(builder, 14, () => Model.GwServrsList, ';',
                "GatewayServerAlreadyExist", "AddNewGatewayServer", "NewGatewayServer",
                Model.GwServrsList, value => Model.GwServrsList = value);
        }

        /// <summary>
        /// Renders the file picker, whose OnChange runs LoadFiles, followed by the password input.
        /// The outer sequence numbers 0 and 3 keep the two parts distinct.
        /// </summary>
        private void BuildNewCertificateBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", Localize("SelectCertificate"));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<FormControl>(0);
                content.AddComponentParameter(1, "ChildContent", (RenderFragment)(control =>
                {
                    control.OpenComponent<InputFile>(0);
                    control.AddComponentParameter(1, "OnChange",
                        EventCallback.Factory.Create<InputFileChangeEventArgs>(this, LoadFiles));
                    control.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(3);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<PasswordComponentFor>(0);
                group.AddComponentParameter(1, "PasswordPolicyType", default(PasswordPolicyType));
                group.AddComponentParameter(2, "Password", _newCertificatePassword);
                // Typing updates only the field, and UpdateCertificate reads it later.
                group.AddComponentParameter(3, "PasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => _newCertificatePassword = value));
                group.AddComponentParameter(4, "PasswordExpression",
                    (Expression<Func<string>>)(() => _newCertificatePassword));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders either the three certificate fields or the "not exist" message, never both,
        /// because of the early return. The message uses sequences 3 and 4 so it does not share
        /// numbers with the field branch.
        /// </summary>
        private void BuildCurrentCertificateBody(RenderTreeBuilder builder)
        {
            if (_currentCertificate is not null)
            {
                AddCertificateField(builder, 0, Localize("IssuedBy"), _currentCertificate.IssuedBy);
                AddCertificateField(builder, 1, Localize("SANName"), _currentCertificate.SanName);
                AddCertificateField(builder, 2, Localize("ExpiryDate"), _currentCertificate.ExpiryDate);
                return;
            }

            builder.OpenElement(3, "span");
            builder.AddContent(4, Localize("CertificateNotExist"));
            builder.CloseElement();
        }

        private void BuildAzureOrganizationSelector(RenderTreeBuilder builder)
        {
            // The dropdown shows Model.AzureOrganizationItemId as the selected key and writes each
            // new choice back to the same property.
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Dropdown<int>>(0);
                group.AddComponentParameter(1, "Items", _azureOrganizationServiceItems);
                group.AddComponentParameter(2, "Style", ButtonStyle.Secondary);
                group.AddComponentParameter(3, "IsFirstSelectedByDefault", true);
                group.AddComponentParameter(4, "SelectedKey", Model.AzureOrganizationItemId);
                group.AddComponentParameter(5, "SelectedKeyChanged",
                    EventCallback.Factory.Create<int>(this, value => Model.AzureOrganizationItemId = value));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region isolates the panel's inner sequence numbers from those of its siblings.
        /// </summary>
        private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "Header", (RenderFragment)(header => header.AddContent(0, Localize(headerKey))));
            builder.AddComponentParameter(2, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it uses no instance state. The value is passed as an object, so IssuedBy,
        /// SanName and ExpiryDate are shown as their text form.
        /// </summary>
        private static void AddCertificateField(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FlexLabel>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Body", (RenderFragment)(body =>
            {
                body.OpenElement(0, "label");
                body.AddContent(1, value);
                body.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The generic type lets the same labelled wrapper serve string fields and the int
        /// organization id. The expression goes to For, and the input itself comes from content.
        /// </summary>
        private static void AddEditorFor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> expression, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<T>>(0);
            builder.AddComponentParameter(1, "For", expression);
            builder.AddComponentParameter(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The expression only identifies the field for the wrapper. The shown value and the setter
        /// are passed separately, and the TextInput uses them to display and write back.
        /// </summary>
        private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> expression,
            string value, Action<string> setter)
        {
            AddEditorFor(builder, sequence, expression, content =>
            {
                content.OpenComponent<TextInput<string>>(0);
                content.AddComponentParameter(1, "Value", value);
                content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
                content.CloseComponent();
            });
        }

        /// <summary>
        /// Unlike the text editors, the checkbox is not wrapped in EditorWithLabelFor, and For and
        /// LabelClass go straight to CheckBoxFor.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> expression,
            bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "LabelClass", "form-label");
            builder.AddComponentParameter(2, "For", expression);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The whole list lives in a single string property. The three keys are localized here for
        /// the duplicate-item error, the modal title and the item title.
        /// </summary>
        private void AddItemsList(RenderTreeBuilder builder, int sequence, Expression<Func<string>> expression,
            char? separator, string alreadyExistKey, string modalTitleKey, string itemTitleKey,
            string value, Action<string> setter)
        {
            AddEditorFor(builder, sequence, expression, content =>
            {
                content.OpenComponent<ItemsList>(0);
                if (separator.HasValue)
                {
                    content.AddComponentParameter(1, "SeparateSymbol", separator);
                }
                content.AddComponentParameter(2, "ItemAlreadyExistErrorMessage", Localize(alreadyExistKey));
                content.AddComponentParameter(3, "ModalTitle", Localize(modalTitleKey));
                content.AddComponentParameter(4, "ItemTitle", Localize(itemTitleKey));
                content.AddComponentParameter(5, "Value", value);
                content.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
                content.CloseComponent();
            });
        }

        /// <summary>
        /// Every lookup is made under the RdsSettings type, so all keys used here must exist for
        /// this component.
        /// </summary>
        private string Localize(string key)
        {
            return LocalizationHelper.Localize<RdsSettings>(this, key);
        }

        #endregion
    }
}
