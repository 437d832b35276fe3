/*
 * Renders the settings form for the Windows2008, Windows2012 and Windows2016 providers. It always
 * shows a users-home text field, shows a location-drive field only for Windows2008, and shows a
 * localized notice when file services are not ready. During initialization it starts the
 * file-services check before awaiting base initialization, so the two overlap. The check's result
 * sets _fileServiceDisabled, which disables the drive field and shows the notice. The form sits
 * inside a SpinnerWrapper driven by IsLoading and renders nothing while Model is null.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    [ServiceSettingsComponent("Windows2008", "Windows2012", "Windows2016")]
    public partial class WindowsCommonSettings : BaseServiceSettingsComponent<WindowsCommonSettingsUi>
    {
        /// <summary>
        /// Stays false until the check returns, so the drive field starts enabled and the notice
        /// starts hidden; if the check throws, it stays false.
        /// </summary>
        private bool _fileServiceDisabled = false;

        /// <summary>
        /// The comparison is exact and case-sensitive, so "windows2008" does not match and the
        /// drive field stays hidden.
        /// </summary>
        private bool IsWindows2008Provider => string.Equals(ProviderEditorControl, "Windows2008", StringComparison.InvariantCulture);

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The task starts before the base initialization is awaited, so the check runs
                // while the base work runs instead of after it.
                var fileServicesTask = ServiceController.CheckFileServicesInstallation(ServiceId);
                await base.OnInitializedAsync();

                // Renders the form with whatever the base loaded while the check is still pending;
                // the framework renders again once this method completes and picks up the flag.
                StateHasChanged();
                var isReady = await fileServicesTask;
                // A false result (not installed) becomes true here, which disables the drive field
                // and shows the notice.
                _fileServiceDisabled = !isReady;
            }
            catch (Exception ex)
            {
                // Failures from either the check or the base initialization end up here and are
                // shown as a toast; the flag keeps its previous value.
                await ErrorHelper.ToastError(JsRuntime, ex);
            }
        }

        /// <summary>
        /// The sequence numbers are fixed literals, so the renderer can match frames between
        /// renders; each one must stay unique and tied to its position in the code.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SpinnerWrapper>(0);
            builder.AddComponentParameter(1, "IsLoading", IsLoading);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerBuilder =>
            {
                // With no model, the spinner gets empty content instead of a form bound to null.
                if (Model == null)
                {
                    return;
                }

                spinnerBuilder.OpenComponent<EditForm>(4);
                spinnerBuilder.AddComponentParameter(5, "Model", Model);
                spinnerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(7);
                    // The expression lets EditorWithLabelFor identify the bound property, for
                    // example to build its label.
                    formBuilder.AddComponentParameter(8, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => Model.UsersHome));
                    formBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(10);
                        editorBuilder.AddComponentParameter(11, "Value", Model.UsersHome);
                        // Edits are written straight into Model, and the next render reads them
                        // back through Value.
                        editorBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.UsersHome = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    if (IsWindows2008Provider)
                    {
                        formBuilder.OpenComponent<EditorWithLabelFor<string>>(13);
                        formBuilder.AddComponentParameter(14, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => Model.LocationDrive));
                        formBuilder.AddComponentParameter(15, "ChildContent", (RenderFragment)(editorBuilder =>
                        {
                            editorBuilder.OpenComponent<TextInput<string>>(16);
                            // Only the drive field is disabled; the users-home field stays
                            // editable whatever the check returns.
                            editorBuilder.AddComponentParameter(17, "Disabled", _fileServiceDisabled);
                            editorBuilder.AddComponentParameter(18, "Value", Model.LocationDrive);
                            editorBuilder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.LocationDrive = value));
                            editorBuilder.CloseComponent();
                        }));
                        formBuilder.CloseComponent();
                    }

                    // This condition does not depend on the provider, so Windows2012 and
                    // Windows2016 also show the notice when the check fails.
                    if (_fileServiceDisabled)
                    {
                        formBuilder.OpenElement(20, "span");
                        formBuilder.AddContent(21, LocalizationHelper.Localize(this, "InstallFileServices"));
                        formBuilder.CloseElement();
                    }
                }));
                // Stores the EditForm instance in Form after the framework creates it.
                spinnerBuilder.AddComponentReferenceCapture(22, component => Form = (EditForm)component);
                spinnerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
