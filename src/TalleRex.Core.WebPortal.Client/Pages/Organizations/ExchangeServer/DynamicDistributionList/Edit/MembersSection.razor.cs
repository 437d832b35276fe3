/*
 * Turns a comma-separated list of included recipient types into an All-or-selected mode plus one
 * checkbox per concrete type, and turns the user's edits back into that string form. OnInitialized
 * parses IncludedRecipients once. The checkbox list and mode it builds are then read by
 * IncludedRecipientTypes and changed by SelectedItemChanged, so both depend on initialization
 * having run first.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;

public partial class MembersSection
{
    /// <summary>
    /// Raw comma-separated type names; null yields no included types, so every checkbox starts
    /// unchecked and the mode is Selected.
    /// </summary>
    [Parameter, EditorRequired]
    public string? IncludedRecipients { get; set; }
    private IList<RecipientType>? _recipientTypes;
    private DynamicDistributionGroupIncludedRecipients? _includedRecipientType;
    protected override void OnInitialized()
    {
        // Materialized because the parsed sequence is read twice: by Contains for each checkbox
        // and by the index check below.
        var includedTypes = GetIncludedTypes().ToList();
        _recipientTypes = new List<RecipientType>();

        // None and All are not offered as checkboxes; All is represented by the mode instead.
        var vals = Enum.GetValues<DynamicDistributionGroupRecipientsType>()
            .Where(v => v != DynamicDistributionGroupRecipientsType.None
                        & v != DynamicDistributionGroupRecipientsType.All);
        foreach (var val in vals)
            _recipientTypes.Add(new RecipientType { GroupRecipientsType = val, Checked = includedTypes.Contains(val) });

        // Only the first parsed entry decides: "All, X" gives All, while "X, All" gives Selected
        // with X checked.
        _includedRecipientType = includedTypes.Count > 0 && includedTypes[0] == DynamicDistributionGroupRecipientsType.All
            ? DynamicDistributionGroupIncludedRecipients.All
            : DynamicDistributionGroupIncludedRecipients.Selected;

        base.OnInitialized();
    }

    private IEnumerable<DynamicDistributionGroupRecipientsType> GetIncludedTypes()
    {
        if (IncludedRecipients is null) yield break;
        var strTypes = IncludedRecipients.Split(",");
        foreach (var type in strTypes)
            if (Enum.TryParse<DynamicDistributionGroupRecipientsType>(type.Trim(), true, out var result))
                yield return result;
    }

    public string? IncludedRecipientTypes
    {
        get
        {
            // In All mode the checkbox state is ignored and the single name All is returned;
            // otherwise the checked types are joined with commas, giving an empty string when none
            // are checked.
            if (_includedRecipientType == DynamicDistributionGroupIncludedRecipients.All)
                return DynamicDistributionGroupRecipientsType.All.ToString();
            return string.Join(',', _recipientTypes!.Where(r => r.Checked).Select(r => r.GroupRecipientsType));
        }
    }

    private void SelectedItemChanged(DynamicDistributionGroupIncludedRecipients selectedItem)
    {
        _includedRecipientType = selectedItem;
        // Switching to All clears every checkbox, so a later switch back to Selected starts with
        // none checked.
        if (_includedRecipientType == DynamicDistributionGroupIncludedRecipients.All)
            foreach (var recipientType in _recipientTypes!)
                recipientType.Checked = false;
    }
}

public class RecipientType
{
    public DynamicDistributionGroupRecipientsType GroupRecipientsType { get; set; }
    public bool Checked { get; set; }
}
