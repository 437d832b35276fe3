/*
 * Drives a modal dialog that creates or edits a retention policy and the list of tags attached to
 * it. On initialisation it copies the model's tags that have a name and builds a dropdown of the
 * organisation's tags, leaving out those already attached. AddTag and DeleteTag keep _tags,
 * Model.SelectedTags and the tags table in step. SubmitData validates the form and then runs
 * SaveData as a background action. SaveData updates or adds the policy, notifies the parent
 * through ChangesSaved, then resets the model and closes the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.RetentionPolicy;

public partial class PolicyEditor
{
	#region Dependency Injection

	[CascadingParameter]
	private BackgroundActions BackgroundActions { get; set; } = default!;

	[Inject]
	private IJSRuntime Js { get; set; } = default!;

	[Inject]
	private IRetentionPoliciesController Controller { get; set; } = default!;

	#endregion Dependency Injection

	/// <summary>
	/// Key of the placeholder dropdown entry; _selectedTag is reset to it after each successful
	/// add.
	/// </summary>
	private const string DefaultTagId = "-1";

	private RetentionPolicyTagUi[] _allTags = [];
	private EditForm? _editForm;
	private bool _isUpdating;
	private ModalDialog? _modalDialog;
	private DropdownItem<string>[]? _selectedTags;
	private string _selectedTag = "-1";
	private SimpleTable<RetentionPolicyTagUi>? _tagsTable;
	private List<RetentionPolicyTagUi> _tags = [];

	[Parameter] [EditorRequired] public RetentionPolicyUi? Model { get; set; }

	/// <summary>
	/// The event callback for the <see cref="EventCallback"/> that will be called once the retention policy has been saved.
	/// </summary>
	[Parameter] public EventCallback ChangesSaved { get; set; }

	[SupplyParameterFromQuery(Name = "orgItemId")]
	[Parameter]
	public int OrgItemId { get; set; }

	protected override async Task OnInitializedAsync()
	{
		if (Model != null)
		{
			if (Model.SelectedTags != null)
			{
				// Tags with blank or whitespace names are dropped and never shown or saved back.
				_tags = Model.SelectedTags.Where(x => !string.IsNullOrWhiteSpace(x.TagName)).ToList();
			}

			try
			{
				_allTags = await Controller.GetPolicyTags(OrgItemId);
				// The placeholder comes first, then every organisation tag keyed by its
				// invariant-culture id. For example, with tags 3 and 5 where 5 is already
				// attached, the dropdown holds the placeholder and 3.
				_selectedTags = new[]
					{
						new DropdownItem<string>(DefaultTagId, LocalizationHelper.Localize<PolicyEditor>(this, "SelectTagOption"))
					}
					.Union(_allTags.Select(n =>
						{
							return new DropdownItem<string>(n.TagId.ToString(System.Globalization.CultureInfo.InvariantCulture)
								, n.TagName ?? "");
						})
						.ToArray())
					.Where(x => _tags.TrueForAll(t => t.TagId.ToString(System.Globalization.CultureInfo.InvariantCulture) != x.Key))
					.ToArray();
			}
			catch (Exception exception)
			{
				// If loading fails, _allTags stays empty and _selectedTags stays null, so AddTag
				// can find nothing to add.
				await ErrorHelper.ToastError(Js, exception);
			}
		}

		await base.OnInitializedAsync();
	}

	private async Task CancelClicked()
	{
		// Replacing Model discards unsaved edits before the dialog closes.
		Model = new RetentionPolicyUi();

		if (_modalDialog != null)
		{
			await _modalDialog.Close();
		}
	}

	private async Task AddTag()
	{
		if (Model == null)
		{
			return;
		}
		try
		{
			var spinner = await JsHelper.ShowSpinner(Js);

			try
			{
				// The key is compared as an invariant-culture string so it matches the dropdown
				// keys built in OnInitializedAsync.
				var tag = Array.Find(_allTags, x => x.TagId.ToString(System.Globalization.CultureInfo.InvariantCulture) == _selectedTag);

				if (tag is not null)
				{
					_tags.Add(tag);
					// Model gets its own copy, so later changes to _tags do not alter the list it
					// already holds.
					Model.SelectedTags = _tags.ToList();
					// The added tag is removed from the dropdown so it cannot be attached twice.
					_selectedTags = _selectedTags?.Where(x => x.Key != _selectedTag).ToArray();
					_selectedTag = DefaultTagId;
				}

				if (_tagsTable != null)
				{
					await _tagsTable.Reload(true);
				}
			}
			finally
			{
				if (spinner != null)
				{
					await spinner.DisposeAsync();
				}
			}
		}
		catch (Exception exception)
		{
			await ErrorHelper.ToastError(Js, exception);
		}
	}

	private async Task DeleteTag(int tagId)
	{
		if (Model == null)
		{
			return;
		}

		// The filter removes every entry with this id, including duplicates.
		_tags = _tags.Where(x => x.TagId != tagId).ToList();
		Model.SelectedTags = _tags.ToList();

		if (_tagsTable != null)
		{
			await _tagsTable.Reload(true);
		}
	}

	private async Task SubmitData(EditContext arg)
	{
		if (_editForm is null || Model is null)
		{
			return;
		}

		var isValid = await _editForm.Validate();

		if (!isValid)
		{
			return;
		}

		// The catch below handles exceptions, so this flag is always cleared afterwards.
		_isUpdating = true;

		try
		{
			// The same MailboxPlanId > 0 test as in SaveData picks the update or create messages.
			await BackgroundActions.RunActionAsync(
				SaveData
				, Model.MailboxPlanId > 0
					? LocalizationHelper.Localize<PolicyEditor>(this, "Init.Update")
					: LocalizationHelper.Localize<PolicyEditor>(this, "Init.Create")
				, Model.MailboxPlanId > 0
					? LocalizationHelper.Localize<PolicyEditor>(this, "Success.Update")
					: LocalizationHelper.Localize<PolicyEditor>(this, "Success.Create")
			);
		}
		catch (Exception exception)
		{
			await ErrorHelper.ToastError(Js, exception);
		}

		_isUpdating = false;
	}

	private async Task SaveData()
	{
		if (Model == null)
		{
			return;
		}

		// A positive MailboxPlanId marks an existing policy; zero or below creates a new one.
		if (Model.MailboxPlanId > 0)
		{
			await Controller.UpdateRetentionPolicy(OrgItemId, Model);
		}
		else
		{
			await Controller.AddRetentionPolicy(OrgItemId, Model);
		}

		// The parent is notified before the model is reset and the dialog is closed.
		await ChangesSaved.InvokeAsync();

		await CancelClicked();
	}

	/// <summary>
	/// Called by the parent to show the dialog; it does nothing until the dialog reference has been
	/// set.
	/// </summary>
	public async Task OpenDialog()
	{
		if (_modalDialog != null)
		{
			await _modalDialog.OpenDialog();
		}
	}
}
