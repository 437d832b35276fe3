/*
 * Provides the editor for "Gene6FTP" service settings, built on the generic base component.
 * Initialization first loads the FTP sites for the service as dropdown items, then runs the base
 * load that fills Service and Model. The render tree wraps everything in a SpinnerWrapper driven
 * by IsLoading. Once Model exists, an EditForm shows text inputs for the install and logs folders,
 * a site dropdown and a checkbox for BuildUncFilesPath. Each control gets its current value from
 * Model and writes changes back through its own callback, and the form instance is captured into
 * Form.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[BaseServiceSettingsComponent.ServiceSettingsComponent(new[] { "Gene6FTP" })]
public class Gene6FtpSettings : BaseServiceSettingsComponent.BaseServiceSettingsComponent<Gene6FtpSettingsUi>
{
    private List<DropdownItem<string>> _sites;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // If this call throws, base.OnInitializedAsync is skipped, so IsLoading stays true and
            // Model stays null, leaving the spinner showing.
            _sites = (await ServiceController.GetFtpSitesForDropdown(ServiceId)).GetDropdownItems("0",
                LocalizationHelper.Localize<Gene6FtpSettings>(this, "SelectSite"));

            // The site list is filled before the base load runs, so the dropdown's Items are ready
            // by the time Model becomes non-null and the form renders.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex, null, 5000);
        }
    }

    // Sequence numbers are fixed literals so Blazor's diff can match each frame across renders;
    // gaps such as 13 and 20 are allowed, but each number must stay unique and unchanged.
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SpinnerWrapper>(0);
        builder.AddComponentParameter(1, "IsLoading", IsLoading);
        builder.AddComponentParameter(2, "DisplayLabel", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(spinnerContent =>
        {
            // Until the base load succeeds, the spinner wrapper renders no form content.
            if (Model == null) return;

            spinnerContent.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
            spinnerContent.AddComponentParameter(5, "Model", Model);
            // The EditContext passed in is not used; controls read and write Model directly.
            spinnerContent.AddComponentParameter(6, "ChildContent", (RenderFragment<EditContext>)(context => formContent =>
            {
                formContent.OpenComponent<EditorWithLabelFor<string>>(7);
                // The expression names the Model property for the labelled editor, while the
                // actual input is supplied as its child content.
                formContent.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.InstallFolder));
                formContent.AddComponentParameter(9, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(10);
                    editor.AddComponentParameter(11, "Value", Model.InstallFolder);
                    // Value plus ValueChanged is the manual form of two-way binding, so without
                    // this callback edits would never reach Model.InstallFolder.
                    editor.AddComponentParameter(12, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => { Model.InstallFolder = value; }));
                    editor.CloseComponent();
                }));
                formContent.CloseComponent();

                formContent.OpenComponent<EditorWithLabelFor<string>>(14);
                formContent.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => Model.LogsFolder));
                formContent.AddComponentParameter(16, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(17);
                    editor.AddComponentParameter(18, "Value", Model.LogsFolder);
                    editor.AddComponentParameter(19, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => { Model.LogsFolder = value; }));
                    editor.CloseComponent();
                }));
                formContent.CloseComponent();

                formContent.OpenComponent<EditorWithLabelFor<string>>(21);
                formContent.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => Model.SiteId));
                formContent.AddComponentParameter(23, "ChildContent", (RenderFragment)(editor =>
                {
                    // The pick goes back to Model.SiteId only through the change callback.
                    editor.OpenComponent<Dropdown<string>>(24);
                    editor.AddComponentParameter(25, "Items", _sites);
                    editor.AddComponentParameter(26, "SelectedKey", Model.SiteId);
                    editor.AddComponentParameter(27, "SelectedKeyChanged",
                        EventCallback.Factory.Create<string>(this, value => { Model.SiteId = value; }));
                    editor.CloseComponent();
                }));
                formContent.CloseComponent();

                // The checkbox takes For, Value and ValueChanged directly instead of nesting an
                // input inside a labelled editor.
                formContent.OpenComponent<CheckBoxFor<bool>>(28);
                formContent.AddComponentParameter(29, "LabelClass", "form-label");
                formContent.AddComponentParameter(30, "Class", "mb-0 mr-2");
                formContent.AddComponentParameter(31, "For", (Expression<Func<bool>>)(() => Model.BuildUncFilesPath));
                formContent.AddComponentParameter(32, "Value", Model.BuildUncFilesPath);
                formContent.AddComponentParameter(33, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => { Model.BuildUncFilesPath = value; }));
                formContent.CloseComponent();
            }));
            // The reference capture is added after the EditForm's parameters and before it closes,
            // as the builder requires, and it reassigns Form on every render.
            spinnerContent.AddComponentReferenceCapture(34,
                form => { Form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)form; });
            spinnerContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
