/*
 * Renders the ServU settings form. OnInitializedAsync loads the FTP sites of ServiceId into _sites
 * and then runs the base initialization. BuildRenderTree shows a site dropdown bound to
 * Model.DomainId and a checkbox bound to Model.BuildUncFilesPath. Everything sits inside a spinner
 * driven by IsLoading, and the form instance is captured into Form.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("ServU")]
public class ServUSettings : BaseServiceSettingsComponent<ServUSettingsUi>
{
	/// <summary>
	/// Dropdown entries, built once during initialization. Stays null if the site request throws,
	/// because the assignment is then skipped.
	/// </summary>
	private List<DropdownItem<string>> _sites;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			// Sites are fetched before base.OnInitializedAsync, so a failed fetch jumps straight
			// to the catch and the base initialization does not run.
			var sitesData = await ServiceController.GetFtpSitesForDropdown(ServiceId);
			// The fetched data, the "0" key and the localized SelectSite text go to
			// GetDropdownItems. The resulting list becomes the Items of the dropdown below.
			_sites        = sitesData.GetDropdownItems<string>("0", LocalizationHelper.Localize<ServUSettings>(this, "SelectSite"));

			await base.OnInitializedAsync();
		}
		catch (Exception exception)
		{
			await ErrorHelper.ToastError(JsRuntime, exception);
		}
	}

	/// <summary>
	/// Sequence numbers are fixed literals so that Blazor's diffing can match frames between
	/// renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SpinnerWrapper>(0);
		builder.AddComponentParameter(1, "IsLoading", IsLoading);
		builder.AddComponentParameter(2, "DisplayLabel", true);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerBuilder =>
		{
			// Only the spinner renders until Model is set, so the bindings below never read a null
			// Model.
			if (Model != null)
			{
				spinnerBuilder.OpenComponent<PortalEditForm>(4);
				spinnerBuilder.AddComponentParameter(5, "Model", Model);
				spinnerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
				{
					formBuilder.OpenComponent<EditorWithLabelFor<string>>(7);
					formBuilder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.DomainId));
					formBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editorBuilder =>
					{
						editorBuilder.OpenComponent<Dropdown<string>>(10);
						editorBuilder.AddComponentParameter(11, "Items", (IEnumerable<DropdownItem<string>>)_sites);
						editorBuilder.AddComponentParameter(12, "Style", ButtonStyle.Secondary);
						editorBuilder.AddComponentParameter(13, "IsFirstSelectedByDefault", true);
						editorBuilder.AddComponentParameter(14, "SelectedKey", Model.DomainId);
						// Picking an entry writes its key back to Model.DomainId, while
						// SelectedKey passes the current value down on each render.
						editorBuilder.AddComponentParameter(15, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, value => Model.DomainId = value));
						editorBuilder.CloseComponent();
					}));
					formBuilder.CloseComponent();
					formBuilder.AddMarkupContent(16, "\r\n            ");
					formBuilder.OpenComponent<FormGroup>(17);
					formBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(groupBuilder =>
					{
						groupBuilder.OpenComponent<CheckBoxFor<bool>>(19);
						groupBuilder.AddComponentParameter(20, "LabelClass", "form-label");
						groupBuilder.AddComponentParameter(21, "Class", "mb-0 mr-2");
						groupBuilder.AddComponentParameter(22, "For", (Expression<Func<bool>>)(() => Model.BuildUncFilesPath));
						groupBuilder.AddComponentParameter(23, "Value", Model.BuildUncFilesPath);
						groupBuilder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.BuildUncFilesPath = value));
						groupBuilder.CloseComponent();
					}));
					formBuilder.CloseComponent();
				}));
				// Exposes the rendered form instance through Form.
				spinnerBuilder.AddComponentReferenceCapture(25, value => Form = (PortalEditForm)value);
				spinnerBuilder.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}
}
