/*
 * Lists the journaling rule's smart hosts in a selectable, sortable table and lets the user add
 * hosts through a modal and delete selected ones. Every change is written back to
 * Model.SmartHosts, and OnChange is raised afterwards. Adding runs CreateSmartHost, which clears
 * the shared create model and opens the modal; when the modal saves, OnSmartHostCreated appends
 * the entered name. The table pulls its rows through FetchSmartHostAsync, which also refreshes the
 * total count shown below it. Selection changes update the count that enables the delete button
 * and picks its tooltip.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules
{
    public class SmartHostEditor : ComponentBase
    {
        [Inject] protected IStringLocalizer<SmartHostEditor> Loc { get; set; }
        [Inject] protected IJSRuntime JS { get; set; }
        [Inject] private IconsService Icon { get; set; }
        [Parameter] [EditorRequired] public ExchangeOnlineJournalingRuleEditUi Model { get; set; }

        [Parameter] public EventCallback OnChange { get; set; }

        private SimpleTable<string> _smartHostTable;

        /// <summary>
        /// One instance is shared with the modal as its Model: the modal writes the typed name here
        /// and OnSmartHostCreated reads it back, so it is cleared before each opening.
        /// </summary>
        private readonly ExchangeOnlineJournalingRuleSmartHostCreateUI _smartHostCreateModel = new();
        private SmartHostCreateModal _editModal;
        /// <summary>
        /// The selected count comes from selection events and the total from table fetches;
        /// IsDeleteButtonDisabled compares the two.
        /// </summary>
        private int _selectedSmartHostCount;
        private int _totalSmartHostCount;

        private string _deleteButtonTitle;

        /// <summary>
        /// Tooltip for the delete button; the setter re-renders only when the text actually
        /// changes.
        /// </summary>
        private string DeleteButtonTitle
        {
            get => _deleteButtonTitle;
            set
            {
                if (_deleteButtonTitle != value)
                {
                    _deleteButtonTitle = value;
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// The title follows the new count: with three hosts, selecting one gives the
        /// DeleteSelectedHosts text and selecting all three gives the SelectNotLastSendConnector
        /// text. The final StateHasChanged re-renders even when the title is unchanged, so the
        /// Disabled flag follows the count.
        /// </summary>
        private void SmartHostSelectionChanged(string[] obj)
        {
            _selectedSmartHostCount = obj.Length;
            DeleteButtonTitle = IsDeleteButtonDisabled()
                ? Loc["SelectNotLastSendConnector"]
                : Loc["DeleteSelectedHosts"];

            StateHasChanged();
        }

        /// <summary>
        /// Serves as the table's Data source: it records the count and re-renders so the total
        /// label matches, then hands the table a copy made by ToArray rather than the model's own
        /// array.
        /// </summary>
        private Task<string[]> FetchSmartHostAsync()
        {
            _totalSmartHostCount = Model.SmartHosts.Length;
            StateHasChanged();
            return Task.FromResult(Model.SmartHosts.ToArray());
        }

        private async Task OnSmartHostCreated()
        {
            // A null name means nothing was entered since ClearEditForm reset the model, so the
            // list is left as it is.
            if (_smartHostCreateModel.Name is null)
                return;

            // Builds a new array with the name at the end; for example, [a, b] plus c gives [a, b,
            // c].
            List<string> smartHosts = [.. Model.SmartHosts, _smartHostCreateModel.Name];
            Model.SmartHosts = smartHosts.ToArray();

            // The table is reloaded before OnChange is raised, so it fetches again through
            // FetchSmartHostAsync and the total count is updated.
            await _smartHostTable.Reload(true);
            await OnChange.InvokeAsync();
        }

        private async Task DeleteSelectedHosts()
        {
            // The table is null before it has rendered; an empty selection also returns without
            // touching the model or raising OnChange.
            var selectedSmartHosts = _smartHostTable?.Selected;
            if (selectedSmartHosts is null || selectedSmartHosts.Count == 0)
                return;

            // Hosts are removed by value, so every entry equal to a selected name goes; for
            // example, [a, b, a] with a selected leaves [b].
            Model.SmartHosts = Model.SmartHosts
                .Where(x => !selectedSmartHosts.Contains(x))
                .ToArray();

            await _smartHostTable.Reload(true);
            StateHasChanged();

            await OnChange.InvokeAsync();
        }

        /// <summary>
        /// With three hosts, selecting one or two enables deletion, while selecting all three
        /// disables it.
        /// </summary>
        private bool IsDeleteButtonDisabled()
        {
            // Disabled with nothing selected, or with every host selected (a single host included),
            // so at least one host always remains.
            return _selectedSmartHostCount == 0 || _selectedSmartHostCount >= _totalSmartHostCount;
        }

        private async Task OpenEditModal()
        {
            if (_editModal != null)
                await _editModal.OpenDialog();
        }

        /// <summary>
        /// Runs from the add button; the shared model is cleared first so the modal opens with an
        /// empty name, and any failure is shown as an error toast.
        /// </summary>
        private async Task CreateSmartHost()
        {
            try
            {
                await ClearEditForm();
                await OpenEditModal();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Only Name is reset; awaiting a completed task keeps the async Task shape that the
        /// callbacks built from it use.
        /// </summary>
        private async Task ClearEditForm()
        {
            _smartHostCreateModel.Name = null;
            await Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<string>>(0);
            builder.AddComponentParameter(1, "Title", (string)Loc["Title"]);
            builder.AddComponentParameter(2, "Data", new Func<Task<string[]>>(FetchSmartHostAsync));
            builder.AddComponentParameter(3, "FilterValueFormat", "{0}");
            builder.AddComponentParameter(4, "ShowInPanel", false);
            builder.AddComponentParameter(5, "ShowPageSize", false);
            builder.AddComponentParameter(6, "ShowPager", false);
            builder.AddComponentParameter(7, "ShowColumnVisibility", false);
            // Rows start ordered by the host string itself, and selected rows are reported as
            // names through SmartHostSelectionChanged.
            builder.AddComponentParameter(8, "DefaultOrderByAsc", (System.Linq.Expressions.Expression<Func<string, object>>)(i => i));
            builder.AddComponentParameter(9, "Selectable", true);
            builder.AddComponentParameter(10, "OnSelectedChanged", EventCallback.Factory.Create<string[]>(this, SmartHostSelectionChanged));
            builder.AddComponentParameter(11, "EmptyTableText", (string)Loc["SmartHostsEmptyText"]);
            builder.AddAttribute(12, "ActionsBar", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(13);
                actions.AddComponentParameter(14, "Class", "mr-1");
                actions.AddComponentParameter(15, "IconClass", Icon.Class(IconUi.Add, IconSize.Small));
                actions.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, CreateSmartHost));
                actions.AddComponentParameter(17, "Style", ButtonStyle.Primary);
                actions.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(19, (string)Loc["AddSmartHost"]);
                }));
                actions.CloseComponent();

                actions.OpenComponent<Button>(21);
                actions.AddComponentParameter(22, "Style", ButtonStyle.Danger);
                actions.AddComponentParameter(23, "Type", ButtonType.Button);
                actions.AddComponentParameter(24, "IconClass", Icon.Class(IconUi.Delete, IconSize.Small));
                // Title and Disabled are evaluated on every render, so they track the latest
                // selection count.
                actions.AddComponentParameter(25, "title", DeleteButtonTitle);
                actions.AddComponentParameter(26, "Disabled", IsDeleteButtonDisabled());
                actions.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, DeleteSelectedHosts));
                actions.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(29, (string)Loc["DeleteSelectedHosts"]);
                }));
                actions.CloseComponent();
            }));
            builder.AddAttribute(30, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<string>>(31);
                columns.AddComponentParameter(32, "Title", (string)Loc["SmartHostNameColumn"]);
                columns.AddComponentParameter(33, "Sortable", true);
                columns.AddComponentParameter(34, "Searchable", true);
                columns.AddAttribute(35, "ChildContent", (RenderFragment<string>)(smartHost => cell =>
                {
                    cell.AddContent(36, smartHost);
                }));
                columns.CloseComponent();
            }));
            // OnSmartHostCreated and DeleteSelectedHosts reload this captured table, and
            // DeleteSelectedHosts also reads its selection.
            builder.AddComponentReferenceCapture(37, value => _smartHostTable = (SimpleTable<string>)value);
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(39);
            builder.AddComponentParameter(40, "Label", (string)Loc["TotalSmartHostCount"]);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(42, _totalSmartHostCount);
            }));
            builder.CloseComponent();

            builder.OpenComponent<SmartHostCreateModal>(44);
            builder.AddComponentParameter(45, "Model", _smartHostCreateModel);
            // Saving in the modal calls OnSmartHostCreated, which appends the name the modal wrote
            // into the shared model.
            builder.AddComponentParameter(46, "OnSave", EventCallback.Factory.Create(this, OnSmartHostCreated));
            builder.AddComponentParameter(47, "OnCancel", EventCallback.Factory.Create(this, ClearEditForm));
            // Captured so that CreateSmartHost can open the modal through its OpenDialog.
            builder.AddComponentReferenceCapture(48, value => _editModal = (SmartHostCreateModal)value);
            builder.CloseComponent();
        }
    }
}
