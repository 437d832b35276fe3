/*
 * Renders a service settings form by building the render tree in code, with a checkbox that shows
 * or hides a remote server, storage pool name and file server list section, plus an excluded-users
 * editor that is always shown. The file server list lives in _fileServers while editing: it is
 * seeded by splitting Model.FileServers on ';' at initialization, and it is written back joined
 * with ';' only when GetSettingsDictionary runs with the section enabled. Before saving, the
 * remote server and then the pool name are checked through ServiceController. Each file server
 * name is also checked before it joins the list.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("ElraLia2016")]
public class ElraLia2016Settings
	: BaseServiceSettingsComponent.BaseServiceSettingsComponent<Models.ElraLia2016SettingsUi>
{
	/// <summary>
	/// Working copy of the file server names; the model string is only updated from it on save.
	/// </summary>
	private readonly List<string> _fileServers = [];
	/// <summary>
	/// Starts true exactly when a storage pool name was already saved, so a stored pool name
	/// reopens the section.
	/// </summary>
	private bool _spaceDirectEnabled;
	/// <summary>
	/// Text currently typed into the file server input; it is not cleared after a successful add.
	/// </summary>
	private string? _fileServer;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			await base.OnInitializedAsync();
			_spaceDirectEnabled = !string.IsNullOrEmpty(Model.StoragePoolName);
			if (!string.IsNullOrEmpty(Model.FileServers))
			{
				// Only outer whitespace is trimmed, so " a;b " gives ["a","b"], while "a;;b" keeps
				// an empty entry between the separators.
				_fileServers.AddRange(Model.FileServers.Trim().Split(';'));
			}
		}
		catch (Exception exception)
		{
			// Initialization errors are shown as a toast instead of being rethrown, so the
			// component still renders.
			await ErrorHelper.ToastError(JsRuntime, exception);
		}
	}

	public override async Task<Dictionary<string, string>> GetSettingsDictionary()
	{
		// Both fields must be non-null as well as the checkbox being on; otherwise the else branch
		// clears all three fields even when the checkbox is checked.
		if (_spaceDirectEnabled && Model.RemoteServer is not null && Model.StoragePoolName is not null)
		{
			// The connection is checked before the pool name; a failure throws to the caller, so
			// neither the file server string nor the base dictionary is produced.
			var remoteServerConnectionSuccessful = await ServiceController.TestRemoteConnection(ServiceId, Model.RemoteServer);
			if (remoteServerConnectionSuccessful is false)
			{
				throw new ApiException(string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "RemoteServerException"),
					Model.RemoteServer));
			}

			var poolNameConnectionSuccessful = await ServiceController.TestPoolName(ServiceId, Model.RemoteServer, Model.StoragePoolName);
			if (poolNameConnectionSuccessful is false)
			{
				throw new ApiException(string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "StoragePoolNameException"),
					Model.StoragePoolName));
			}

			// Joined only after both checks pass, e.g. ["a","b"] becomes "a;b" and an empty list
			// becomes an empty string.
			Model.FileServers = string.Join(';', _fileServers);
		}
		else
		{
			// Clearing the pool name here means the next initialization starts with the checkbox
			// off.
			Model.RemoteServer = string.Empty;
			Model.StoragePoolName = string.Empty;
			Model.FileServers = string.Empty;
		}

		// The base dictionary is built from Model, so all model changes above must happen first.
		return await base.GetSettingsDictionary();
	}

	private void DeleteFileServerButtonHandler(string item)
	{
		if (_fileServers.Contains(item))
		{
			// Remove drops only the first match, so if a name was added twice one click removes
			// one copy.
			_fileServers.Remove(item);
		}
	}

	private async Task AddFileServerButtonHandler()
	{
		// Before the form reference is captured, Form is null and the click does nothing; the
		// remote server must also be set, because the lookup runs against it.
		var isValid = Form is not null && await Form.Validate();
		if (isValid && !string.IsNullOrEmpty(Model.RemoteServer))
		{
			if (string.IsNullOrEmpty(_fileServer))
			{
				await JsHelper.ToastError(JsRuntime, LocalizationHelper.Localize(this, "EnterFileServerName"));
				return;
			}

			// Turns the spinner on; the finally block turns it off again, including after the
			// early return for an unknown server.
			IsLoading = true;
			try
			{
				var isFileServerResult = await ServiceController.IsFileServer(ServiceId, Model.RemoteServer, _fileServer);
				if (isFileServerResult is not true)
				{
					await JsHelper.ToastError(JsRuntime, string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "CantFindFileServer"),
						_fileServer));
					return;
				}

				// Nothing checks for an existing entry, so the same name can be listed twice.
				_fileServers.Add(_fileServer);
			}
			catch (Exception exception)
			{
				await ErrorHelper.ToastError(JsRuntime, exception);
			}
			finally
			{
				IsLoading = false;
			}
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SpinnerWrapper>(0);
		builder.AddComponentParameter(1, "IsLoading", IsLoading);
		builder.AddComponentParameter(2, "DisplayLabel", true);
		// The whole form is passed as the spinner's child content, so it is rebuilt whenever the
		// spinner re-renders.
		builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildForm);
		builder.CloseComponent();
	}

	private void BuildForm(RenderTreeBuilder builder)
	{
		if (Model is null)
		{
			return;
		}

		builder.OpenComponent<EditForm>(4);
		builder.AddComponentParameter(5, "Model", Model);
		builder.AddAttribute(6, "ChildContent",
			(RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(_ => BuildFormContent));
		// Stores the form reference that AddFileServerButtonHandler needs for Validate; sequence
		// 61 is kept clear of the numbers used inside the form content.
		builder.AddComponentReferenceCapture(61, value => Form = (EditForm)value);
		builder.CloseComponent();
	}

	private void BuildFormContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CheckBox>(7);
		builder.AddComponentParameter(8, "LabelClass", "mb-2 form-label");
		builder.AddComponentParameter(9, "Label", LocalizationHelper.Localize(this, "StorageSpaceDirectSupport"));
		builder.AddComponentParameter(10, "Checked", _spaceDirectEnabled);
		builder.AddComponentParameter(11, "CheckedChanged",
			EventCallback.Factory.Create<bool>(this, value => _spaceDirectEnabled = value));
		builder.CloseComponent();

		if (_spaceDirectEnabled)
		{
			// AddTextEditor wraps each editor in a region, so its internal sequence numbers 0 to 3
			// do not collide; the outer numbers 12, 19 and 54 only need to stay distinct.
			AddTextEditor(builder, 12, () => Model.RemoteServer, Model.RemoteServer, value => Model.RemoteServer = value);
			AddTextEditor(builder, 19, () => Model.StoragePoolName, Model.StoragePoolName, value => Model.StoragePoolName = value);

			builder.OpenComponent<EditorWithLabel>(26);
			builder.AddComponentParameter(27, "Label", "File Server Role name");
			builder.AddAttribute(28, "ChildContent", (RenderFragment)BuildFileServerInput);
			builder.CloseComponent();

			// Shows the list when it has entries; otherwise a localized hint appears in its place.
			if (_fileServers.Any())
			{
				builder.OpenComponent<EditorWithLabelFor<string>>(39);
				// The wrapper is bound to Model.FileServers through For, while the rows inside
				// come from _fileServers.
				builder.AddComponentParameter(40, "For", (Expression<Func<string>>)(() => Model.FileServers));
				builder.AddAttribute(41, "ChildContent", (RenderFragment)BuildFileServerList);
				builder.CloseComponent();
			}
			else
			{
				builder.OpenElement(52, "span");
				builder.AddContent(53, LocalizationHelper.Localize(this, "EnterFileServer"));
				builder.CloseElement();
			}
		}

		AddTextEditor(builder, 54, () => Model.ExcludeUsers, Model.ExcludeUsers, value => Model.ExcludeUsers = value, "mt-2");
	}

	private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value,
		Action<string> valueChanged, string? cssClass = null)
	{
		// A region gives this helper its own sequence number space, so it can be called several
		// times from one builder.
		builder.OpenRegion(sequence);
		builder.OpenComponent<EditorWithLabelFor<string>>(0);
		builder.AddComponentParameter(1, "For", field);
		if (cssClass is not null)
		{
			builder.AddComponentParameter(2, "Class", cssClass);
		}

		builder.AddAttribute(3, "ChildContent", (RenderFragment)(inner =>
		{
			inner.OpenComponent<TextInput<string>>(0);
			// The value is captured when the tree is built; a later render passes the current
			// model value again.
			inner.AddComponentParameter(1, "Value", value);
			inner.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
			inner.CloseComponent();
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private void BuildFileServerInput(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TextInput<string>>(29);
		builder.AddComponentParameter(30, "Value", _fileServer);
		builder.AddComponentParameter(31, "ValueChanged",
			EventCallback.Factory.Create<string>(this, value => _fileServer = value));
		builder.CloseComponent();

		builder.OpenComponent<Button>(33);
		builder.AddComponentParameter(34, "Class", "mt-1");
		builder.AddComponentParameter(35, "OnClick",
			EventCallback.Factory.Create(this, new Func<Task>(AddFileServerButtonHandler)));
		builder.AddComponentParameter(36, "IconClass", IconsHelper.Class(IconUi.Plus));
		builder.AddAttribute(37, "ChildContent",
			(RenderFragment)(content => content.AddContent(38, LocalizationHelper.Localize(this, "Add"))));
		builder.CloseComponent();
	}

	private void BuildFileServerList(RenderTreeBuilder builder)
	{
		builder.OpenElement(42, "ul");
		// Every row reuses the same sequence numbers and sets no key, so rows are matched by
		// position when the list changes.
		foreach (var fileServer in _fileServers)
		{
			builder.OpenElement(43, "li");
			builder.OpenElement(44, "span");
			builder.AddAttribute(45, "class", "mr-6");
			builder.AddContent(46, fileServer);
			builder.CloseElement();

			builder.OpenComponent<LinkButton>(48);
			builder.AddComponentParameter(49, "IconClass", IconsHelper.Class(IconUi.Trash));
			builder.AddComponentParameter(50, "Title", LocalizationHelper.Localize(this, "Delete"));
			builder.AddComponentParameter(51, "OnClick",
				EventCallback.Factory.Create(this, () => DeleteFileServerButtonHandler(fileServer)));
			builder.CloseComponent();
			builder.CloseElement();
		}

		builder.CloseElement();
	}
}
