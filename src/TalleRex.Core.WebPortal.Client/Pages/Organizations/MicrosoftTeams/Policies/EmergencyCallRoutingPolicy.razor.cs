/*
 * Renders a collapsible editor for an emergency call routing policy `Model` supplied by the
 * parent: a use-default checkbox, a description, an enhanced emergency services flag, and a table
 * of emergency numbers with an inline add form. The render tree is built by hand:
 * `BuildRenderTree` wraps `BuildBody`, which hands off to smaller builders and the `AddCheckBox`,
 * `AddTextEditor`, `AddTextInput` and `AddTextColumn` helpers. Emergency numbers are added to and
 * removed from `Model.EmergencyNumbers` itself, and each row is identified by its `Index` field
 * rather than its list position. The PSTN usage dropdown is filled on the first `ShowRecordForm`,
 * and its first entry, with a null key, switches the form to a free-text usage input.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Threading.Tasks;
	using TalleRex.Core.WebPortal.Components;
	using TalleRex.Core.WebPortal.Components.FormControls;
	using TalleRex.Core.WebPortal.Components.FormControls.Button;
	using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
	using TalleRex.Core.WebPortal.Components.FormControls.InputGroup;
	using TalleRex.Core.WebPortal.Components.FormGroups;
	using TalleRex.Core.WebPortal.Components.Helpers;
	using TalleRex.Core.WebPortal.Components.Popover;
	using TalleRex.Core.WebPortal.Components.SimpleTable;
	using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
	using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
	using TalleRex.Core.WebPortal.Shared.Helpers;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Forms;
	using Microsoft.AspNetCore.Components.Rendering;

	public class EmergencyCallRoutingPolicy : ComponentBase
	{
		/// <summary>
		/// Passed as the `Link` of both description text blocks in `BuildBody`.
		/// </summary>
		private const string MicrosoftDocsLink = "https://docs.microsoft.com/en-US/microsoftteams/manage-emergency-call-routing-policies?WT.mc_id=TeamsAdminCenterCSH";

		/// <summary>
		/// True while `Create` runs and shown as the Save button's `IsLoading` state.
		/// </summary>
		private bool _isSaving;
		/// <summary>
		/// Makes `BuildRecordForm` show either the Add Record button or the entry fields.
		/// </summary>
		private bool _isRecordFormVisible;

		/// <summary>
		/// Entry being filled in by the record form. `Create`'s finally block replaces it with a
		/// fresh instance whether or not the add succeeded, so the object already added to the list
		/// is not edited further.
		/// </summary>
		private EmergencyNumberUi _emergencyNumber = new();
		/// <summary>
		/// Key selected in the PSTN dropdown, kept apart from `_emergencyNumber.OnlinePstnUsage`.
		/// When it equals the first item's null key, the free-text input is shown.
		/// </summary>
		private string _onlinePstnUsage = null!;

		/// <summary>
		/// Assigned by the reference capture only once the table has rendered, which needs a
		/// non-empty list, so `Create` and `Delete` check it for null before calling `Reload`.
		/// </summary>
		private SimpleTable<EmergencyNumberUi> _table = null!;

		/// <summary>
		/// Dropdown options with the null-key "new record" item at position 0. `PstnUsageSelected`,
		/// `BuildPstnUsageSelector` and `Create`'s finally block all read `[0]`, so the list must
		/// be filled before they run.
		/// </summary>
		private List<DropdownItem<string>> PstnUsageItems = new();

		[Inject]
		public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; } = null!;

		[Inject]
		public IInnerJS<Index> Js { get; set; } = null!;

		/// <summary>
		/// Gets or sets the <see cref="EmergencyCallRoutingPolicyUi"/> of the model.
		/// </summary>
		[Parameter]
		public EmergencyCallRoutingPolicyUi Model { get; set; } = null!;

		/// <summary>
		/// Gets or sets the <see cref="EventCallback"/> to be invoked whenever the model changes.
		/// The <see cref="EditForm"/> uses this to trigger the <see cref="EditContext"/> to know that the data changed.
		/// </summary>
		[Parameter]
		public EventCallback<EmergencyCallRoutingPolicyUi> OnChange { get; set; }

		/// <summary>
		/// Gets or sets whether the components is disabled.
		/// </summary>
		[Parameter]
		public bool Disabled { get; set; }

		/// <inheritdoc/>
		protected override void OnInitialized()
		{
			// A null `Model` or a null or empty list skips numbering.
			if (this.Model?.EmergencyNumbers?.Any() ?? false)
			{
				// Numbers rows 0 to n-1 by position so that `Delete`, which filters on `Index`,
				// and `Create`, which continues from the last `Index`, start from unique values.
				for (var i = 0; i < this.Model.EmergencyNumbers.Count; i++)
				{
					this.Model.EmergencyNumbers[i].Index = i;
				}
			}

			base.OnInitialized();
		}

		/// <inheritdoc/>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The panel starts collapsed. Its body is a delegate, so `BuildBody` reads the current
			// `Model` each time it renders.
			builder.OpenComponent<CollapsedPanel>(0);
			builder.AddAttribute(1, "Collapsed", true);
			builder.AddAttribute(2, "Header", (RenderFragment)(header => header.AddContent(3, LocalizationHelper.Localize(this, "Title"))));
			builder.AddAttribute(4, "Body", new RenderFragment(this.BuildBody));
			builder.CloseComponent();
		}

		/// <summary>
		/// Handles the checkbox onchange event
		/// </summary>
		/// <param name="value">Checbox value</param>
		/// <returns><see cref="Task"/></returns>
		private async Task HandleOnChange(bool value)
		{
			// The checkbox value is not used here; the whole `Model` is sent to the parent so its
			// `EditForm` learns that data changed.
			await this.OnChange.InvokeAsync(this.Model);
		}

		private void PstnUsageSelected(DropdownItem<string> item)
		{
			// The sentinel clears the usage so the free-text input can supply it; any other item
			// stores `_onlinePstnUsage` rather than `item.Key`. For example, picking "A" stores
			// whatever `SelectedKeyChanged` last wrote to that field.
			this._emergencyNumber.OnlinePstnUsage = item.Key == this.PstnUsageItems[0].Key
				? null
				: this._onlinePstnUsage;
		}

		private async Task InitPstnUsageItems()
		{
			try
			{
				// Fills the list only while it is empty, so later calls reuse the options already
				// loaded.
				if (this.PstnUsageItems.FirstOrDefault() is null)
				{
					// The sentinel is added first so it stays at position 0. `DistinctBy` keeps
					// the first occurrence of each key, and every later key is non-empty.
					this.PstnUsageItems.Add(new()
					{
						Key = null!,
						Label = LocalizationHelper.Localize(this, "NewPSTNUsageRecord"),
					});

					// Selects the sentinel so the free-text input shows by default.
					if (this._onlinePstnUsage is null)
					{
						this._onlinePstnUsage = this.PstnUsageItems[0].Key;
					}

					if (this.Model?.EmergencyNumbers?.Any() ?? false)
					{
						// Usages already used by the model's numbers come before the server list.
						// Null or empty usages are skipped.
						this.PstnUsageItems.AddRange(this.Model.EmergencyNumbers.Where(x => !string.IsNullOrEmpty(x.OnlinePstnUsage)).Select(x => new DropdownItem<string>
						{
							Key = x.OnlinePstnUsage,
							Label = x.OnlinePstnUsage,
						}));
					}

					// This call comes after the sentinel is added. If it throws, the catch block
					// shows a toast, and the non-empty list stops later calls from loading again.
					var pstnUsages = await this.MicrosoftTeamUsersController.GetTeamsPstnUsagesAll();
					if (pstnUsages.Any())
					{
						this.PstnUsageItems.AddRange(
							pstnUsages
								.Where(x => !string.IsNullOrEmpty(x))
								.Select(x => new DropdownItem<string>()
								{
									Key = x,
									Label = x,
								}));
					}

					// Remove Duplicates
					this.PstnUsageItems = this.PstnUsageItems.DistinctBy(x => x.Key).ToList();
				}
			}
			catch (Exception ex)
			{
				await JsHelper.ToastError(this.Js, ex.Message);
			}
		}

		private async Task ShowRecordForm()
		{
			// Options must be loaded before the form renders the dropdown, which reads
			// `PstnUsageItems[0]`.
			await this.InitPstnUsageItems();
			this._isRecordFormVisible = true;
		}

		private void HideRecordForm()
		{
			this._isRecordFormVisible = false;
		}

		private async Task Create()
		{
			try
			{
				// The finally block still runs after this return, so it resets the entry and reads
				// `PstnUsageItems[0]`.
				if (this.Model is null)
				{
					return;
				}

				this._isSaving = true;

				this._emergencyNumber.EmergencyCallRoutingPolicyId = this.Model.Id;
				// Continues from the last `Index` rather than using `Count`, which keeps values
				// unique after a delete. For example, deleting 1 from [0,1,2] leaves [0,2], and
				// the next entry gets 3, whereas `Count` would give 2 again.
				this._emergencyNumber.Index = this.Model.EmergencyNumbers?.Any() ?? false
					? this.Model.EmergencyNumbers[^1].Index + 1
					: 0;

				// When the list is null, the entry is not stored, but the later steps still run.
				if (this.Model.EmergencyNumbers is not null)
				{
					this.Model.EmergencyNumbers.Add(this._emergencyNumber);
				}

				// A typed usage not yet among the keys becomes an option, so later records can
				// pick it from the dropdown.
				if (!string.IsNullOrEmpty(this._emergencyNumber.OnlinePstnUsage) && this.PstnUsageItems.TrueForAll(x => x.Key != this._emergencyNumber.OnlinePstnUsage))
				{
					this.PstnUsageItems.Add(new()
					{
						Key = this._emergencyNumber.OnlinePstnUsage,
						Label = this._emergencyNumber.OnlinePstnUsage,
					});
				}

				this.HideRecordForm();

				// When the first number goes into an empty list, no table exists yet. The
				// re-render after this event handler then shows it through `BuildBody`.
				if (this._table is not null)
				{
					await this._table.Reload();
				}
			}
			catch (Exception ex)
			{
				await JsHelper.ToastError(this.Js, ex.Message);
			}
			finally
			{
				// Resets the form for the next record and puts the dropdown back on the sentinel.
				this._isSaving = false;
				this._emergencyNumber = new();
				this._onlinePstnUsage = this.PstnUsageItems[0].Key;
			}
		}

		/// <summary>
		/// The filter is ignored and all rows are returned at once, because the pager and page size
		/// controls are hidden.
		/// </summary>
		private Task<SimpleTablePagedData<EmergencyNumberUi>> GetEmergencyNumbers(SimpleTablePagedFilter _) =>
			Task.FromResult(new SimpleTablePagedData<EmergencyNumberUi>()
			{
				Data = this.Model?.EmergencyNumbers?.ToArray() ?? Array.Empty<EmergencyNumberUi>(),
				Total = this.Model?.EmergencyNumbers?.Count ?? 0,
			});

		/// <summary>
		/// `index` is the row's `Index` field, not its position in the list.
		/// </summary>
		private async Task Delete(int index)
		{
			if (this.Model is null)
			{
				return;
			}

			if (await JsHelper.Confirm(this.Js, LocalizationHelper.Localize(this, "ConfirmMessage")))
			{
				// Replaces the list with a new filtered list. A null list stays null.
				this.Model.EmergencyNumbers = this.Model.EmergencyNumbers?.Where(x => x.Index != index).ToList();
				if (this._table is not null)
				{
					await this._table.Reload();
				}
			}
		}

		/// <summary>
		/// Each helper call uses a block of sequence numbers. `AddCheckBox` at 5 uses 5 to 10, so
		/// the next number is 11. `AddTextEditor` at 14 uses 14 to 17 plus 18 to 21 for the nested
		/// input, leaving 23 free.
		/// </summary>
		private void BuildBody(RenderTreeBuilder builder)
		{
			if (this.Model is null)
			{
				return;
			}

			// While `UseDefault` is set, only this checkbox is shown.
			this.AddCheckBox(builder, 5, () => this.Model.UseDefault, this.Model.UseDefault, value => this.Model.UseDefault = value);

			if (this.Model.UseDefault)
			{
				return;
			}

			builder.OpenComponent<TextBlock>(11);
			builder.AddAttribute(12, "Description", LocalizationHelper.Localize(this, "Description"));
			builder.AddAttribute(13, "Link", MicrosoftDocsLink);
			builder.CloseComponent();

			this.AddTextEditor(builder, 14, () => this.Model.Description, this.Model.Description, value => this.Model.Description = value);

			builder.OpenComponent<InputGroup>(23);
			builder.AddAttribute(24, "ChildContent", new RenderFragment(this.BuildEnhancedEmergencyServices));
			builder.CloseComponent();

			builder.OpenComponent<TextBlock>(40);
			builder.AddAttribute(41, "Title", LocalizationHelper.Localize(this, "EmergencyNumbers"));
			builder.AddAttribute(42, "Description", LocalizationHelper.Localize(this, "EmergencyNumbersDescription"));
			builder.AddAttribute(43, "Link", MicrosoftDocsLink);
			builder.CloseComponent();

			// The table is only rendered for a non-empty list, so `_table` stays unset until then.
			if (this.Model.EmergencyNumbers?.Any() ?? false)
			{
				builder.OpenElement(44, "div");
				builder.AddAttribute(45, "class", "custom-table");
				builder.AddMarkupContent(46, "<div class=\"form-label\"></div>");
				builder.OpenComponent<SimpleTable<EmergencyNumberUi>>(47);
				// Supplies rows through `GetEmergencyNumbers` so `Reload` picks up changes to
				// `Model.EmergencyNumbers`.
				builder.AddAttribute(48, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<EmergencyNumberUi>>>(this.GetEmergencyNumbers));
				builder.AddAttribute(49, "ShowPageSize", false);
				builder.AddAttribute(50, "ShowPager", false);
				builder.AddAttribute(51, "ShowInPanel", false);
				builder.AddAttribute(52, "ShowColumnVisibility", false);
				builder.AddAttribute(53, "Columns", new RenderFragment(this.BuildEmergencyNumberColumns));
				builder.AddComponentReferenceCapture(75, value => this._table = (SimpleTable<EmergencyNumberUi>)value);
				builder.CloseComponent();
				builder.CloseElement();
			}

			// The wrapper renders either the Add Record button or the entry form, depending on
			// `_isRecordFormVisible`.
			builder.OpenComponent<EditorWithLabel>(76);
			builder.AddAttribute(77, "LabelClass", "form-label mr-1");
			builder.AddAttribute(78, "ChildContent", new RenderFragment(this.BuildRecordForm));
			builder.CloseComponent();
		}

		private void BuildEnhancedEmergencyServices(RenderTreeBuilder builder)
		{
			this.AddCheckBox(builder, 25, () => this.Model.AllowEnhancedEmergencyServices, this.Model.AllowEnhancedEmergencyServices, value => this.Model.AllowEnhancedEmergencyServices = value);

			// Places the info popover beside the enhanced emergency services checkbox.
			builder.OpenComponent<Appender>(32);
			builder.AddAttribute(33, "Class", "ml-2");
			builder.AddAttribute(34, "ChildContent", (RenderFragment)(appender =>
			{
				appender.OpenComponent<Popover>(35);
				appender.AddAttribute(36, "PopoverTitle", LocalizationHelper.Localize(this, "AllowEnhancedEmergencyServicesTitle"));
				appender.AddAttribute(37, "Placement", PopoverPlacement.Right);
				appender.AddAttribute(38, "ChildContent", (RenderFragment)(popover => popover.AddMarkupContent(39, "<i class=\"fas fa-info-circle ml-1\"></i>")));
				appender.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildEmergencyNumberColumns(RenderTreeBuilder builder)
		{
			// Columns start at 54, 59 and 64 because each `AddTextColumn` uses four sequence
			// numbers.
			this.AddTextColumn(builder, 54, x => x.EmergencyDialString, x => x.EmergencyDialString);
			this.AddTextColumn(builder, 59, x => x.EmergencyDialMask, x => x.EmergencyDialMask);
			this.AddTextColumn(builder, 64, x => x.OnlinePstnUsage, x => x.OnlinePstnUsage);

			builder.OpenComponent<SimpleColumn<EmergencyNumberUi>>(69);
			builder.AddAttribute(70, "Template", (RenderFragment<EmergencyNumberUi>)(context => cell =>
			{
				cell.OpenComponent<Button>(71);
				cell.AddAttribute(72, "IconClass", "far fa-trash-alt");
				// Each delete button captures its own row's `Index`.
				cell.AddAttribute(73, "OnClick", EventCallback.Factory.Create(this, () => this.Delete(context.Index)));
				cell.AddAttribute(74, "Disabled", this.Disabled);
				cell.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildRecordForm(RenderTreeBuilder builder)
		{
			// Until `ShowRecordForm` runs, only the Add Record button is rendered; it loads the
			// dropdown options first.
			if (!this._isRecordFormVisible)
			{
				builder.OpenComponent<Button>(133);
				builder.AddAttribute(134, "Type", ButtonType.Button);
				builder.AddAttribute(135, "Style", ButtonStyle.Primary);
				builder.AddAttribute(136, "IconClass", "fas fa-check");
				builder.AddAttribute(137, "OnClick", EventCallback.Factory.Create(this, this.ShowRecordForm));
				builder.AddAttribute(138, "Disabled", this.Disabled);
				builder.AddAttribute(139, "ChildContent", (RenderFragment)(content => content.AddContent(140, LocalizationHelper.Localize(this, "AddRecord"))));
				builder.CloseComponent();
				return;
			}

			this.AddTextEditor(builder, 79, () => this._emergencyNumber.EmergencyDialString, this._emergencyNumber.EmergencyDialString, value => this._emergencyNumber.EmergencyDialString = value);
			this.AddTextEditor(builder, 88, () => this._emergencyNumber.EmergencyDialMask, this._emergencyNumber.EmergencyDialMask, value => this._emergencyNumber.EmergencyDialMask = value);

			builder.OpenComponent<EditorWithLabelFor<string>>(96);
			// The label and validation are bound to the entry's usage, while the dropdown itself
			// writes `_onlinePstnUsage`.
			builder.AddAttribute(97, "For", (Expression<Func<string>>)(() => this._emergencyNumber.OnlinePstnUsage));
			builder.AddAttribute(98, "Class", "flex items-center");
			builder.AddAttribute(99, "ChildContent", new RenderFragment(this.BuildPstnUsageSelector));
			builder.CloseComponent();

			builder.OpenComponent<EditorWithLabel>(113);
			builder.AddAttribute(114, "LabelClass", "form-label mr-1");
			builder.AddAttribute(115, "ChildContent", (RenderFragment)(buttons =>
			{
				buttons.OpenComponent<Button>(116);
				buttons.AddAttribute(117, "Type", ButtonType.Button);
				buttons.AddAttribute(118, "Style", ButtonStyle.Primary);
				buttons.AddAttribute(119, "IconClass", "fas fa-check");
				buttons.AddAttribute(120, "IsLoading", this._isSaving);
				// `Create` uses the values typed here and resets them when it finishes.
				buttons.AddAttribute(121, "OnClick", EventCallback.Factory.Create(this, this.Create));
				buttons.AddAttribute(122, "Disabled", this.Disabled);
				buttons.AddAttribute(123, "ChildContent", (RenderFragment)(content => content.AddContent(124, LocalizationHelper.Localize(this, "Save"))));
				buttons.CloseComponent();

				buttons.OpenComponent<Button>(126);
				buttons.AddAttribute(127, "Style", ButtonStyle.Light);
				buttons.AddAttribute(128, "IconClass", "fas fa-times");
				// Cancel only hides the form; the partly filled entry stays in `_emergencyNumber`.
				buttons.AddAttribute(129, "OnClick", EventCallback.Factory.Create(this, this.HideRecordForm));
				buttons.AddAttribute(130, "Disabled", this.Disabled);
				buttons.AddAttribute(131, "ChildContent", (RenderFragment)(content => content.AddContent(132, LocalizationHelper.Localize(this, "Cancel"))));
				buttons.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildPstnUsageSelector(RenderTreeBuilder builder)
		{
			builder.OpenElement(100, "div");
			builder.OpenComponent<Dropdown<string>>(101);
			// The list may be replaced by `DistinctBy` and added to by `Create`, so it is passed
			// on each render.
			builder.AddAttribute(102, "Items", (IEnumerable<DropdownItem<string>>)this.PstnUsageItems);
			builder.AddAttribute(103, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<string>>(this, this.PstnUsageSelected));
			builder.AddAttribute(104, "Disabled", this.Disabled);
			builder.AddAttribute(105, "SelectedKey", this._onlinePstnUsage);
			builder.AddAttribute(106, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, value => this._onlinePstnUsage = value));
			builder.CloseComponent();

			// With the sentinel selected, the text box writes straight into
			// `_emergencyNumber.OnlinePstnUsage`. Picking an existing usage hides it.
			if (this._onlinePstnUsage == this.PstnUsageItems[0].Key)
			{
				builder.OpenElement(107, "div");
				builder.AddAttribute(108, "class", "mt-3");
				this.AddTextInput(builder, 109, this._emergencyNumber.OnlinePstnUsage, value => this._emergencyNumber.OnlinePstnUsage = value);
				builder.CloseElement();
			}

			builder.CloseElement();
		}

		/// <summary>
		/// Uses `sequence` through `sequence + 5`, so callers leave six numbers free. Every
		/// checkbox change also calls `HandleOnChange` to notify the parent.
		/// </summary>
		private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
		{
			builder.OpenComponent<CheckBoxFor<bool>>(sequence);
			builder.AddAttribute(sequence + 1, "For", field);
			builder.AddAttribute(sequence + 2, "OnChanged", EventCallback.Factory.Create<bool>(this, this.HandleOnChange));
			builder.AddAttribute(sequence + 3, "Disabled", this.Disabled);
			builder.AddAttribute(sequence + 4, "Value", value);
			builder.AddAttribute(sequence + 5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
			builder.CloseComponent();
		}

		/// <summary>
		/// The label wrapper uses `sequence` to `sequence + 3`, and the nested text input uses
		/// `sequence + 4` to `sequence + 7` in its own fragment.
		/// </summary>
		private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
		{
			builder.OpenComponent<EditorWithLabelFor<string>>(sequence);
			builder.AddAttribute(sequence + 1, "For", field);
			builder.AddAttribute(sequence + 2, "Class", "flex items-center");
			builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content => this.AddTextInput(content, sequence + 4, value, setValue)));
			builder.CloseComponent();
		}

		/// <summary>
		/// Takes `sequence` to `sequence + 3` and writes changes only through `setValue`. It does
		/// not call `OnChange`.
		/// </summary>
		private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
		{
			builder.OpenComponent<TextInput<string>>(sequence);
			builder.AddAttribute(sequence + 1, "Disabled", this.Disabled);
			builder.AddAttribute(sequence + 2, "Value", value);
			builder.AddAttribute(sequence + 3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
			builder.CloseComponent();
		}

		/// <summary>
		/// `field` is typed to object so string properties fit. The cell text comes from `text` at
		/// `sequence + 3`.
		/// </summary>
		private void AddTextColumn(RenderTreeBuilder builder, int sequence, Expression<Func<EmergencyNumberUi, object>> field, Func<EmergencyNumberUi, string> text)
		{
			builder.OpenComponent<SimpleColumn<EmergencyNumberUi>>(sequence);
			builder.AddAttribute(sequence + 1, "Field", field);
			builder.AddAttribute(sequence + 2, "Template", (RenderFragment<EmergencyNumberUi>)(context => cell => cell.AddContent(sequence + 3, text(context))));
			builder.CloseComponent();
		}
	}
}
