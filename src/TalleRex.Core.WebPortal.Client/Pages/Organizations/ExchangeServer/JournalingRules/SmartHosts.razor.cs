/*
 * Keeps an editable in-memory list of smart host names for a journaling rule. The list is seeded
 * once from a parameter, and a parent reads it back through GetSmartHosts. BuildRenderTree builds
 * by hand a selectable table with add and delete buttons, a total count, and a modal form that
 * captures one new name. The table, dialog and form are reached through references captured during
 * rendering, so the action methods depend on a completed render. Adding opens the dialog with a
 * fresh model, OK validates and appends the name, and deleting drops the selected names; both then
 * reload the table.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.JournalingRules;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.JournalingRules
{
    public class SmartHosts : ComponentBase
    {
        ModalDialog _smartHostModal = default!;
        SimpleTable<string> _table = default!;
        /// <summary>
        /// Copied into _smartHosts only in OnInitialized, so later changes to this parameter never
        /// reach the edited list.
        /// </summary>
        [Parameter][EditorRequired] public string[] ExistingSmartHosts { get; set; } = Array.Empty<string>();
        /// <summary>
        /// Filled by the table's selection callback; an empty array keeps the delete button
        /// disabled.
        /// </summary>
        string[] _selection = Array.Empty<string>();
        EditForm _form = default!;
        /// <summary>
        /// Replaced on every add, so the dialog opens blank instead of showing the last entered
        /// name.
        /// </summary>
        JournalingRuleSmartHost _smartHostModel = default!;
        List<string> _smartHosts = new();
        [Inject] IJSRuntime Js { get; set; } = default!;


        void SelectionChanged(string[] selection)
        {
            _selection = selection;
        }

        protected override void OnInitialized()
        {
            _smartHostModel = new JournalingRuleSmartHost();
            // Works on a copy, so adds and removals never touch the parameter array.
            _smartHosts = ExistingSmartHosts.ToList();
            base.OnInitialized();
        }

        async Task AddSmartHost()
        {
            try
            {
                _smartHostModel = new JournalingRuleSmartHost();

                await _smartHostModal.OpenDialog();
            }
            catch (Exception e)
            {
                // A failure while opening the dialog is shown as a toast instead of escaping the
                // click handler.
                await ErrorHelper.ToastError(Js, e);
            }
        }

        async Task OkClicked()
        {
            // The empty-name check short-circuits before form validation runs. Duplicates are not
            // rejected, so the same name can be appended twice.
            if (!string.IsNullOrEmpty(_smartHostModel.Name) && await _form.Validate())
            {
                _smartHosts.Add(_smartHostModel.Name);
                // The table pulls rows through its Data delegate, so it must be reloaded to show
                // the appended name.
                await _table.Reload(true);

                await _smartHostModal.Close();
            }
        }

        async Task RemoveSmartHosts()
        {
            if (_selection.Any())
            {
                // Except is a set operation, so it also collapses duplicates among the names that
                // remain: ["a","b","b","c"] minus ["a"] gives ["b","c"].
                _smartHosts = _smartHosts.Except(_selection).ToList();                
            }

            // Runs even when nothing was selected.
            await _table.Reload(true);
        }

        bool DeleteDisabled()
        {
            return _selection.Length == 0;
        }

        public string[] GetSmartHosts()
        {
            // Returns a copy, so callers cannot change the component's list.
            return _smartHosts.ToArray();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers must stay fixed for each source position so Blazor's diffing can
            // match frames between renders.
            builder.OpenComponent<SimpleTable<string>>(0);
            // The delegate reads _smartHosts on each call, so it sees the new list that
            // RemoveSmartHosts assigns.
            builder.AddComponentParameter(1, "Data", new Func<Task<string[]>>(() => Task.FromResult(_smartHosts.ToArray())));
            builder.AddComponentParameter(2, "FilterValueFormat", "{0}");
            // Sorts rows by the name string itself.
            builder.AddComponentParameter(3, "DefaultOrderByAsc", (Expression<Func<string, object>>)(i => i));
            builder.AddComponentParameter(4, "Selectable", true);
            builder.AddComponentParameter(5, "OnSelectedChanged", EventCallback.Factory.Create<string[]>(this, SelectionChanged));
            builder.AddComponentParameter(6, "ShowInPanel", false);
            builder.AddAttribute(7, "ActionsBar", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(8);
                actions.AddComponentParameter(9, "Class", "mr-1");
                actions.AddComponentParameter(10, "IconClass", "fas fa-plus");
                actions.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, AddSmartHost));
                actions.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(13, LocalizationHelper.Localize(this, "Button.Add"))));
                actions.CloseComponent();

                actions.OpenComponent<Button>(15);
                actions.AddComponentParameter(16, "Class", "mr-1");
                actions.AddComponentParameter(17, "IconClass", "fas fa-trash");
                actions.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, RemoveSmartHosts));
                // Evaluated at render time. The selection callback is bound to this component, so
                // each selection change re-renders and refreshes this flag.
                actions.AddComponentParameter(19, "Disabled", DeleteDisabled());
                actions.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(21, LocalizationHelper.Localize(this, "Button.Delete"))));
                actions.CloseComponent();
            }));
            builder.AddAttribute(22, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<string>>(23);
                columns.AddComponentParameter(24, "Title", LocalizationHelper.Localize(this, "Column.Name"));
                columns.AddComponentParameter(25, "Sortable", true);
                columns.AddComponentParameter(26, "Searchable", true);
                columns.AddAttribute(27, "ChildContent", (RenderFragment<string>)(smartHost => cell =>
                    cell.AddContent(28, smartHost)));
                columns.CloseComponent();
            }));
            // Assigns _table once the table has rendered; AddSmartHost's siblings use it to
            // reload.
            builder.AddComponentReferenceCapture(29, value => _table = (SimpleTable<string>)value);
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(31);
            builder.AddComponentParameter(32, "Label", LocalizationHelper.Localize(this, "Label.Total"));
            builder.AddAttribute(33, "ChildContent", (RenderFragment)(content =>
                content.AddContent(34, _smartHosts.Count)));
            builder.CloseComponent();

            builder.OpenComponent<ModalDialog>(36);
            builder.AddComponentParameter(37, "Title", LocalizationHelper.Localize(this, "Form.Title"));
            // The dialog's own OK button is hidden; the form's submit button drives OkClicked
            // instead.
            builder.AddComponentParameter(38, "ShowOkButton", false);
            builder.AddComponentParameter(39, "ShowMessageBox", false);
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<EditForm>(41);
                dialog.AddComponentParameter(42, "Model", _smartHostModel);
                dialog.AddAttribute(43, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
                {
                    form.OpenComponent<EditorWithLabelFor<string>>(44);
                    // Binds the label and validation messages to the model's Name property.
                    form.AddComponentParameter(45, "For", (Expression<Func<string>>)(() => _smartHostModel.Name));
                    form.AddAttribute(46, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(47);
                        editor.AddComponentParameter(48, "Value", _smartHostModel.Name);
                        // The lambda reads the _smartHostModel field when it runs, so input goes
                        // to whichever model AddSmartHost installed last.
                        editor.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _smartHostModel.Name = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<Button>(51);
                    form.AddComponentParameter(52, "Class", "mr-2");
                    form.AddComponentParameter(53, "Type", ButtonType.Submit);
                    form.AddComponentParameter(54, "Style", ButtonStyle.Primary);
                    form.AddComponentParameter(55, "IconClass", "fas fa-plus");
                    // OkClicked calls _form.Validate itself and closes the dialog only when the
                    // name is accepted.
                    form.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create(this, OkClicked));
                    form.AddAttribute(57, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(58, LocalizationHelper.Localize(this, "Button.Ok"))));
                    form.CloseComponent();
                }));
                // Captured inside the dialog content, so _form exists only after that content has
                // rendered.
                dialog.AddComponentReferenceCapture(59, value => _form = (EditForm)value);
                dialog.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(60, value => _smartHostModal = (ModalDialog)value);
            builder.CloseComponent();
        }
    }
}
