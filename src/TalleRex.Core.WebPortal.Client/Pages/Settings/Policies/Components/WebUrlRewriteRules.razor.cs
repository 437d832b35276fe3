/*
 * Edits a list of URL rewrite rules held in the Model parameter. The list shows in a SimpleTable,
 * and an AddEditUrlRewriteRuleModal handles both adding and editing a rule. The _ruleIndexForEdit
 * field, set when the dialog opens, decides in SaveRule whether the saved rule replaces a row or
 * is appended. Every change builds a new array, pushes it through ModelChanged to the parent, and
 * then reloads the table. When used for a policy, an extra button schedules the current rules to
 * be applied to all websites through IWebPoliciesController.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components
{
    public class WebUrlRewriteRules : ComponentBase
    {
        [Inject] private IconsService Icons { get; set; } = default!;
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private IWebPoliciesController WebPoliciesController { get; set; } = default!;

        /// <summary>
        /// Treated as immutable: the handlers never change this array in place but assign a new one
        /// and raise ModelChanged, so the parent can bind it two-way.
        /// </summary>
        [Parameter] public UrlRewriteRuleUi[] Model { get; set; } = [];
        [Parameter] public bool IsForPolicy { get; set; } = true;
        [Parameter] public EventCallback<UrlRewriteRuleUi[]> ModelChanged { get; set; }

        [Parameter] public bool ModernLayout { get; set; }

        /// <summary>
        /// Filled in by the reference capture during rendering, so it can still be null before the
        /// first render; SaveRule and RemoveRule use ?. on it for that reason.
        /// </summary>
        private ISimpleTable _table = default!;
        private AddEditUrlRewriteRuleModal _addEditRuleModal = default!;
        /// <summary>
        /// Index of the row being edited, or -1 when the dialog was opened to add a rule. It is set
        /// by the OpenModalDialog overloads and read later by SaveRule.
        /// </summary>
        private int _ruleIndexForEdit;
        private bool _isScheduleButtonLoading;

        /// <summary>
        /// Sequence numbers are fixed constants, so each call site keeps the same number on every
        /// render, which Blazor's diffing relies on. The fragment builders below use numbers that
        /// fall between the ones used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // When ModernLayout is false the null adds nothing, leaving only the base class and a
            // trailing space.
            builder.AddAttribute(1, "class", "web-url-rewrite-rules " + (ModernLayout ? "web-url-rewrite-rules--modern" : null));
            builder.AddAttribute(2, "b-jlfp0hrh6p");
            builder.OpenComponent<SimpleTable<UrlRewriteRuleUi>>(3);
            // The lambda reads Model each time the table asks for data, so a Reload after Model is
            // replaced shows the new array.
            builder.AddComponentParameter(4, "Data", new Func<Task<UrlRewriteRuleUi[]>>(() => Task.FromResult(Model)));
            builder.AddComponentParameter(5, "ActionsBarClass", "web-url-rewrite-toolbar");
            // The column picker, pager and page size selector appear only in the modern layout;
            // the default page size of 10 is passed either way.
            builder.AddComponentParameter(6, "ShowColumnVisibility", ModernLayout);
            builder.AddComponentParameter(7, "ShowInPanel", false);
            builder.AddComponentParameter(8, "ShowPager", ModernLayout);
            builder.AddComponentParameter(9, "ShowPageSize", ModernLayout);
            builder.AddComponentParameter(10, "DefaultPageSize", SimpleTablePageSize.Size10);
            builder.AddAttribute(11, "ActionsBar", (RenderFragment)BuildActionsBar);
            builder.AddAttribute(28, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(68, value => _table = (ISimpleTable)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<AddEditUrlRewriteRuleModal>(70);
            // The dialog reports its result through OnSaved; SaveRule then applies it using the
            // index stored when the dialog was opened.
            builder.AddComponentParameter(71, "OnSaved", EventCallback.Factory.Create<UrlRewriteRuleUi>(this, SaveRule));
            builder.AddComponentParameter(72, "ModernLayout", ModernLayout);
            builder.AddComponentReferenceCapture(73, value => _addEditRuleModal = (AddEditUrlRewriteRuleModal)value);
            builder.CloseComponent();
        }

        private void BuildActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "web-url-rewrite-actions");
            builder.AddAttribute(14, "b-jlfp0hrh6p");

            builder.OpenComponent<Button>(15);
            builder.AddComponentParameter(16, "IconClass", Icons.Class(IconUi.Add, IconSize.Small));
            builder.AddComponentParameter(17, "Style", ModernLayout ? ButtonStyle.Primary : ButtonStyle.Default);
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, () => OpenModalDialog()));
            builder.AddComponentParameter(19, "Class", "web-url-rewrite-add");
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, this.Localize("Button_AddUrlRewriteRule"))));
            builder.CloseComponent();

            if (IsForPolicy)
            {
                builder.OpenComponent<Button>(22);
                builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, () => ApplyToAllWebsites()));
                // Scheduling is disabled while there are no rules, so an empty list is never sent.
                builder.AddComponentParameter(24, "Disabled", Model.Length == 0);
                builder.AddComponentParameter(25, "IsLoading", _isScheduleButtonLoading);
                builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, this.Localize("ApplyToAllWebsites"))));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(29);
            builder.AddComponentParameter(30, "Field", (Expression<Func<UrlRewriteRuleUi, object>>)(x => x.Name));
            // Clicking a rule's name opens it for editing. FindIndex compares by reference to
            // locate the row in the current Model; if the rule is not found the index is -1, and
            // saving then appends instead of replacing.
            builder.AddComponentParameter(31, "ChildContent", (RenderFragment<UrlRewriteRuleUi>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(32);
                cell.AddComponentParameter(33, "Class", "web-url-rewrite-name");
                cell.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this,
                    () => OpenModalDialog(context, Model.ToList().FindIndex(rule => ReferenceEquals(rule, context)))));
                cell.AddAttribute(35, "ChildContent", (RenderFragment)(content => content.AddContent(36, context.Name)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(38);
            builder.AddComponentParameter(39, "Field", (Expression<Func<UrlRewriteRuleUi, object>>)(x => x.NegateThePattern));
            builder.AddComponentParameter(40, "ChildContent", (RenderFragment<UrlRewriteRuleUi>)(context => cell =>
                cell.AddContent(41, context.NegateThePattern ? this.Localize("DoesNotMatch") : this.Localize("Matches"))));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(43);
            // No ChildContent is given, so this cell relies on the column's Field alone; the same
            // holds for the ActionUrl and StopProcessing columns.
            builder.AddComponentParameter(44, "Field", (Expression<Func<UrlRewriteRuleUi, object>>)(x => x.Pattern));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(46);
            builder.AddComponentParameter(47, "Field", (Expression<Func<UrlRewriteRuleUi, object>>)(x => x.ActionType));
            builder.AddComponentParameter(48, "ChildContent", (RenderFragment<UrlRewriteRuleUi>)(context => cell =>
                cell.AddContent(49, context.ActionType?.Localize())));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(51);
            builder.AddComponentParameter(52, "Field", (Expression<Func<UrlRewriteRuleUi, object>>)(x => x.ActionUrl));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(54);
            builder.AddComponentParameter(55, "Field", (Expression<Func<UrlRewriteRuleUi, object>>)(x => x.StopProcessing));
            builder.AddComponentParameter(56, "Title", this.Localize("StopProcessing"));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UrlRewriteRuleUi>>(58);
            builder.AddComponentParameter(59, "ChildContent", (RenderFragment<UrlRewriteRuleUi>)(context => cell =>
            {
                // Only one delete control is rendered per row: a small icon link in the modern
                // layout, otherwise a danger-styled button. The return stops the second one from
                // being added.
                if (ModernLayout)
                {
                    cell.OpenComponent<LinkButton>(60);
                    cell.AddComponentParameter(61, "IconClass", Icons.Class(IconUi.Delete, IconSize.Small));
                    cell.AddComponentParameter(62, "Class", "web-url-rewrite-delete");
                    cell.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create(this, () => RemoveRule(context)));
                    cell.CloseComponent();
                    return;
                }
                cell.OpenComponent<Button>(64);
                cell.AddComponentParameter(65, "IconClass", Icons.Class(IconUi.Delete, IconSize.Small));
                cell.AddComponentParameter(66, "Style", ButtonStyle.Danger);
                cell.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create(this, () => RemoveRule(context)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private async Task SaveRule(UrlRewriteRuleUi urlRewriteRule)
        {
            // A null rule from the dialog ends the call without changing Model.
            if (urlRewriteRule == null)
            {
                return;
            }
            // Each add, edit or removal works on a local copy of the rules Model holds now.
            var rules = Model.ToList();
            // Example: with three rules, editing the second row stores index 1, so rules[1] is
            // replaced and the count stays at 3. Adding stores -1, so the rule is appended and the
            // count becomes 4.
            if (_ruleIndexForEdit >= 0)
            {
                rules[_ruleIndexForEdit] = urlRewriteRule;
            }
            else
            {
                rules.Add(urlRewriteRule);
            }
            Model = rules.ToArray();
            await ModelChanged.InvokeAsync(Model);
            // The reload runs after the parent has been notified, so the table reads the new Model
            // through its Data lambda.
            _table?.Reload(true);
        }

        private async Task RemoveRule(UrlRewriteRuleUi urlRewriteRule)
        {
            if (urlRewriteRule == null)
            {
                return;
            }
            var rules = Model.ToList();
            // List.Remove drops only the first element that Equals the given rule; if none
            // matches, the list is unchanged, but ModelChanged and Reload still run.
            rules.Remove(urlRewriteRule);
            Model = rules.ToArray();
            await ModelChanged.InvokeAsync(Model);
            _table?.Reload(true);
        }

        private async Task OpenModalDialog(UrlRewriteRuleUi rule, int index)
        {
            _ruleIndexForEdit = index;
            // The JSON round trip hands the dialog a separate copy, so edits made in the dialog do
            // not touch the row in Model until SaveRule replaces it. A null rule serializes to
            // null and comes back null, which the fallback turns into an empty rule.
            var ruleClone = JsonConvert.DeserializeObject<UrlRewriteRuleUi>(JsonConvert.SerializeObject(rule));
            await _addEditRuleModal.OpenDialog(ruleClone ?? new UrlRewriteRuleUi(), !IsForPolicy);
        }

        /// <summary>
        /// Opens the dialog for a new rule. The -1 index makes SaveRule append, and the rule is
        /// pre-filled with the default matching, redirect and condition settings below.
        /// </summary>
        private async Task OpenModalDialog()
        {
            _ruleIndexForEdit = -1;
            var newRule = new UrlRewriteRuleUi()
            {
                MatchThePatternType = UrlRewritePatternTypesUi.ECMAScript,
                IgnoreCase = true,
                ActionType = UrlRewriteActionTypesUi.Redirect,
                AppendQueryString = true,
                RedirectType = UrlRewriteRedirectTypesUi.Permanent,
                ConditionGroupingType = UrlRewriteConditionGroupingTypesUi.MatchAll,
                Conditions = []
            };
            await _addEditRuleModal.OpenDialog(newRule, false);
        }

        private async Task ApplyToAllWebsites()
        {
            try
            {
                // Blazor re-renders when an event handler first awaits, so setting this before the
                // call shows the button as loading while the schedule request runs.
                _isScheduleButtonLoading = true;
                await WebPoliciesController.AddAplyUrlRewriteForAllWebsitesSchedule(Model);
                await JS.ToastSuccess(this.Localize("AddScheduleSuccess"));
            }
            catch (Exception ex)
            {
                // A failure in the schedule call or in the success toast is reported as an error
                // toast instead of escaping the handler.
                await JS.ToastError(ex);
            }
            finally
            {
                // Reset in finally so the button leaves its loading state on both success and
                // failure; the re-render when the handler completes shows the change.
                _isScheduleButtonLoading = false;
            }
        }
    }

}
