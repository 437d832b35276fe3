using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

public partial class DropdownEnum<TEnum> where TEnum : struct, Enum
{
    #region Fields, Properties and Indexers

    #region Injected Properties

    /// <summary>
    /// Labels are looked up by the enum member name, so each member needs a resource entry named
    /// exactly like it.
    /// </summary>
    [Inject]
    public IStringLocalizer<TEnum> Localizer { get; set; } = null!;

    #endregion

    #region Parameters

    [Parameter]
    public TEnum? Value { get; set; }
    [Parameter]
    public EventCallback<TEnum?> ValueChanged { get; set; }
    [Parameter]
    public string? Class { get; set; }
    [Parameter]
    public string? ButtonClass { get; set; }
    [Parameter]
    public string? DropDownClass { get; set; }
    [Parameter]
    public bool Visible { get; set; } = true;
    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public TEnum? Exclude { get; set; }
    [Parameter]
    public TEnum[]? ExcludeArray { get; set; }
    [Parameter]
    public TEnum[]? DisabledArray { get; set; }
    [Parameter]
    public bool LeaveFirstAsItIs { get; set; }
    [Parameter]
    public bool SortByLabel { get; set; }
    [Parameter]
    public ButtonStyle Style { get; set; }
    [Parameter]
    public string? DefaultLabel { get; set; }
    [Parameter]
    public bool IsFirstSelectedByDefault { get; set; }
    [Parameter]
    public RenderFragment<DropdownItem<TEnum?>>? ItemTemplate { get; set; }

    /// <summary>
    /// Returns the enum key/value pairs, in string format
    /// </summary>
    private DropdownItem<TEnum?>[] GetItems()
    {
        // The optional default entry has a null key and comes first before sorting; an enum member
        // is dropped when Exclude has its flag (for a [Flags] enum) or equals it (otherwise), so for
        // a flags enum a zero-valued member is always excluded once Exclude is set, since HasFlag of
        // zero is true.
        var items = (string.IsNullOrEmpty(DefaultLabel) ? Array.Empty<DropdownItem<TEnum?>>() : new[]
            {
                new DropdownItem<TEnum?>(null, DefaultLabel)
            })
            .Union(Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Where(x => (
                    (Exclude == null || !(typeof(TEnum).IsDefined(typeof(FlagsAttribute), false) ? Exclude.Value.HasFlag(x) : Exclude.Value.Equals(x)))
                    &&
                    (ExcludeArray == null || !ExcludeArray.Contains(x))
                    )
                    )
                    .Select(item => new DropdownItem<TEnum?>(item, Localizer[item.ToString()], DisabledArray?.Contains(item) == true)))
                    .ToArray();

        // Ordering by the nullable key puts the null default entry first, because OrderBy sorts
        // null before any value.
        if (!(SortByLabel))
        {
            // return ordered by value
            return items
                .OrderBy(x => x.Key)
                .ToArray();
        };

        // Only the first item keeps its place here, whether or not it is the default entry; with
        // no DefaultLabel it is the first enum member.
        if (LeaveFirstAsItIs)
        {
            // return ordered by label but leaving the first item in the array
            return items
                .Take(1)
                .Union(items.Skip(1).OrderBy(x => x.Label))
                .ToArray();
        }

        // return ordered by label
        return items
            .OrderBy(x => x.Label)
            .ToArray();


    }
    #endregion

    #endregion
}
