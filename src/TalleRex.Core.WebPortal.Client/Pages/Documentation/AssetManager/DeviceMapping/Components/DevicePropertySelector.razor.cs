/*
 * Offers as dropdown choices the device information properties whose types fit an asset data type,
 * written as dotted paths with indexes. Reflection over DeviceInfoUi builds the paths recursively
 * and filters each leaf through IsTypeCompatible. The result is cached per data type in a static
 * dictionary shared by every instance, and the picked path is passed back through ValueChanged.
 */
using System.Collections;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using RenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.DeviceMapping.Components;

public class DevicePropertySelector : ComponentBase
{
	/// <summary>
	/// Filled lazily in OnParametersSet. Once a data type has an entry, later instances reuse that
	/// array without reflecting again.
	/// </summary>
	private static readonly ConcurrentDictionary<AssetManagerDataTypeUi, Select2Item[]> DevicePropertiesByDataType = new();

	private Select2Item[] _devicePropertiesDataSource = [];

	[Parameter]
	public string? Value { get; set; }

	[Parameter]
	public EventCallback<string?> ValueChanged { get; set; }

	[Parameter]
	public AssetManagerDataTypeUi AssetDataType { get; set; }

	private async Task OnSelectedValueChanged(string?[] values)
	{
		// Only the first selected value is forwarded; an empty array gives null.
		await ValueChanged.InvokeAsync(values.FirstOrDefault());
	}

	private static bool IsTypeCompatible(Type arg, AssetManagerDataTypeUi assetDataType)
	{
		// Nullable wrappers are removed first, so int? counts as a number and bool? as a checkbox.
		arg = Nullable.GetUnderlyingType(arg) ?? arg;

		if (assetDataType == AssetManagerDataTypeUi.CheckBox)
		{
			return arg == typeof(bool);
		}
		else if (assetDataType == AssetManagerDataTypeUi.Number)
		{
			// Enums are excluded here because GetTypeCode reports their underlying integer code
			// and they would otherwise pass the switch.
			if (arg.IsEnum) return false;

			switch (Type.GetTypeCode(arg))
			{
				case TypeCode.SByte: // int8
				case TypeCode.Byte: // uint8
				case TypeCode.Int16: // int16
				case TypeCode.UInt16: // uint16
				case TypeCode.Int32: // int32
				case TypeCode.UInt32: // uint32
				case TypeCode.Int64: // int64
				case TypeCode.UInt64: // uint64
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
		else if (assetDataType == AssetManagerDataTypeUi.Date)
		{
			return arg == typeof(DateTime) || arg == typeof(DateTimeOffset);
		}
		else
		{
			// Any other data type accepts every leaf, strings and value types alike.
			return true;
		}
	}

	private static List<Select2Item> GetDevicePropertiesDataSource(Type arg, AssetManagerDataTypeUi assetDataType)
	{
		var list = new List<Select2Item>();

		// A leaf yields one item with an empty value when compatible, or none. The caller then
		// adds no trailing dot, so an int element of Codes becomes Codes[0] rather than Codes[0].
		// with a dot.
		if (arg.IsValueType || arg == typeof(string))
		{
			if (IsTypeCompatible(arg, assetDataType)) list.Add(new Select2Item()
			{
				Text = "",
				Value = "",
			});

			return list;
		}

		foreach (var property in arg.GetProperties())
		{
			var propertyType = property.PropertyType;

			if (propertyType.IsValueType || propertyType == typeof(string))
			{
				if (IsTypeCompatible(propertyType, assetDataType)) list.Add(new Select2Item()
				{
					Value = property.Name,
					Text = property.Name,
				});
			}
			else if ((propertyType.IsArray || (propertyType.IsGenericType && propertyType.IsAssignableTo(typeof(IEnumerable)))))
			{
				// Arrays use their element type, and other generic enumerables use their first
				// generic argument. Each sub path is repeated for indexes 0 to 4, so Disks with an
				// element property Size gives Disks[0].Size through Disks[4].Size.
				foreach (var subProperty in GetDevicePropertiesDataSource(
					propertyType.IsArray ? propertyType.GetElementType()! : propertyType.GetGenericArguments()[0], assetDataType))
				{
					foreach (var index in Enumerable.Range(0, 5)) // Array, enumerable suppported just 5 indexes.
					{
						list.Add(new Select2Item()
						{
							Value = $"{property.Name}[{index}]" + (string.IsNullOrEmpty(subProperty.Value) ? "" : ".") + subProperty.Value,
							Text = $"{property.Name}[{index}]" + (string.IsNullOrEmpty(subProperty.Value) ? "" : ".") + subProperty.Text,
						});
					}
				}
			}
			else
			{
				// Any other class is walked into, and its paths are prefixed with the property
				// name and a dot, as in Network.Address.
				foreach (var subProperty in GetDevicePropertiesDataSource(property.PropertyType, assetDataType))
				{
					list.Add(new Select2Item
					{
						Value = property.Name + "." + subProperty.Value,
						Text = property.Name + "." + subProperty.Text,
					});
				}
			}
		}

		return list;
	}

	protected override void OnParametersSet()
	{
		// The factory runs only when the data type has no cached entry yet, so changing
		// AssetDataType just switches to another cached array.
		_devicePropertiesDataSource = DevicePropertiesByDataType.GetOrAdd(AssetDataType, dataType =>
		{
			return GetDevicePropertiesDataSource(typeof(DeviceInfoUi), dataType).ToArray();
		});

		base.OnParametersSet();
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<Select2<Select2Item, string?>>(0);
		__builder.AddComponentParameter(1, "Items", _devicePropertiesDataSource);
		__builder.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<string?[]>(this, OnSelectedValueChanged));
		__builder.AddComponentParameter(3, "AllowClear", true);
		__builder.AddComponentParameter(4, "PlaceHolder", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicePropertySelector>(this, "None"));
		__builder.AddComponentParameter(5, "SelectedValue", Value);
		__builder.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<string?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Value = __value, Value)));
		__builder.CloseComponent();
	}
}
