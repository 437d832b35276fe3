/*
 * Edits one online voice routing policy inside a collapsible panel: a checkbox for the default
 * setting and, when that is off, a description field, a table of PSTN usage records and a form to
 * add a record. The records live in Model.OnlinePstnUsages and are changed in place. Each record
 * carries an Index, used to find it for deletion, and a Rank, its 1-based position, which
 * OnInitialized and Delete renumber contiguously and MoveUp and MoveDown swap. The add form opens
 * through ShowRecordForm, which fills the dropdown from the model and the server before Create can
 * use it. After each change the table is told to Reload, because its rows come from
 * GetOnlinePstnUsages reading the model list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

/// <summary>
/// Works on the Model object passed in by the parent and mutates it directly. Only the UseDefault
/// checkbox raises OnChange, so other edits reach the parent through the shared object and not
/// through a callback.
/// </summary>
public class OnlineVoiceRoutingPolicy : ComponentBase
{
    [Inject] public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; } = null!;
    [Inject] public IInnerJS<Index> Js { get; set; } = null!;

    /// <summary>
    /// Must be set before OnInitialized runs, because that method reads and renumbers its record
    /// list.
    /// </summary>
    [Parameter] public OnlineVoiceRoutingPolicyUi Model { get; set; } = null!;
    [Parameter] public EventCallback<OnlineVoiceRoutingPolicyUi> OnChange { get; set; }
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Drives the Save button's loading state while Create runs.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Switches BuildRecordForm between the add form and the Add record button.
    /// </summary>
    private bool _isRecordFormVisible;

    /// <summary>
    /// Draft record bound to the add form. Create appends this very object to the model and then
    /// replaces the field with a fresh one.
    /// </summary>
    private OnlinePstnUsageUi _pstnUsage = new();
    /// <summary>
    /// Key of the current dropdown selection. While it equals the placeholder's key, the free-text
    /// name input is shown.
    /// </summary>
    private string? _onlinePstnUsage;
    /// <summary>
    /// Item 0 is always the placeholder with a null Key. It is added first, every other item has a
    /// non-empty key, and DistinctBy keeps the first item of each key.
    /// </summary>
    private List<DropdownItem<string>> _pstnUsageItems = new();

    /// <summary>
    /// Assigned by the reference capture only when the table is rendered, which happens only while
    /// records exist, so callers check it for null before calling Reload.
    /// </summary>
    private SimpleTable<OnlinePstnUsageUi> _table = null!;

    protected override void OnInitialized()
    {
        // Gives loaded records contiguous values in list order, for example three records become
        // Index 0,1,2 and Rank 1,2,3. The move buttons and Create rely on these values.
        if (Model.OnlinePstnUsages.Any())
        {
            for (var i = 0; i < Model.OnlinePstnUsages.Count; i++)
            {
                Model.OnlinePstnUsages[i].Index = i;
                Model.OnlinePstnUsages[i].Rank = i + 1;
            }
        }

        base.OnInitialized();
    }

    /// <summary>
    /// The value argument is ignored, and the parent receives the whole Model.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    /// <summary>
    /// Picking the placeholder clears the draft name so the free-text input starts empty. Otherwise
    /// the name is taken from _onlinePstnUsage, the key stored by the SelectedKeyChanged callback.
    /// </summary>
    private void PstnUsageSelected(DropdownItem<string> item)
    {
        _pstnUsage.Name = item.Key == _pstnUsageItems[0].Key ? null : _onlinePstnUsage;
    }

    /// <summary>
    /// Fills the dropdown only once, because later calls return at the first check once the
    /// placeholder is present. The order is placeholder, then model names, then server names, then
    /// duplicates removed. For example, model "Local" and server "Local","Intl" give placeholder,
    /// Local, Intl.
    /// </summary>
    private async Task InitPstnUsageItems()
    {
        try
        {
            if (_pstnUsageItems.FirstOrDefault() is not null)
            {
                return;
            }

            _pstnUsageItems.Add(new DropdownItem<string>
            {
                Key = null,
                Label = LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "NewPSTNUsageRecord")
            });

            // Keeps an earlier selection, so only an unset selection starts at the placeholder.
            _onlinePstnUsage ??= _pstnUsageItems[0].Key;

            if (Model.OnlinePstnUsages.Any())
            {
                _pstnUsageItems.AddRange(
                    Model.OnlinePstnUsages.Where(x => !string.IsNullOrEmpty(x.Name))
                        .Select(x => new DropdownItem<string> { Key = x.Name, Label = x.Name })
                );
            }

            // Names known to the server, with empty ones skipped just like the model's.
            var pstnUsageItems = await MicrosoftTeamUsersController.GetTeamsPstnUsagesAll();
            if (pstnUsageItems.Any())
            {
                _pstnUsageItems.AddRange(
                    pstnUsageItems
                        .Where(x => !string.IsNullOrEmpty(x))
                        .Select(x => new DropdownItem<string> { Key = x, Label = x })
                );
            }

            // DistinctBy keeps the first item per key, so the placeholder stays at position 0 and
            // a name present in both sources appears once.
            _pstnUsageItems = _pstnUsageItems.DistinctBy(x => x.Key).ToList();
        }
        catch (Exception e)
        {
            // Failures are shown as a toast and not rethrown, so ShowRecordForm still opens the
            // form.
            await JsHelper.ToastError(Js, e.Message);
        }
    }

    /// <summary>
    /// Items are loaded before the form becomes visible because BuildRecordForm reads
    /// _pstnUsageItems[0].
    /// </summary>
    private async Task ShowRecordForm()
    {
        await InitPstnUsageItems();
        _isRecordFormVisible = true;
    }

    /// <summary>
    /// Only hides the form. The draft in _pstnUsage and the dropdown selection are kept, so
    /// reopening shows what was entered before.
    /// </summary>
    private void HideRecordForm()
    {
        _isRecordFormVisible = false;
    }


    /// <summary>
    /// The filter is ignored and the full list is returned, which fits a table whose pager and page
    /// size are hidden. Row order is list order, which the move methods keep sorted by Rank.
    /// </summary>
    private Task<SimpleTablePagedData<OnlinePstnUsageUi>> GetOnlinePstnUsages(
        SimpleTablePagedFilter filter)
    {
        return Task.FromResult(
            new SimpleTablePagedData<OnlinePstnUsageUi>
            {
                Data = Model.OnlinePstnUsages.ToArray(),
                Total = Model.OnlinePstnUsages.Count
            }
        );
    }

    private async Task Create()
    {
        try
        {
            _isSaving = true;

            // Links the new record to this policy's Id.
            _pstnUsage.OnlineVoiceRoutingPolicyId = Model.Id;
            if (Model.OnlinePstnUsages.Any())
            {
                // Index continues past the highest Index in use, and Rank from the last row, which
                // the sort kept in rank order. On an empty list the first record gets Index 0 and
                // Rank 1.
                var lastIndex = Model.OnlinePstnUsages[^1];
                // For example, records with Index 0,1,2 and Rank 1,2,3 give the new record Index 3
                // and Rank 4.
                _pstnUsage.Index = Model.OnlinePstnUsages.Max(x => x.Index) + 1;
                _pstnUsage.Rank = lastIndex.Rank + 1;
            }
            else
            {
                _pstnUsage.Index = 0;
                _pstnUsage.Rank = 1;
            }

            // The draft object itself is stored, which is why finally replaces _pstnUsage instead
            // of clearing it.
            Model.OnlinePstnUsages.Add(_pstnUsage);

            // A typed name not yet in the dropdown is added so it can be picked for later records.
            // An empty name is still stored on the record but is never offered.
            if (!string.IsNullOrEmpty(_pstnUsage.Name) &&
                _pstnUsageItems.TrueForAll(x => x.Key != _pstnUsage.Name))
            {
                _pstnUsageItems.Add(new DropdownItem<string>
                {
                    Key = _pstnUsage.Name,
                    Label = _pstnUsage.Name
                });
            }

            HideRecordForm();

            // _table is null while no table has been rendered yet, and in that case the new row
            // shows once the table renders.
            if (_table is not null)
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
            // Runs on success and on failure. It resets the draft and returns the dropdown to the
            // placeholder, which exists because Save is reachable only after ShowRecordForm has
            // filled the items.
            _isSaving = false;
            _pstnUsage = new OnlinePstnUsageUi();
            _onlinePstnUsage = _pstnUsageItems[0].Key;
        }
    }

    /// <summary>
    /// Takes the record's Index, not its Rank. For example, deleting the Rank 2 row of Ranks 1,2,3
    /// leaves two rows renumbered to Index 0,1 and Rank 1,2. This closes the gap that MoveUp and
    /// MoveDown would otherwise fail to find a row in.
    /// </summary>
    private async Task Delete(int index)
    {
        // Declining the confirmation leaves the list untouched.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "ConfirmMessage")))
        {
            return;
        }

        Model.OnlinePstnUsages = Model.OnlinePstnUsages
            .Where(x => x.Index != index)
            .OrderBy(r => r.Rank)
            .ToList();

        for (var i = 0; i < Model.OnlinePstnUsages.Count; i++)
        {
            Model.OnlinePstnUsages[i].Index = i;
            Model.OnlinePstnUsages[i].Rank = i + 1;
        }

        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Swaps rank with the row directly above. For example, MoveUp(3) turns the row at 3 into 2 and
    /// the row at 2 into 3. First throws if no row has rank - 1, and the up button appears only
    /// when Rank is above 1.
    /// </summary>
    private async Task MoveUp(int rank)
    {
        var current = Model.OnlinePstnUsages.First(x => x.Rank == rank);
        var next = Model.OnlinePstnUsages.First(x => x.Rank == rank - 1);

        current.Rank--;
        next.Rank++;

        // The Id values are exchanged as well, so each Id stays with its rank position while the
        // names move. Index stays with the record.
        var nextId = next.Id;
        var id = current.Id;
        current.Id = nextId;
        next.Id = id;

        // Re-sorting keeps list order equal to rank order, which the table and Create's use of the
        // last element depend on.
        Model.OnlinePstnUsages = Model.OnlinePstnUsages.OrderBy(r => r.Rank).ToList();

        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Mirror of MoveUp using the row below. The button appears only when Rank is less than the
    /// record count, which matches while ranks run from 1 to Count.
    /// </summary>
    private async Task MoveDown(int rank)
    {
        var current = Model.OnlinePstnUsages.First(x => x.Rank == rank);
        var next = Model.OnlinePstnUsages.First(x => x.Rank == rank + 1);

        current.Rank++;
        next.Rank--;

        var nextId = next.Id;
        var id = current.Id;
        current.Id = nextId;
        next.Id = id;

        Model.OnlinePstnUsages = Model.OnlinePstnUsages.OrderBy(r => r.Rank).ToList();

        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match elements across renders. Each
    /// position needs its own number, and the numbers need not be consecutive.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        // The panel starts collapsed.
        builder.AddComponentParameter(1, "Collapsed", true);
        builder.AddAttribute(2, "Header", (RenderFragment)(header =>
            header.AddContent(3, LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "Title"))));
        builder.AddAttribute(4, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(5);
        builder.AddComponentParameter(6, "For", (Expression<Func<bool>>)(() => Model.UseDefault));
        // OnChanged forwards the whole Model to the parent, while ValueChanged writes the value
        // into Model.UseDefault.
        builder.AddComponentParameter(7, "OnChanged", EventCallback.Factory.Create<bool>(this, HandleOnChange));
        builder.AddComponentParameter(8, "Disabled", Disabled);
        builder.AddComponentParameter(9, "Value", Model.UseDefault);
        builder.AddComponentParameter(10, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => Model.UseDefault = value));
        builder.CloseComponent();

        // While the default policy is in use nothing else is shown, though the description and
        // records stay in Model.
        if (Model.UseDefault)
        {
            return;
        }

        builder.OpenComponent<EditorWithLabelFor<string>>(11);
        builder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Model.Description));
        builder.AddComponentParameter(13, "Class", "flex items-center");
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(15);
            editor.AddComponentParameter(16, "Disabled", Disabled);
            editor.AddComponentParameter(17, "Value", Model.Description);
            editor.AddComponentParameter(18, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Description = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TextBlock>(19);
        builder.AddComponentParameter(20, "Title",
            LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "PSTNUsageRecordTitle"));
        builder.AddComponentParameter(21, "Description",
            LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "PSTNUsageRecordDescription"));
        builder.CloseComponent();

        // The table is created only when records exist, so _table stays unassigned until then.
        if (Model.OnlinePstnUsages.Any())
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "custom-table");
            builder.AddMarkupContent(24, "<div class=\"form-label\"></div>");
            builder.OpenComponent<SimpleTable<OnlinePstnUsageUi>>(25);
            builder.AddComponentParameter(26, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<OnlinePstnUsageUi>>>(GetOnlinePstnUsages));
            builder.AddComponentParameter(27, "ShowPageSize", false);
            builder.AddComponentParameter(28, "ShowPager", false);
            builder.AddComponentParameter(29, "ShowInPanel", false);
            builder.AddComponentParameter(30, "ShowColumnVisibility", false);
            builder.AddAttribute(31, "Columns", (RenderFragment)BuildColumns);
            // Supplies _table for the Reload calls after each change. Its sequence number comes
            // after the numbers used inside BuildColumns.
            builder.AddComponentReferenceCapture(62, value => _table = (SimpleTable<OnlinePstnUsageUi>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The record form or the Add record button is rendered under the table even when there are
        // no records.
        builder.OpenComponent<EditorWithLabel>(63);
        builder.AddComponentParameter(64, "LabelClass", "form-label mr-1");
        builder.AddAttribute(65, "ChildContent", (RenderFragment)BuildRecordForm);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<OnlinePstnUsageUi>>(32);
        builder.AddComponentParameter(33, "Field", (Expression<Func<OnlinePstnUsageUi, object>>)(x => x.Rank));
        builder.AddAttribute(34, "ChildContent", (RenderFragment<OnlinePstnUsageUi>)(context => cell =>
            cell.AddContent(35, context.Rank)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<OnlinePstnUsageUi>>(37);
        builder.AddComponentParameter(38, "Field", (Expression<Func<OnlinePstnUsageUi, object>>)(x => x.Name));
        builder.AddAttribute(39, "ChildContent", (RenderFragment<OnlinePstnUsageUi>)(context => cell =>
            cell.AddContent(40, context.Name)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<OnlinePstnUsageUi>>(42);
        builder.AddAttribute(43, "ChildContent", (RenderFragment<OnlinePstnUsageUi>)(context => cell =>
        {
            cell.OpenElement(44, "div");
            cell.AddAttribute(45, "class", "flex items-center");
            // The first row has no up button and the last row no down button, matching the
            // neighbouring rows that MoveUp and MoveDown require to exist.
            if (context.Rank > 1)
            {
                cell.OpenComponent<Button>(46);
                cell.AddComponentParameter(47, "IconClass", "fas fa-arrow-to-top");
                cell.AddComponentParameter(48, "Class", "mr-1");
                // The lambda reads context.Rank at click time, so it uses the row's rank at that
                // moment.
                cell.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, () => MoveUp(context.Rank)));
                cell.AddComponentParameter(50, "Disabled", Disabled);
                cell.CloseComponent();
            }

            if (context.Rank < Model.OnlinePstnUsages.Count)
            {
                cell.OpenComponent<Button>(51);
                cell.AddComponentParameter(52, "IconClass", "fas fa-arrow-to-bottom");
                cell.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, () => MoveDown(context.Rank)));
                cell.AddComponentParameter(54, "Disabled", Disabled);
                cell.CloseComponent();
            }

            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<OnlinePstnUsageUi>>(56);
        builder.AddAttribute(57, "ChildContent", (RenderFragment<OnlinePstnUsageUi>)(context => cell =>
        {
            cell.OpenComponent<Button>(58);
            cell.AddComponentParameter(59, "IconClass", "far fa-trash-alt");
            // Deletion is keyed by Index, which stays unique because Create uses the highest Index
            // plus one and Delete renumbers from 0.
            cell.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create(this, () => Delete(context.Index)));
            cell.AddComponentParameter(61, "Disabled", Disabled);
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows either the add form or the Add record button, depending on _isRecordFormVisible.
    /// </summary>
    private void BuildRecordForm(RenderTreeBuilder builder)
    {
        if (_isRecordFormVisible)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(66);
            builder.AddComponentParameter(67, "For", (Expression<Func<string>>)(() => _pstnUsage.Name));
            builder.AddComponentParameter(68, "Class", "flex items-center");
            builder.AddAttribute(69, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenElement(70, "div");
                editor.OpenComponent<Dropdown<string>>(71);
                editor.AddComponentParameter(72, "Items", (IEnumerable<DropdownItem<string>>)_pstnUsageItems);
                editor.AddComponentParameter(73, "OnItemSelected",
                    EventCallback.Factory.Create<DropdownItem<string>>(this, PstnUsageSelected));
                editor.AddComponentParameter(74, "Disabled", Disabled);
                editor.AddComponentParameter(75, "SelectedKey", _onlinePstnUsage);
                editor.AddComponentParameter(76, "SelectedKeyChanged",
                    EventCallback.Factory.Create<string>(this, value => _onlinePstnUsage = value));
                editor.CloseComponent();

                // The free-text input appears only while the placeholder is selected. Picking an
                // existing name hides it and uses that name instead.
                if (_onlinePstnUsage == _pstnUsageItems[0].Key)
                {
                    editor.OpenElement(77, "div");
                    editor.AddAttribute(78, "class", "mt-3");
                    editor.OpenComponent<TextInput<string>>(79);
                    editor.AddComponentParameter(80, "Disabled", Disabled);
                    editor.AddComponentParameter(81, "Value", _pstnUsage.Name);
                    editor.AddComponentParameter(82, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => _pstnUsage.Name = value));
                    editor.CloseComponent();
                    editor.CloseElement();
                }

                editor.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(83);
            builder.AddComponentParameter(84, "LabelClass", "form-label mr-1");
            builder.AddAttribute(85, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<Button>(86);
                buttons.AddComponentParameter(87, "Type", ButtonType.Button);
                buttons.AddComponentParameter(88, "Style", ButtonStyle.Primary);
                buttons.AddComponentParameter(89, "IconClass", "fas fa-check");
                buttons.AddComponentParameter(90, "IsLoading", _isSaving);
                // Save runs Create, which appends the draft, hides the form and resets the
                // selection.
                buttons.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create(this, Create));
                buttons.AddComponentParameter(92, "Disabled", Disabled);
                buttons.AddAttribute(93, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(94, LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "Save"))));
                buttons.CloseComponent();

                buttons.OpenComponent<Button>(96);
                buttons.AddComponentParameter(97, "Style", ButtonStyle.Light);
                buttons.AddComponentParameter(98, "IconClass", "fas fa-times");
                // Cancel closes the form without resetting the draft.
                buttons.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create(this, HideRecordForm));
                buttons.AddComponentParameter(100, "Disabled", Disabled);
                buttons.AddAttribute(101, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(102, LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "Cancel"))));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // Opens the form through ShowRecordForm, which loads the dropdown choices first.
        builder.OpenComponent<Button>(103);
        builder.AddComponentParameter(104, "Type", ButtonType.Button);
        builder.AddComponentParameter(105, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(106, "IconClass", "fas fa-check");
        builder.AddComponentParameter(107, "OnClick", EventCallback.Factory.Create(this, ShowRecordForm));
        builder.AddComponentParameter(108, "Disabled", Disabled);
        builder.AddAttribute(109, "ChildContent", (RenderFragment)(content =>
            content.AddContent(110, LocalizationHelper.Localize<OnlineVoiceRoutingPolicy>(this, "AddRecord"))));
        builder.CloseComponent();
    }
}
