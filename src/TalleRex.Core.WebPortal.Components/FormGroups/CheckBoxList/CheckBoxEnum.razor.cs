/*
 * Renders one CheckBox per member of the enum T and keeps the parent's selection in sync through
 * two-way binding. Each label comes from the injected localizer unless LocalizedString is given.
 * With IsFlags the selection is one combined enum in Value, edited bit by bit; otherwise it is an
 * array in Values. GetItems filters the members through Exclude and ExcludeArray, and GetChecked
 * reads each box's state. SelectedChanges writes the new state back, raises the matching changed
 * callback, then notifies the edit context.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList
{
    public class CheckBoxEnum<T> : EditorComponentBase where T : Enum
    {
        [Parameter]
        public T Value { get; set; } = default!;

        [Parameter]
        public EventCallback<T> ValueChanged { get; set; }

        [Parameter]
        public T Exclude { get; set; } = default!;

        [Parameter]
        public T[] ExcludeArray { get; set; } = default!;

        [Parameter]
        public string? ItemClass { get; set; } = "mr-1";

        [Parameter]
        public string? LabelClass { get; set; }

        [Parameter]
        public Func<T, string>? LocalizedString { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Chooses which pair holds the selection: Value and ValueChanged when true, Values and
        /// ValuesChanged when false; the other pair is neither read nor written.
        /// </summary>
        [Parameter]
        public bool IsFlags { get; set; } = true;

        [Parameter]
        public T[]? Values { get; set; }

        [Parameter]
        public EventCallback<T[]?> ValuesChanged { get; set; }

        [Parameter]
        public bool IsSwitch { get; set; }

        [Inject]
        public IStringLocalizer<T> Localizer { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (var item in GetItems())
            {
                builder.OpenComponent<CheckBox>(0);
                builder.AddComponentParameter(1, "LabelClass", LabelClass);
                builder.AddComponentParameter(2, "Class", ItemClass);
                builder.AddComponentParameter(3, "Label", item.Label);
                builder.AddComponentParameter(4, "Checked", GetChecked(item));
                builder.AddComponentParameter(5, "Disabled", Disabled);
                builder.AddComponentParameter(6, "IsSwitch", IsSwitch);
                // The callback captures this pass's item, so each box reports its own member.
                builder.AddComponentParameter(7, "CheckedChanged", EventCallback.Factory.Create<bool>(this, async check =>
                {
                    if (item.Value != null)
                        await SelectedChanges(item.Value, check);
                }));
                builder.CloseComponent();
            }
        }

        private async Task SelectedChanges(T changes, bool @checked)
        {
            if (IsFlags)
            {
                // The bit math goes through Int32. For example, with Value = 5 (0101), checking
                // member 2 gives 5 | 2 = 7, and unchecking member 4 gives 5 & ~4 = 1. The result
                // is then cast back to T.
                var oldBits = Convert.ToInt32(Value, System.Globalization.CultureInfo.InvariantCulture);
                var changeBits = Convert.ToInt32(changes, System.Globalization.CultureInfo.InvariantCulture);
                var result = @checked ? changeBits | oldBits : oldBits & ~changeBits;
                // Value is set locally before the callback, so this component's next render
                // already shows the change.
                Value = (T)(object)result;
                await ValueChanged.InvokeAsync(Value);
            }
            else
            {
                if (@checked)
                {
                    // Union keeps one copy of each member, so checking a member that is already
                    // selected adds nothing; a null Values starts from an empty array.
                    Values = [.. (Values ?? []).Union([changes]).Distinct()];
                    await ValuesChanged.InvokeAsync(Values);
                }
                else
                {
                    // Removes every entry equal to the unchecked member; a null Values gives an
                    // empty array, not null.
                    Values = [.. Values?.Where(x => !x!.Equals(changes)).Distinct() ?? [] ];
                    await ValuesChanged.InvokeAsync(Values);
                }
            }
            // Called in both modes, only after the changed callback has been awaited.
            NotifyFieldChanged();
        }

        /// <summary>
        /// Lists the declared members of T in the order Enum.GetValues returns them. Labels are
        /// looked up in the localizer by member name; a given LocalizedString replaces that lookup
        /// for every item.
        /// </summary>
        private CheckBoxListItem<T>[] GetItems() =>
            [.. Enum.GetValues(typeof(T)).Cast<T>()
                .Where(x => {
                    // Exclude drops every member whose bits it fully contains (in flags mode always
                    // the zero member, which is no flag), and ExcludeArray drops exact matches.
                    return (Exclude == null || (!IsFlags && Exclude.Equals(default(T))) || !Exclude.HasFlag(x)) &&
                           (ExcludeArray == null || !ExcludeArray.Contains(x));
                })
                .Select(item => new CheckBoxListItem<T>
                {
                    Value = item,
                    Label = LocalizedString == null ? Localizer[item.ToString()!] : LocalizedString(item)
                })
            ];

        private bool GetChecked(CheckBoxListItem<T> item)
        {
            // In flags mode a box is checked when all of its member's bits are set in Value, so a
            // member that combines several flags shows as checked only when each of them is set.
            if (IsFlags)
                return item != null && item.Value != null && Value.HasFlag(item.Value);

            // A null Values leaves every box unchecked.
            return Values?.Contains(item.Value) == true;
        }
    }
}
