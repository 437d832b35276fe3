/*
 * Renders the SimpleDNS service settings form and folds the settings of two child components into
 * the saved dictionary. Once Model is loaded, BuildRenderTree shows a localized help block, a
 * validation summary and a collapsible panel. The panel holds text fields, a password field, four
 * interval fields, and the SecondaryDnsService and EditDomainList components. The render tree
 * captures those two children into fields. GetSettingsDictionary later has each of them write into
 * the dictionary built by the base class. Initialization only delegates to the base class and
 * turns any exception into a toast.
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
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Schedule;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("SimpleDNS")]
public class SimpleDnsSettings : BaseServiceSettingsComponent<SimpleDnsSettingsUi>
{
	/// <summary>
	/// Assigned only by the reference capture in the panel body, so it stays null while Model is
	/// null and nothing inside the form has rendered yet.
	/// </summary>
	private SecondaryDnsService _secondaryDnsService;
	/// <summary>
	/// Like _secondaryDnsService, this is set only when the panel body renders, and
	/// GetSettingsDictionary reads it.
	/// </summary>
	private EditDomainList      _editDomainList;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			// Failures in the base initialization are shown as a toast through JsRuntime instead
			// of escaping the lifecycle method.
			await base.OnInitializedAsync();
		}
		catch (Exception exception)
		{
			await ErrorHelper.ToastError(JsRuntime, exception);
		}
	}

	public override async Task<Dictionary<string, string>> GetSettingsDictionary()
	{
		// The base dictionary is built first. Both child components then write into this same
		// instance, which is the one returned.
		var dictionary = await base.GetSettingsDictionary();
		// The null-conditional calls let saving work before the form has rendered with a non-null
		// Model. In that case only the base entries are returned.
		_secondaryDnsService?.SaveSettings(dictionary);
		_editDomainList?.SaveSettings(dictionary);

		return dictionary;
	}

	/// <summary>
	/// Sequence numbers are literal constants so Blazor's diffing can pair frames across renders,
	/// which is why each frame keeps its own number.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SpinnerWrapper>(0);
		builder.AddComponentParameter(1, "IsLoading", IsLoading);
		builder.AddComponentParameter(2, "DisplayLabel", true);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerBuilder =>
		{
			// Until Model is available only the spinner is drawn, so none of the Model bindings
			// below run against null.
			if (Model != null)
			{
				spinnerBuilder.OpenComponent<PortalEditForm>(4);
				spinnerBuilder.AddComponentParameter(5, "Model", Model);
				spinnerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
				{
					formBuilder.OpenComponent<FormGroup>(7);
					formBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(groupBuilder =>
					{
						// The help block is a bold localized title followed by a list of four
						// localized hints.
						groupBuilder.OpenElement(9, "span");
						groupBuilder.AddAttribute(10, "class", "font-weight-bold");
						groupBuilder.AddContent(11, LocalizationHelper.Localize<SimpleDnsSettings>(this, "Help_Title"));
						groupBuilder.CloseElement();
						groupBuilder.AddMarkupContent(12, "\r\n                ");
						groupBuilder.OpenElement(13, "ul");
						groupBuilder.AddAttribute(14, "class", "mt-2 mb-0");
						groupBuilder.OpenElement(15, "li");
						groupBuilder.AddContent(16, LocalizationHelper.Localize<SimpleDnsSettings>(this, "Help_Port"));
						groupBuilder.CloseElement();
						groupBuilder.AddMarkupContent(17, "\r\n                    ");
						groupBuilder.OpenElement(18, "li");
						groupBuilder.AddContent(19, LocalizationHelper.Localize<SimpleDnsSettings>(this, "Help_Api"));
						groupBuilder.CloseElement();
						groupBuilder.AddMarkupContent(20, "\r\n                    ");
						groupBuilder.OpenElement(21, "li");
						groupBuilder.AddContent(22, LocalizationHelper.Localize<SimpleDnsSettings>(this, "Help_Auth"));
						groupBuilder.CloseElement();
						groupBuilder.AddMarkupContent(23, "\r\n                    ");
						groupBuilder.OpenElement(24, "li");
						// Only this hint is cast to MarkupString. Its localized text is therefore
						// inserted as raw HTML, while the other three are encoded as plain text.
						groupBuilder.AddContent(25, (MarkupString)LocalizationHelper.Localize<SimpleDnsSettings>(this, "Help_Addons"));
						groupBuilder.CloseElement();
						groupBuilder.CloseElement();
					}));
					formBuilder.CloseComponent();
					formBuilder.AddMarkupContent(26, "\r\n            ");
					formBuilder.OpenComponent<CustomValidationSummary>(27);
					formBuilder.CloseComponent();
					formBuilder.AddMarkupContent(28, "\r\n            ");
					// Header and Body are separate fragments. All editable fields and the two
					// child components live in Body.
					formBuilder.OpenComponent<CollapsedPanel>(29);
					formBuilder.AddAttribute(30, "Header", (RenderFragment)(headerBuilder =>
					{
						headerBuilder.AddContent(31, LocalizationHelper.Localize<SimpleDnsSettings>(this, "ServiceConfiguration"));
					}));
					formBuilder.AddAttribute(32, "Body", (RenderFragment)(panelBuilder =>
					{
						panelBuilder.OpenComponent<EditorWithLabelFor<string>>(33);
						// Each EditorWithLabelFor receives the property expression in For. The
						// wrapped input does the two-way binding through its Value and
						// ValueChanged pair on the same Model property.
						panelBuilder.AddComponentParameter(34, "For", (Expression<Func<string>>)(() => Model.SimpleDnsUrl));
						panelBuilder.AddComponentParameter(35, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<TextInput<string>>(36);
							inputBuilder.AddComponentParameter(37, "Value", Model.SimpleDnsUrl);
							inputBuilder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.SimpleDnsUrl = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(39, "\r\n                    ");

						panelBuilder.OpenComponent<EditorWithLabelFor<string>>(40);
						panelBuilder.AddComponentParameter(41, "For", (Expression<Func<string>>)(() => Model.AdminLogin));
						panelBuilder.AddComponentParameter(42, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<TextInput<string>>(43);
							inputBuilder.AddComponentParameter(44, "Value", Model.AdminLogin);
							inputBuilder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AdminLogin = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(46, "\r\n                    ");

						// The same "Password" key is passed to GetUseExisting, SetUseExisting and
						// IsSecretStored. This keeps all three calls on one secret entry, and the
						// use-existing toggle is shown only when IsSecretStored reports one.
						panelBuilder.OpenComponent<SecretInputFor>(47);
						panelBuilder.AddComponentParameter(48, "For", (Expression<Func<string>>)(() => Model.Password));
						panelBuilder.AddComponentParameter(49, "UseExisting", GetUseExisting("Password"));
						// Flipping the use-existing option is forwarded to the base class through
						// SetUseExisting rather than being stored on Model.
						panelBuilder.AddComponentParameter(50, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, (Action<bool>)(useExisting => SetUseExisting("Password", useExisting))));
						panelBuilder.AddComponentParameter(51, "ShowUseExisting", IsSecretStored("Password"));
						panelBuilder.AddComponentParameter(52, "Value", Model.Password);
						panelBuilder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(54, "\r\n                    ");

						panelBuilder.OpenComponent<EditorWithLabelFor<string>>(55);
						panelBuilder.AddComponentParameter(56, "For", (Expression<Func<string>>)(() => Model.NameServers));
						panelBuilder.AddComponentParameter(57, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<TextInput<string>>(58);
							inputBuilder.AddComponentParameter(59, "Value", Model.NameServers);
							inputBuilder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NameServers = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(61, "\r\n                    ");

						// The four timing fields below pass Interval into ScheduleInterval,
						// with a change callback that writes the value back to Model.
						panelBuilder.OpenComponent<EditorWithLabelFor<int>>(62);
						// The interval editors bind int properties, so For is typed
						// Expression<Func<int>> here, unlike the string fields above.
						panelBuilder.AddComponentParameter(63, "For", (Expression<Func<int>>)(() => Model.RefreshInterval));
						panelBuilder.AddComponentParameter(64, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<ScheduleInterval>(65);
							inputBuilder.AddComponentParameter(66, "Interval", Model.RefreshInterval);
							inputBuilder.AddComponentParameter(67, "IntervalChanged", EventCallback.Factory.Create<int>(this, value => Model.RefreshInterval = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(67, "\r\n                    ");

						panelBuilder.OpenComponent<EditorWithLabelFor<int>>(68);
						panelBuilder.AddComponentParameter(69, "For", (Expression<Func<int>>)(() => Model.RetryDelay));
						panelBuilder.AddComponentParameter(70, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<ScheduleInterval>(71);
							inputBuilder.AddComponentParameter(72, "Interval", Model.RetryDelay);
							inputBuilder.AddComponentParameter(73, "IntervalChanged", EventCallback.Factory.Create<int>(this, value => Model.RetryDelay = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(73, "\r\n                    ");

						panelBuilder.OpenComponent<EditorWithLabelFor<int>>(74);
						panelBuilder.AddComponentParameter(75, "For", (Expression<Func<int>>)(() => Model.ExpireLimit));
						panelBuilder.AddComponentParameter(76, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<ScheduleInterval>(77);
							inputBuilder.AddComponentParameter(78, "Interval", Model.ExpireLimit);
							inputBuilder.AddComponentParameter(79, "IntervalChanged", EventCallback.Factory.Create<int>(this, value => Model.ExpireLimit = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(79, "\r\n                    ");

						panelBuilder.OpenComponent<EditorWithLabelFor<int>>(80);
						panelBuilder.AddComponentParameter(81, "For", (Expression<Func<int>>)(() => Model.MinimumTtl));
						panelBuilder.AddComponentParameter(82, "ChildContent", (RenderFragment)(inputBuilder =>
						{
							inputBuilder.OpenComponent<ScheduleInterval>(83);
							inputBuilder.AddComponentParameter(84, "Interval", Model.MinimumTtl);
							inputBuilder.AddComponentParameter(85, "IntervalChanged", EventCallback.Factory.Create<int>(this, value => Model.MinimumTtl = value));
							inputBuilder.CloseComponent();
						}));
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(85, "\r\n                    ");

						// This component receives ServiceId and the raw Settings rather than a
						// Model property. Its values reach the saved dictionary only through
						// SaveSettings in GetSettingsDictionary.
						panelBuilder.OpenComponent<SecondaryDnsService>(86);
						panelBuilder.AddComponentParameter(87, "ServiceId", ServiceId);
						panelBuilder.AddComponentParameter(88, "Settings", Settings);
						// Keeps the instance for GetSettingsDictionary. Without this capture,
						// _secondaryDnsService stays null and the call there is skipped.
						panelBuilder.AddComponentReferenceCapture(89, value => _secondaryDnsService = (SecondaryDnsService)value);
						panelBuilder.CloseComponent();
						panelBuilder.AddMarkupContent(90, "\r\n                    ");

						// Receives only Settings, without ServiceId. It contributes to saving the
						// same way, through SaveSettings.
						panelBuilder.OpenComponent<EditDomainList>(91);
						panelBuilder.AddComponentParameter(92, "Settings", Settings);
						// Without this capture, _editDomainList stays null and
						// GetSettingsDictionary adds nothing from the domain list.
						panelBuilder.AddComponentReferenceCapture(93, value => _editDomainList = (EditDomainList)value);
						panelBuilder.CloseComponent();
					}));
					formBuilder.CloseComponent();
				}));
				// Exposes the rendered form instance through Form, set whenever the form component
				// renders.
				spinnerBuilder.AddComponentReferenceCapture(94, value => Form = (PortalEditForm)value);
				spinnerBuilder.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}
}
