/*
 * Builds a radio group for every value of an enum by handing Radio<TEnum> a dictionary from each
 * value to its localized name. The dictionary is built on first render and kept for the instance's
 * lifetime, so a later change of culture does not rename the items. Selection, disabled state,
 * disabled items and per-item content pass through to Radio.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class RadioEnum<TEnum> : ComponentBase where TEnum : struct, Enum
    {
        private SortedDictionary<TEnum, string>? _items;

        private SortedDictionary<TEnum, string> Items => _items ??= GetItems();

        [Inject] public IStringLocalizer<TEnum> Localizer { get; set; } = default!;

        [Parameter] public bool Inline { get; set; } = true;

        [Parameter] public TEnum SelectedItem { get; set; }

        [Parameter] public EventCallback<TEnum> SelectedItemChanged { get; set; }

        [Parameter] public bool Disabled { get; set; }

        [Parameter] public string? Class { get; set; }

        [Parameter] public string? ItemClass { get; set; }

        [Parameter] public RenderFragment<TEnum>? ItemsContent { get; set; }

        [Parameter] public TEnum[]? DisabledItems { get; set; }

        /// <summary>
        /// Each value's name is the localizer key; SortedDictionary orders entries by the enum's
        /// underlying numeric value. Example: an enum with A = 1 and B = 1 makes GetValues yield 1
        /// twice, so the second Add throws ArgumentException.
        /// </summary>
        private SortedDictionary<TEnum, string> GetItems()
        {
            var dictionary = new SortedDictionary<TEnum, string>();

            foreach (var enumValue in Enum.GetValues(typeof(TEnum)).Cast<TEnum>())
            {
                dictionary.Add(enumValue, Localizer[enumValue.ToString()]);
            }

            return dictionary;
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Radio<TEnum>>(0);
            __builder.AddComponentParameter(1, "Class", Class);
            __builder.AddComponentParameter(2, "Disabled", Disabled);
            __builder.AddComponentParameter(3, "Inline", Inline);
            __builder.AddComponentParameter(4, "SelectedItem", SelectedItem);
            __builder.AddComponentParameter(5, "SelectedItemChanged", EventCallback.Factory.Create(this, SelectedItemChanged));
            __builder.AddComponentParameter(6, "ItemClass", ItemClass);
            __builder.AddComponentParameter(7, "Items", (IDictionary<TEnum, string>)Items);
            __builder.AddComponentParameter(8, "DisabledItems", DisabledItems);
            // Radio always receives an ItemsContent; when the parent gave none, each item's
            // fragment renders nothing.
            __builder.AddAttribute(9, "ItemsContent", (RenderFragment<TEnum>)((context) => (__builder2) => {
                __builder2.AddContent(10, ItemsContent?.Invoke(context));
            }));
            __builder.CloseComponent();
        }
    }
}
