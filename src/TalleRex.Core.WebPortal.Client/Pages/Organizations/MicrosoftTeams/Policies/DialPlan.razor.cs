/*
 * Lets the user create, edit, delete and reorder a dial plan's normalization rules, which are held
 * in memory in Model.NormalizationRules. One working rule backs the record form. It is either a
 * fresh object or, in edit mode, the list entry itself, so edits land on the list directly and
 * CreateOrUpdate appends only in create mode. Index is the lookup key for editing and deleting,
 * while Rank is the order key for moves; both are renumbered from list order on init and after
 * each delete. CalculatePattern turns the form's fields into an anchored regex, and Translation
 * puts AddToBegin before the first captured group.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

#nullable disable
public partial class DialPlan
{
    /// <summary>
    /// The working rule behind the record form; after a save it is replaced, so the saved entry is
    /// no longer changed through the form.
    /// </summary>
    private NormalizationRuleUi _rule = new();
    private bool _isEditMode = false;
    private bool _isSaving = false;
    private bool _isRecordFormVisible = false;
    private bool _isEnableBeginWith;
    private bool _isEnableLength;
    private bool _isEnableRemoveFromStart;
    private bool _isEnableAddToBegin;
    /// <summary>
    /// Key chosen in the length dropdown: 0 means Exactly and 1 means At least, matching
    /// LengthItems.
    /// </summary>
    private int _lengthValue;

    private SimpleTable<NormalizationRuleUi> _table;

    [Inject] public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }
    [Inject] public IInnerJS<Index> Js { get; set; }
    [Parameter] public DialPlanUi Model { get; set; }
    [Parameter] public EventCallback<DialPlanUi> OnChange { get; set; }
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Rebuilt on every read; the code treats LengthItems[0].Key as Exactly and LengthItems[^1].Key
    /// as At least.
    /// </summary>
    private IList<DropdownItem<int>> LengthItems => new List<DropdownItem<int>>()
    {
        new () { Key = 0, Label = LocalizationHelper.Localize<DialPlan>(this, "Exactly") },
        new () { Key = 1, Label = LocalizationHelper.Localize<DialPlan>(this, "AtLeast") }
    };

    protected override void OnInitialized()
    {
        // Numbers the rules in their incoming order, Index from 0 and Rank from 1, so later
        // lookups by Index or Rank each find exactly one rule.
        if (Model.NormalizationRules.Any())
        {
            for (var i = 0; i < Model.NormalizationRules.Count; i++)
            {
                Model.NormalizationRules[i].Index = i;
                Model.NormalizationRules[i].Rank = i + 1;
            }
        }

        // With every field empty the pattern is ^(\d*)$, and because a null string concatenates as
        // empty, the translation is just $1.
        _rule.Pattern = CalculatePattern(_rule);
        _rule.Translation = _rule.AddToBegin + "$1";

        base.OnInitialized();
    }

    /// <summary>
    /// The bool from the input is ignored; the parent always receives the whole Model.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    private void HandleOnChangeRule()
    {
        // Runs on each form change; CalculatePattern throws ApplicationException when an exact
        // Length is shorter than the BeginWith digits.
        _rule.LengthExactly = _lengthValue == LengthItems[0].Key;
        _rule.Pattern = CalculatePattern(_rule);
        _rule.Translation = _rule.AddToBegin + "$1";
    }

    private void ShowRecordForm()
    {
        // Enters create mode with a blank rule and every optional section switched off.
        _rule = new NormalizationRuleUi();
        _isEditMode = false;
        _isEnableLength = false;
        _isEnableBeginWith = false;
        _isEnableAddToBegin = false;
        _isEnableRemoveFromStart = false;
        _isRecordFormVisible = true;
    }

    private void HideRecordForm()
    {
        _isRecordFormVisible = false;
    }

    private Task<SimpleTablePagedData<NormalizationRuleUi>> GetNormalizationRules(SimpleTablePagedFilter filter)
    {
        // The filter is ignored: all rules come back as one page, with Total equal to the list
        // count.
        return Task.FromResult(new SimpleTablePagedData<NormalizationRuleUi>
        {
            Data = Model.NormalizationRules.ToArray(),
            Total = Model.NormalizationRules.Count
        });
    }

    private async Task CreateOrUpdate()
    {
        try
        {
            _isSaving = true;
            _rule.DialPlanId = Model.Id;
            _rule.LengthExactly = _lengthValue == LengthItems[0].Key;

            // In edit mode _rule already is the list entry, so nothing is added.
            if (!_isEditMode)
            {
                if (Model.NormalizationRules.Any())
                {
                    // The new rule takes the highest Index plus one and follows the last list
                    // entry's Rank.
                    var lastRule = Model.NormalizationRules[^1];
                    _rule.Index = Model.NormalizationRules.Max(x => x.Index) + 1;
                    _rule.Rank = lastRule.Rank + 1;
                }
                else
                {
                    _rule.Index = 0;
                    _rule.Rank = 1;
                }

                Model.NormalizationRules.Add(_rule);
            }
            
            HideRecordForm();

            if (_table != null)
            {
                await _table.Reload();
            }
        }
        catch (Exception e)
        {
            await JsHelper.ToastError(Js, e.Message);
        }
        finally
        {
            _isSaving = false;
            // Detaches the form from the rule just saved, so later input cannot alter it.
            _rule = new();
        }
    }

    private void Edit(int index)
    {
        ShowRecordForm();
        _isEditMode = true;
        // Takes the list object itself, not a copy; First throws if no rule has this Index.
        _rule = Model.NormalizationRules.First(x => x.Index == index);

        if (_rule.BeginWith.HasValue)
        {
            _isEnableBeginWith = true;
        }

        if (_rule.Length.HasValue)
        {
            _isEnableLength = true;
        }

        if (_rule.RemoveFromStart.HasValue)
        {
            _isEnableRemoveFromStart = true;
        }

        if (!string.IsNullOrEmpty(_rule.AddToBegin))
        {
            _isEnableAddToBegin = true;
        }

        // Maps LengthExactly back to the dropdown: true selects Exactly, false selects At least.
        _lengthValue = _rule.LengthExactly ? LengthItems[0].Key : LengthItems[^1].Key;
    }

    private async Task Delete(int index)
    {
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<DialPlan>(this, "ConfirmMessage")))
        {
            // Removes by Index, restores Rank order, then renumbers both keys so they are
            // contiguous again; for example, deleting Index 1 of three rules leaves Indexes 0 and
            // 1 and Ranks 1 and 2.
            Model.NormalizationRules = Model.NormalizationRules
                .Where(x => x.Index != index)
                .OrderBy(r => r.Rank)
                .ToList();

            for (var i = 0; i < Model.NormalizationRules.Count; i++)
            {
                Model.NormalizationRules[i].Index = i;
                Model.NormalizationRules[i].Rank = i + 1;
            }

            if (_table != null)
            {
                await _table.Reload();
            }
        }
    }

    private async Task MoveUp(int rank)
    {
        // rank must be above 1; otherwise no rule has Rank rank - 1 and First throws.
        var first = Model.NormalizationRules.First(x => x.Rank == rank);
        var second = Model.NormalizationRules.First(x => x.Rank == rank - 1);

        // For MoveUp(3), the rule at Rank 3 becomes 2 and the one at 2 becomes 3; their Ids are
        // then swapped, so each Id stays with its Rank position while Index stays with the rule.
        first.Rank--;
        second.Rank++;

        (second.Id, first.Id) = (first.Id, second.Id);

        // Re-sorting keeps the list in Rank order, which CreateOrUpdate relies on when it reads
        // the last entry's Rank.
        Model.NormalizationRules = Model.NormalizationRules
            .OrderBy(r => r.Rank)
            .ToList();

        if (_table != null)
        {
            await _table.Reload();
        }
    }

    private async Task MoveDown(int rank)
    {
        var first = Model.NormalizationRules.First(x => x.Rank == rank);
        // Needs a rule at Rank rank + 1, so the last rule cannot move down; otherwise First
        // throws.
        var second = Model.NormalizationRules.First(x => x.Rank == rank + 1);

        first.Rank++;
        second.Rank--;

        (second.Id, first.Id) = (first.Id, second.Id);

        Model.NormalizationRules = Model.NormalizationRules
            .OrderBy(r => r.Rank)
            .ToList();

        if (_table != null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Builds the regex in three parts: literal or wildcard digits to strip, then a capture group
    /// holding the kept prefix, then a digit count set by the length rule.
    /// </summary>
    private static string CalculatePattern(NormalizationRuleUi rule)
    {
        if (rule == null)
            throw new ArgumentNullException(nameof(rule));

        var pattern = "";
        var beginWith = rule.BeginWith.HasValue ? rule.BeginWith.Value.ToString(CultureInfo.InvariantCulture) : "";
        var length = rule.Length ?? 0;
        var removeFromStart = rule.RemoveFromStart ?? 0;
        var beginWithLength = rule.BeginWith.HasValue ? rule.BeginWith.Value.ToString(CultureInfo.InvariantCulture).Length : 0;
        var i = removeFromStart;
        // Digits to strip are first taken literally from BeginWith; for example, BeginWith 1425
        // with RemoveFromStart 1 leaves pattern 1, beginWith 425 and i 0.
        for (; i > 0 && beginWith.Length > 0; i--)
        {
            pattern += beginWith[0];
            beginWith = beginWith.Remove(0, 1);
        }

        // Stripping beyond the BeginWith digits matches any digits; for example, BeginWith 1 with
        // RemoveFromStart 3 gives 1\d{2}.
        if (i > 0)
        {
            pattern += @"\d{" + i + "}";
        }

        if (rule.LengthExactly && length > 0)
        {
            if (length < beginWithLength)
                throw new ApplicationException("The length needs to be longer than the number of digits you are trying to match.");

            if (length > beginWithLength)
            {
                // The group's digit count subtracts the BeginWith length and any leftover removal,
                // so the whole number has Length digits; the 1425 example with Length 10 yields
                // ^1(425\d{6})$.
                pattern += "(" + beginWith + @"\d{" + (length - beginWithLength - i) + "})";
            }
            else
            {
                // When Length equals the BeginWith digits, the group holds the remaining prefix,
                // or is left out if stripping used all of it.
                if (!string.IsNullOrEmpty(beginWith))
                {
                    pattern += "(" + beginWith + ")";
                }
            }
        }
        else if (length == 0)
        {
            // Reached when no length is set, in either mode, and any number of further digits
            // follow; the BeginWith 1, RemoveFromStart 3 example yields ^1\d{2}(\d*)$.
            pattern += "(" + beginWith + @"\d*)";
        }
        else
        {
            // With "At least", the group's \d{n,} matches n or more digits; when Length does not
            // exceed the BeginWith digits it becomes \d*.
            pattern += length > beginWithLength ? "(" + beginWith + @"\d{" + (length - beginWithLength - i) + ",})" : "(" + beginWith + @"\d*)";
        }

        // Anchoring both ends forces the whole dialed number to match, not just part of it.
        return "^" + pattern + "$";
    }
}
