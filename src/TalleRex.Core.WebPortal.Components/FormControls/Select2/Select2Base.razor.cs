using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.FormControls.Select2;

/// <summary>
/// Select2 component implementation class, which provides methods that can be invoked inside the web application.
/// </summary>
/// <typeparam name="TItem"></typeparam>
/// <typeparam name="TValue"></typeparam>
/// <seealso cref="Microsoft.AspNetCore.Components.ComponentBase" />
/// <seealso cref="System.IAsyncDisposable" />
/// <seealso cref="System.IDisposable" />
[InnerJsVersion("1.2.25")]
public class Select2Base<TItem, TValue> : EditorComponentBase, IAsyncDisposable, IDisposable
	where TItem : Select2ItemBase
{
	#region Fields

	private IJSObjectReference _jsComponent;

	private IJSObjectReference _autoFlipHandle;

	private ElementReference _select2Element;

	private DotNetObjectReference<Select2Base<TItem, TValue>> _netObjectReference;

	/// <summary>The items displayed in this select. Can be an array of <see cref="Select2Item"/> and <see cref="Select2Group"/></summary>
	protected TItem[] _items;

	/// <summary>
	/// The selected values (must be of type string or formattable type).
	/// </summary>
	private TValue[] _selectedValues { get; set; } = [];

	/// <summary>
	/// True if the opened options list shows a clear-the-selections button.
	/// </summary>
	[Parameter]
	public bool AllowClear { get; set; } = true;

	/// <summary>
	/// Maximum number of tags/chips that can be displayed in this select.
	/// </summary>
	[Parameter]
	public int MaxVisibleTags { get; set; } = 2;

	private bool _initRequired;
	private bool _isDisposed;

	#endregion

	#region Mark-Up

	/// <summary>
	/// Markup of component.
	/// </summary>
	/// <param name="__builder"></param>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "class", "select2-container " + WidthClass + " " + Class);
		__builder.AddAttribute(2, "id", ControlId);
		__builder.AddAttribute(3, "b-bri72z6qna");
		if (InnerItems == null)
		{
			__builder.OpenElement(4, "div");
			__builder.AddAttribute(5, "class", "form-control");
			__builder.AddAttribute(6, "b-bri72z6qna");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(7);
			__builder.AddComponentParameter(8, "DisplayLabel", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
			__builder.AddComponentParameter(9, "Class", "pl-2");
			__builder.CloseComponent();
			__builder.CloseElement();
		}
		else if (InnerItems.Length == 0 && Empty != null)
		{
			__builder.AddContent(10, Empty);
		}
		__builder.OpenElement(11, "div");
		__builder.AddAttribute(12, "style", (InnerItems == null || (InnerItems.Length == 0 && Empty != null)) ? "display: none" : "");
		__builder.AddAttribute(13, "b-bri72z6qna");
		__builder.OpenElement(14, "select");
		__builder.AddAttribute(15, "b-bri72z6qna");
		__builder.AddElementReferenceCapture(16, (global::System.Action<global::Microsoft.AspNetCore.Components.ElementReference>)(__value => {
                      _select2Element = __value;
		}));
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
	}

	/// <summary>
	/// Full width is applied only when Class holds no "w-" width class.
	/// </summary>
	private string WidthClass => !(this.Class?.Split(' ').Any(o => o.StartsWith("w-")) ?? false) ? "w-100" : "";

	/// <summary>
	/// The id derives from the instance hash code, so it stays stable for this instance's lifetime.
	/// </summary>
	private string ControlId => $"select2_{this.GetHashCode()}";
	#endregion

	#region DI

	[Inject] private IStringLocalizer<Select2Base<TItem, TValue>> Loc { get; set; }

	[Inject] private CommonJS CommonJs { get; set; }

	[Inject] private IInnerJS<Select2Base<TItem, TValue>> Js { get; set; }

	#endregion

	#region Properties & Parameters

	/// <summary>
	/// The class applied to root element
	/// </summary>
	[Parameter]
	public string Class { get; set; }

	/// <summary>
	/// The values of the selected items.
	/// </summary>
	[Parameter]
	public TValue[] SelectedValues
	{
		get => _selectedValues;
		set
		{
			// Assigning the same values in any order leaves the state alone; only a change in
			// length or membership sets the re-init flag, so repeated parameter passes do not
			// rebuild the options.
			value ??= [];
			if (_selectedValues.Length != value.Length || _selectedValues.Any(o => !value.Contains(o)))
			{
				_selectedValues = value;
				_initRequired = true;
			}
		}
	}

	/// <summary>
	/// The event that associates value changed
	/// </summary>
	[Parameter]
	public EventCallback<TValue[]> SelectedValuesChanged { get; set; }

	/// <summary>
	/// The value of selected item. If the select is in 'multiple' mode, returns the first element of the selected items values.
	/// </summary>
	[Parameter]
	public TValue SelectedValue
	{
		get => SelectedValues.FirstOrDefault();
		set => SelectedValues = value == null ? [] : [value];
	}

	/// <summary>
	/// The event that associates value changed
	/// </summary>
	[Parameter]
	public EventCallback<TValue> SelectedValueChanged { get; set; }

	/// <summary>
	/// The items of the selected items.
	/// </summary>
	[Parameter]
	public Select2Item[] SelectedItems
	{
		get
		{
			// Items match selected values by string form, e.g. an int value 5 matches an item
			// whose Value is "5".
			return GetLeaves()
				.Where(o => SelectedValues.Any(val => o.Value == val?.ToString()))
				.ToArray();
		}
		set
		{
			// Each item's string Value is converted to TValue; a value that cannot be converted
			// throws here.
			SelectedValues = value.Select(o => (TValue)Convert.ChangeType(o.Value, typeof(TValue))).ToArray();
		}
	}

	/// <summary>
	/// The event that associates items changed
	/// </summary>
	[Parameter]
	public EventCallback<Select2Item[]> SelectedItemsChanged { get; set; }

	/// <summary>
	/// The event that fires after select an item
	/// </summary>
	[Parameter]
	public EventCallback<Select2Item> OnItemSelected { get; set; }

	/// <summary>
	/// The event that fires when unselect an item
	/// </summary>
	[Parameter]
	public EventCallback<Select2Item> OnItemUnselected { get; set; }

	/// <summary>
	/// The event that fires when cleared
	/// </summary>
	[Parameter]
	public EventCallback OnItemsCleared { get; set; }

	/// <summary>
	/// The event that fires after changed
	/// </summary>
	[Parameter]
	public EventCallback<TValue[]> OnChanged { get; set; }

	/// <summary>
	/// Select is readonly if true
	/// </summary>
	[Parameter]
	public bool Disabled { get; set; }

	/// <summary>
	/// Automatically select the first(item, group) in the list
	/// </summary>
	[Parameter]
	public bool SelectFirstByDefault { get; set; }

	/// <summary>
	/// True if the select support multiple selections
	/// </summary>
	[Parameter]
	public bool Multiple { get; set; }

	/// <summary>
	/// MaximumSelectionLength
	/// </summary>
	[Parameter]
	public int MaximumSelectionLength { get; set; }

	/// <summary>
	/// The Content when count of items is zero
	/// </summary>
	[Parameter]
	public RenderFragment Empty { get; set; }

	/// <summary>
	/// True if the select allow to add new items
	/// </summary>
	[Parameter]
	public bool AddNewItemsAllow { get; set; }

	/// <summary>
	/// True to show disabled option
	/// </summary>
	[Parameter]
	public bool ShowDisabled { get; set; }

	#region Query Parameters

	/// <summary>
	/// The items of select
	/// </summary>
	protected TItem[] InnerItems
	{
		get => _items;
		set
		{
			// Items are compared by their serialized JSON, so a parent passing a freshly built but
			// equal array does not trigger a new initOptions call.
			if (JsonConvert.SerializeObject(_items) == JsonConvert.SerializeObject(value))
			{
				return;
			}

			_items = value;
			_initRequired = true;
		}
	}

	/// <summary>
	/// The place holder of the select component
	/// </summary>
	protected string InnerPlaceHolder { get; set; }

	#endregion

	#endregion

	#region Events

	/// <summary>
	/// Associated event
	/// </summary>
	/// <returns></returns>
	protected override async Task OnInitializedAsync()
	{
		if (_isDisposed)
		{
			return;
		}

		await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/select2/select2.bundle.css");
	}

	/// <summary>
	/// Callback invoked at the view is render is completed
	/// </summary>
	/// <param name="firstRender"></param>
	/// <returns></returns>
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (_isDisposed)
		{
			return;
		}

		if (firstRender)
		{
			// The reference is created once and kept across renders; the script calls back into
			// this instance through it.
			_netObjectReference ??= DotNetObjectReference.Create(this);

			await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/select2/select2.bundle.js", "$.fn.select2");

			// Init runs only once, on the first render; a disposal racing with it surfaces as
			// ObjectDisposedException and is ignored.
			try
			{
				_jsComponent = await Js.InnerInvokeAsync<IJSObjectReference>("init", _netObjectReference, _select2Element,
					InnerPlaceHolder ?? Loc["SelectItem"].Value, Loc["Search"].Value, Disabled, AllowClear, Multiple, MaximumSelectionLength, ControlId, AddNewItemsAllow, MaxVisibleTags);

				_autoFlipHandle = await CommonJs.InstallSelect2AutoFlip(_select2Element);
			}
			catch (ObjectDisposedException) { }
		}

		// Pending options are pushed only once the script object exists; otherwise the flag stays
		// set and the next render retries.
		if (_initRequired)
		{
			if (_jsComponent != null)
			{
				// The flag is cleared before the await so a render triggered during initOptions
				// does not send the options twice.
				_initRequired = false;

				// Values are sent as strings, the same form used when matching items in
				// SelectedItems.
				await InvokeJsComponentFunction("initOptions", new System.Collections.Generic.List<object>(_items ?? []), _selectedValues.Select(o => o?.ToString()), Multiple, ShowDisabled);
			}

			await SelectFirstIfNecessary();
		}

		if (_jsComponent != null)
		{
			// The result is not awaited, so every render re-sends the disabled state without
			// blocking the render.
			_ = _jsComponent.InvokeVoidAsync("disable", Disabled);
		}
	}

	/// <summary>
	/// Automatically select first option if necessary
	/// </summary>
	private async Task SelectFirstIfNecessary()
	{
		// Runs only when nothing is selected, so a selection made by the user or a parameter is
		// never replaced.
		if (SelectFirstByDefault && _selectedValues.Length == 0)
		{
			var first = GetFirstItem();
			if (first == null)
			{
				return;
			}

			// A null result from the cast means the first item gives no usable value and nothing
			// is selected.
			var newValue = first.Cast<TValue>();
			if (newValue != null)
			{
				_selectedValues = [newValue];
				// The script is told first, then bound values and field listeners, keeping the
				// widget and the model in step.
				await InvokeJsComponentFunction("selectByValue", newValue);
				await OnSelectedValuesChanged(_selectedValues);
				await OnSelectedValueChanged(newValue);
			}
		}
	}

	/// <summary>
	/// Invoke the JS object's javascript function
	/// </summary>
	/// <param name="func"></param>
	/// <param name="args"></param>
	/// <returns></returns>
	private async Task InvokeJsComponentFunction(string func, params object[] args)
	{
		if (_jsComponent != null)
			await _jsComponent.InvokeVoidAsync(func, args);
	}

	/// <summary>
	/// Event for value changed, Used to Notify changes to both properties and fields
	/// </summary>
	/// <param name="values"></param>
	/// <returns></returns>
	protected virtual async Task OnSelectedValuesChanged(TValue[] values)
	{
		if (SelectedValuesChanged.HasDelegate)
		{
			await SelectedValuesChanged.InvokeAsync(values);
		}

		if (SelectedItemsChanged.HasDelegate)
		{
			await SelectedItemsChanged.InvokeAsync(SelectedItems);
		}

		if (OnChanged.HasDelegate)
		{
			await OnChanged.InvokeAsync(values);
		}

		NotifyFieldChanged();
	}

	/// <summary>
	/// Event for value changed, Used to Notify changes to both properties and fields
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	protected virtual async Task OnSelectedValueChanged(TValue value)
	{
		if (SelectedValueChanged.HasDelegate)
		{
			await SelectedValueChanged.InvokeAsync(value);
		}

		NotifyFieldChanged();
	}

	/// <summary>
	/// 获取第一个item
	/// </summary>
	/// <returns></returns>
	private Select2Item GetFirstItem()
	{
		return GetLeaves().FirstOrDefault();
	}

	/// <summary>
	/// 获取叶子（就是最后的item)
	/// </summary>
	/// <returns></returns>
	private System.Collections.Generic.IEnumerable<Select2Item> GetLeaves()
	{
		// Groups are flattened to their items, so leaves never include a group itself; a mixed
		// array yields plain items plus grouped items.
		return InnerItems == null
		   ? Enumerable.Empty<Select2Item>()
		   : InnerItems switch
		   {
			   Select2Item[] items => items,
			   Select2Group[] groupItems => groupItems.SelectMany(item => item.Items),
			   Select2ItemBase[] items => items.OfType<Select2Item>().Union(items.OfType<Select2Group>().SelectMany(item => item.Items)),
			   _ => Enumerable.Empty<Select2Item>()
		   };
	}

	/// <summary>
	/// 有用户交互造成的改变
	/// </summary>
	/// <param name="values"></param>
	/// <returns></returns>
	protected async Task OnSelectedValuesChangedByClient(TValue[] values)
	{
		var oldValues = _selectedValues;
		var newValues = values;

		// Only handle changes
		if (oldValues.Length != newValues.Length || oldValues.Any(o => !newValues.Contains(o)))
		{
			var oldValue = oldValues.FirstOrDefault();
			var newValue = newValues.FirstOrDefault();
			_selectedValues = newValues;
			await OnSelectedValuesChanged(newValues);
			// The single-value callback fires only when the first element changes, e.g. adding a
			// second choice in multiple mode does not raise it.
			if (!EqualityComparer<TValue>.Default.Equals(oldValue, newValue))
			{
				await OnSelectedValueChanged(newValue);
			}

			// After a clear or the last unselect, the first item may be selected again when
			// SelectFirstByDefault is set.
			await SelectFirstIfNecessary();
		}
	}

	#endregion

	#region Events from JS

	/// <summary>
	/// The vent that fires after select an item
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	[JSInvokable]
	public async Task OnItemSelectedInvoke(Select2Item data)
	{
		await OnSelectedValuesChangedByClient(
				Multiple
				   ? _selectedValues.Union([data.Cast<TValue>()]).Distinct().ToArray()
				   : [data.Cast<TValue>()]);

		// 额外的事件
		if (OnItemSelected.HasDelegate)
		{
			await OnItemSelected.InvokeAsync(data);
		}
	}

	/// <summary>
	/// The event that fires when unselect an item
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	[JSInvokable]
	public async Task OnItemUnselectedInvoke(Select2Item data)
	{
		await OnSelectedValuesChangedByClient(_selectedValues.Where(value => !EqualityComparer<TValue>.Default.Equals(value, data.Cast<TValue>())).ToArray());

		if (OnItemUnselected.HasDelegate)
		{
			await OnItemUnselected.InvokeAsync(data);
		}
	}

	/// <summary>
	/// The event that fires when unselect all items
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	[JSInvokable]
	public async Task OnClearInvoke(object data)
	{
		await OnSelectedValuesChangedByClient([]);

		if (OnItemsCleared.HasDelegate)
		{
			await OnItemsCleared.InvokeAsync();
		}
	}

	#endregion

	#region IDisposable

	/// <summary>
	/// Returns a task that represents the asynchronous dispose operation.
	/// </summary>
	/// <returns></returns>
	public async ValueTask DisposeAsync()
	{
		// Set first so renders or init still in flight stop touching the script objects.
		_isDisposed = true;

		// destroy the event handlers inside the select2 js code
		var component = _jsComponent;
		// The field is cleared before awaiting, so a second dispose call sees null and does not
		// destroy twice.
		_jsComponent = null;
		if (component != null)
		{
			try
			{
				await component.InvokeVoidAsync("destroy");
				await component.DisposeAsync();
			}
			catch (JSDisconnectedException) { }
			catch (ObjectDisposedException) { }
		}

		var flipHandle = _autoFlipHandle;
		_autoFlipHandle = null;
		if (flipHandle != null)
		{
			try
			{
				await flipHandle.InvokeVoidAsync("dispose");
				await flipHandle.DisposeAsync();
			}
			catch (JSDisconnectedException) { }
			catch (ObjectDisposedException) { }
		}

		await Js.DisposeAsync();
		await CommonJs.DisposeAsync();

		// Releases the .NET reference last, after the script has removed its handlers that call
		// back into it.
		Dispose();
	}

	/// <summary>
	/// Perform tasks associated with freeing, releasing, or resetting unmanaged resources.
	/// </summary>
	public void Dispose()
	{
		_isDisposed = true;

		_netObjectReference?.Dispose();
		_netObjectReference = null;
	}
	#endregion
}
