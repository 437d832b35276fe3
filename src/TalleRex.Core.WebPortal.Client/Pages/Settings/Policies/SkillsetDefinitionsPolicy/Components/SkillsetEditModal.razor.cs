/*
 * A Blazor modal for editing one skillset definition. The render tree builds a ModalDialog whose
 * body binds text inputs directly to the SkillsetDefinition parameter's name, description and four
 * level descriptions, so each edit writes into the object the parent passed in. A parent calls
 * OpenDialog after this component has rendered, once the reference capture has stored the dialog.
 * Pressing OK validates the object, then adds or updates it through the injected controller
 * depending on its Id. It then shows a toast, notifies the parent and reloads the table if one was
 * given.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;

public class SkillsetEditModal : ComponentBase
{
	/// <summary>
	/// Assigned by the reference capture during rendering, so it stays null until the first render
	/// has run.
	/// </summary>
	private ModalDialog _modalDialog;

	/// <summary>
	/// Edited in place by the inputs. When null, the dialog body renders nothing and OK only shows
	/// an error toast.
	/// </summary>
	[Parameter] public SkillsetDefinitionSettingsUiExt SkillsetDefinition { get; set; } = null;

	[Parameter] public ISimpleTable Table { get; set; } = null;

	[Parameter] public EventCallback<SkillsetDefinitionSettingsUiExt> OnSkillsetUpdated { get; set; }

	[Parameter]
	[SupplyParameterFromQuery(Name = "userId")]
	public int UserId { get; set; }

	[Inject] private IJSRuntime Js { get; set; }

	[Inject] private ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }

	/// <summary>
	/// Sequence numbers are fixed literals so the renderer can match frames between renders. Every
	/// field follows the same pattern: a labelled wrapper is given an expression pointing at the
	/// property, and the input inside it writes each new value straight back to that property.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<ModalDialog>(0);
		builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Edit_Skillset_Definition"));
		builder.AddComponentParameter(2, "Centered", true);
		builder.AddComponentParameter(3, "ShowCloseButton", true);
		builder.AddComponentParameter(4, "ShowCancelButton", true);
		builder.AddComponentParameter(5, "ShowOkButton", true);
		builder.AddComponentParameter(6, "OnOkButtonClick", EventCallback.Factory.Create(this, new Func<Task>(OnOkClick)));
		builder.AddComponentParameter(7, "OkButtonCaption", LocalizationHelper.Localize(this, "Save"));
		builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
		{
			// Checked each time the body fragment renders, so a definition assigned later appears
			// on the next render.
			if (SkillsetDefinition == null)
			{
				return;
			}

			content.OpenComponent<EditorWithLabelFor<string>>(9);
			content.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => SkillsetDefinition.Name));
			content.AddComponentParameter(11, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<TextInput<string>>(12);
				editor.AddComponentParameter(13, "Value", SkillsetDefinition.Name);
				editor.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SkillsetDefinition.Name = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();

			content.OpenComponent<EditorWithLabelFor<string>>(15);
			content.AddComponentParameter(16, "For", (Expression<Func<string>>)(() => SkillsetDefinition.Description));
			content.AddComponentParameter(17, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<TextAreaInput>(18);
				// The general description gets three rows. Each level description below gets two.
				editor.AddComponentParameter(19, "Rows", (int?)3);
				editor.AddComponentParameter(20, "Value", SkillsetDefinition.Description);
				editor.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SkillsetDefinition.Description = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();

			content.AddMarkupContent(22, "<hr>");

			content.OpenComponent<EditorWithLabelFor<string>>(23);
			content.AddComponentParameter(24, "For", (Expression<Func<string>>)(() => SkillsetDefinition.BeginnerDescription));
			content.AddComponentParameter(25, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<TextAreaInput>(26);
				editor.AddComponentParameter(27, "Rows", (int?)2);
				editor.AddComponentParameter(28, "Value", SkillsetDefinition.BeginnerDescription);
				editor.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SkillsetDefinition.BeginnerDescription = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();

			content.OpenComponent<EditorWithLabelFor<string>>(30);
			content.AddComponentParameter(31, "For", (Expression<Func<string>>)(() => SkillsetDefinition.IntermediateDescription));
			content.AddComponentParameter(32, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<TextAreaInput>(33);
				editor.AddComponentParameter(34, "Rows", (int?)2);
				editor.AddComponentParameter(35, "Value", SkillsetDefinition.IntermediateDescription);
				editor.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SkillsetDefinition.IntermediateDescription = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();

			content.OpenComponent<EditorWithLabelFor<string>>(37);
			content.AddComponentParameter(38, "For", (Expression<Func<string>>)(() => SkillsetDefinition.AdvancedDescription));
			content.AddComponentParameter(39, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<TextAreaInput>(40);
				editor.AddComponentParameter(41, "Rows", (int?)2);
				editor.AddComponentParameter(42, "Value", SkillsetDefinition.AdvancedDescription);
				editor.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SkillsetDefinition.AdvancedDescription = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();

			content.OpenComponent<EditorWithLabelFor<string>>(44);
			content.AddComponentParameter(45, "For", (Expression<Func<string>>)(() => SkillsetDefinition.ExpertDescription));
			content.AddComponentParameter(46, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<TextAreaInput>(47);
				editor.AddComponentParameter(48, "Rows", (int?)2);
				editor.AddComponentParameter(49, "Value", SkillsetDefinition.ExpertDescription);
				editor.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SkillsetDefinition.ExpertDescription = value));
				editor.CloseComponent();
			}));
			content.CloseComponent();
		}));
		// Placed after all parameters of the ModalDialog and before it is closed, since
		// RenderTreeBuilder expects attributes before a reference capture.
		builder.AddComponentReferenceCapture(51, value => _modalDialog = (ModalDialog)value);
		builder.CloseComponent();
	}

	public async Task OpenDialog()
	{
		// Relies on the dialog stored by the reference capture during rendering.
		await _modalDialog?.OpenDialog();
	}

	/// <summary>
	/// Checks run in order: a missing definition first, then a blank name. Only then is anything
	/// sent to the controller.
	/// </summary>
	private async Task OnOkClick()
	{
		if (SkillsetDefinition == null)
		{
			await JsHelper.ToastError(Js, @LocalizationHelper.Localize(this, "No_Skillset_Selected"));
			return;
		}

		// A name made only of spaces, such as "   ", is rejected the same way as an empty one.
		if (string.IsNullOrWhiteSpace(SkillsetDefinition.Name))
		{
			await JsHelper.ToastError(Js, @LocalizationHelper.Localize(this, "Skillset_Name_Required"));
			return;
		}

		try
		{
			// An Id of 0 is treated as a new record and added. Any other Id, including a negative
			// one, goes to update.
			if (SkillsetDefinition?.Id == 0)
			{
				await SkillsetDefinitionsController.AddSkillsetDefinition(UserId, SkillsetDefinition);
			}
			else
			{
				await SkillsetDefinitionsController.UpdateSkillsetDefinition(UserId, SkillsetDefinition);
			}

			// The same success message is shown for both adds and updates.
			await JsHelper.ToastSuccess(Js, @LocalizationHelper.Localize(this, "Skillset_Updated_Successfully"));

			// The parent callback runs before the table reload. An exception from either one
			// reaches the catch below after the success toast has already appeared.
			await OnSkillsetUpdated.InvokeAsync(SkillsetDefinition);
			if (Table != null)
			{
				await Table.Reload(true);
			}
		}
		catch (Exception ex)
		{
			// Only the exception's message is shown. The dialog state and the edited object are
			// left as they are.
			await JsHelper.ToastError(Js, ex.Message);
		}
	}
}
