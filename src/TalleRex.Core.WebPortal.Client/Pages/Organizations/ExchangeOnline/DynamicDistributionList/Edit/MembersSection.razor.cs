/*
 * Lets the user choose which recipient types a dynamic distribution group includes: either all
 * recipients or a hand-picked set. OnInitialized parses the comma-separated IncludedRecipients
 * string once into a mode and a list of checkbox entries. The render tree binds a radio pair and
 * one checkbox per type to that state. IncludedRecipientTypes turns the state back into the same
 * comma-separated form for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

public class MembersSection : ComponentBase
{
    /// <summary>
    /// The radio mode; when it is All, the checkboxes are ignored when the result is read.
    /// </summary>
    private EoDynamicDistributionGroupIncludedRecipients _includedRecipientType;
    /// <summary>
    /// One entry per selectable type, built in OnInitialized; checkbox callbacks change these
    /// entries in place.
    /// </summary>
    private IList<RecipientType> _recipientTypes;

    [Parameter] [EditorRequired] public string IncludedRecipients { get; set; }

    /// <summary>
    /// In All mode the result is just "AllRecipients". Otherwise the checked type names are joined
    /// by commas in enum order, so two checked types give "A,B" and none checked gives an empty
    /// string, which GetIncludedTypes parses back to no types.
    /// </summary>
    public string IncludedRecipientTypes
    {
        get
        {
            if (_includedRecipientType == EoDynamicDistributionGroupIncludedRecipients.All)
            {
                return ExchangeOnlineDynamicDistributionGroupRecipientsType.AllRecipients.ToString();
            }

            return string.Join(',',
                _recipientTypes.Where(r => r.Checked).Select(r => r.GroupRecipientsType));
        }
    }

    /// <summary>
    /// Runs once per component instance, so later changes to IncludedRecipients are not picked up.
    /// </summary>
    protected override void OnInitialized()
    {
        var includedTypes = GetIncludedTypes().ToList();

        _recipientTypes = new List<RecipientType>();
        // The zero value and AllRecipients are skipped, leaving only concrete types as checkboxes;
        // AllRecipients is expressed by the radio mode instead.
        foreach (var g in Enum.GetValues<ExchangeOnlineDynamicDistributionGroupRecipientsType>()
                     .Where(v => (int)v != 0 &&
                                 v != ExchangeOnlineDynamicDistributionGroupRecipientsType.AllRecipients).ToArray())
        {
            _recipientTypes.Add(new RecipientType { GroupRecipientsType = g, Checked = includedTypes.Contains(g) });
        }

        // Only the first parsed value decides the mode: "AllRecipients" gives All, while
        // "X,AllRecipients" gives Following with X checked. Types checked here stay checked in All
        // mode until the user picks All again.
        _includedRecipientType = includedTypes.Count > 0 &&
                                 includedTypes[0] == ExchangeOnlineDynamicDistributionGroupRecipientsType.AllRecipients
            ? EoDynamicDistributionGroupIncludedRecipients.All
            : EoDynamicDistributionGroupIncludedRecipients.Following;

        base.OnInitialized();
    }

    /// <summary>
    /// Yields lazily: null yields nothing, each part is trimmed and matched case-insensitively, and
    /// parts that fail to parse are dropped silently, so " allrecipients " is still accepted.
    /// </summary>
    private IEnumerable<ExchangeOnlineDynamicDistributionGroupRecipientsType> GetIncludedTypes()
    {
        if (IncludedRecipients != null)
        {
            var includedTypes = IncludedRecipients.Split(",");
            foreach (var val in includedTypes)
            {
                if (System.Enum.TryParse(val.Trim(), true, out ExchangeOnlineDynamicDistributionGroupRecipientsType t))
                {
                    yield return t;
                }
            }
        }
    }

    /// <summary>
    /// Picking All clears every checkbox, so switching back to Following starts from an empty
    /// selection.
    /// </summary>
    private void SelectedItemChanged(EoDynamicDistributionGroupIncludedRecipients selectedItem)
    {
        _includedRecipientType = selectedItem;

        if (_includedRecipientType == EoDynamicDistributionGroupIncludedRecipients.All)
        {
            foreach (var item in _recipientTypes)
            {
                item.Checked = false;
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        {
            header.AddContent(2, LocalizationHelper.Localize(this, "Title.Members"));
        }));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(4, "div");
            body.AddAttribute(5, "class", "mb-3");
            body.AddContent(6, LocalizationHelper.Localize(this, "Info.Members"));
            body.CloseElement();

            body.OpenComponent<RadioEnum<EoDynamicDistributionGroupIncludedRecipients>>(8);
            body.AddComponentParameter(9, "SelectedItem", _includedRecipientType);
            body.AddComponentParameter(10, "SelectedItemChanged",
                EventCallback.Factory.Create<EoDynamicDistributionGroupIncludedRecipients>(this, SelectedItemChanged));
            body.AddComponentParameter(11, "ItemClass", "mb-1");
            body.AddComponentParameter(12, "Class", "mb-2");
            body.AddComponentParameter(13, "Inline", false);
            body.CloseComponent();

            foreach (var item in _recipientTypes)
            {
                body.OpenElement(14, "div");
                body.AddAttribute(15, "class", "mb-2");
                body.OpenComponent<CheckBox>(16);
                body.AddComponentParameter(17, "Label", LocalizationHelper.Localize(item.GroupRecipientsType));
                body.AddComponentParameter(18, "Disabled",
                    _includedRecipientType == EoDynamicDistributionGroupIncludedRecipients.All);
                body.AddComponentParameter(19, "Checked", item.Checked);
                body.AddComponentParameter(20, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, value => { item.Checked = value; }));
                body.CloseComponent();
                body.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
}

public class RecipientType
{
    public ExchangeOnlineDynamicDistributionGroupRecipientsType GroupRecipientsType { get; set; }
    public bool Checked { get; set; }
}
