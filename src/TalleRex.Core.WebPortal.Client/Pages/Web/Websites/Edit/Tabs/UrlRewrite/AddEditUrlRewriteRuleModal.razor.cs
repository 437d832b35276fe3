/*
 * Edits a single URL rewrite rule in a modal dialog, writing each change straight into the rule
 * object the caller hands to OpenDialog. OpenDialog stores the rule, renders the form, and then
 * opens the dialog. When OK is pressed, SaveRule validates the form and reads the conditions and
 * changed server variables back from the two child editors. It then resets action-dependent fields
 * and raises OnSaved with that same rule object before closing. ModernLayout switches the dialog
 * width, CSS classes and the dropdown control family used for every choice field. Child references
 * exist only after a render that has a rule, so callers must go through OpenDialog before any
 * save.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;

/// <summary>
/// The dialog's close on OK is turned off, so a failed validation leaves the dialog open with the
/// user's input intact. The component closes itself only at the end of a successful SaveRule.
/// </summary>
public class AddEditUrlRewriteRuleModal : ComponentBase
{
    /// <summary>
    /// Set by the reference capture around the EditForm, which renders only while a rule is loaded.
    /// SaveRule calls Validate on it, so it stays unassigned until OpenDialog has caused a render
    /// with a rule.
    /// </summary>
    private EditForm _editFormRef = null!;
    /// <summary>
    /// Captured outside the rule check, so it is assigned after the very first render even with no
    /// rule. OpenDialog relies on it to show the dialog.
    /// </summary>
    private ModalDialog _addEditRuleModal = null!;
    /// <summary>
    /// Captured from the Conditions section. SaveRule reads the grouping type and condition list
    /// from this child rather than from the rule, so the child's state is what gets saved.
    /// </summary>
    private UrlRewriteRuleConditions _conditionsRef = null!;
    /// <summary>
    /// Captured from the Server Variables section. SaveRule asks it only for the changed variables
    /// and stores that result on the rule.
    /// </summary>
    private UrlRewriteRuleServerVariables _serverVariables = null!;

    /// <summary>
    /// Null until OpenDialog runs; while null, the dialog body renders nothing. Every input binding
    /// assigns into this object directly, so edits reach the caller's instance as the user types,
    /// not only when OK is pressed.
    /// </summary>
    private UrlRewriteRuleUi? _urlRewriteRule;
    /// <summary>
    /// Passed to the Name text input as Disabled, so an existing rule's name can be shown read-only
    /// while the other fields stay editable.
    /// </summary>
    private bool _nameEditorDisabled;
    private DropdownItem<bool>[]? _negateThePatternDropdown;

    [Parameter]
    public EventCallback<UrlRewriteRuleUi> OnSaved { get; set; }

    [Parameter]
    public bool ModernLayout { get; set; }

    /// <summary>
    /// Options for the classic Dropdown, localized and built once per component instance on first
    /// access, then reused on every later render. Key false means the URL must match the pattern,
    /// and true means it must not match.
    /// </summary>
    private DropdownItem<bool>[] negateThePatternDropdown => _negateThePatternDropdown ??= new[]
    {
        new DropdownItem<bool>(false, LocalizationHelper.Localize(this, "MatchThePattern")),
        new DropdownItem<bool>(true, LocalizationHelper.Localize(this, "DoesNotMatchThePattern"))
    };

    /// <summary>
    /// Same two choices for the modern DropdownSelector, but as an expression-bodied property. It
    /// builds and localizes a new two-item list on each access, so once per render of that branch.
    /// The false and true keys line up with the classic dropdown.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<bool>> _negateThePatternItems =>
    [
        new DropdownSelectorItem<bool>(false, LocalizationHelper.Localize(this, "MatchThePattern"), false, null),
        new DropdownSelectorItem<bool>(true, LocalizationHelper.Localize(this, "DoesNotMatchThePattern"), false, null)
    ];

    /// <summary>
    /// Calls StateHasChanged, then Task.Yield, which gives the renderer a chance to draw the form
    /// for the new rule. That render captures the EditForm, conditions and server-variable
    /// references before the dialog becomes visible. Passing null leaves the body empty, and
    /// SaveRule then returns without doing anything.
    /// </summary>
    public async Task OpenDialog(UrlRewriteRuleUi UrlRewriteRule, bool disableNameEditor)
    {
        _urlRewriteRule = UrlRewriteRule;
        _nameEditorDisabled = disableNameEditor;
        StateHasChanged();
        await Task.Yield();
        await _addEditRuleModal.OpenDialog();
    }

    /// <summary>
    /// Runs as the dialog's OK handler. It keeps to this order: validate, copy child state into the
    /// rule, normalize, notify, close.
    /// </summary>
    private async Task SaveRule()
    {
        // Returns early with the dialog still open when no rule is loaded or validation fails.
        // Nothing is copied or raised in either case.
        if (_urlRewriteRule == null || !await _editFormRef.Validate())
            return;

        // The conditions child may report no data. In that case the grouping type falls back to
        // the default of its type and the list becomes an empty array, so the saved rule never
        // carries a null Conditions.
        var conditions = _conditionsRef.Conditions;
        _urlRewriteRule.ConditionGroupingType = (conditions?.ConditionGroupingType).GetValueOrDefault();
        _urlRewriteRule.Conditions = conditions?.Conditions ?? Array.Empty<UrlRewriteConditionUi>();
        // Replaces the rule's ServerVariables with only the variables the child reports as
        // changed. The array rendered into that child came from this same property, so after a
        // save it is narrowed to the changed entries.
        _urlRewriteRule.ServerVariables = _serverVariables.GetChangedServerVariables();
        // Normalizes before OnSaved so the callback receives a rule whose action-specific fields
        // already match the chosen action type.
        GetDefaultValuesByActionType();
        // The callback is awaited before Close. If it throws, Close is not reached and the dialog
        // stays open.
        await OnSaved.InvokeAsync(_urlRewriteRule);
        await _addEditRuleModal.Close();
    }

    /// <summary>
    /// Adjusts fields that the chosen action type hides in the form. None clears ActionUrl.
    /// Redirect forces StopProcessing on, which is why the Redirect form shows no StopProcessing
    /// box. CustomResponse and AbortRequest do both. Rewrite, a null ActionType or a missing rule
    /// match no case and change nothing. Example: a rule typed as Rewrite with ActionUrl "/new" and
    /// StopProcessing off, then switched to CustomResponse, is saved with an empty ActionUrl and
    /// StopProcessing on. The status fields are left as they are for every type.
    /// </summary>
    private void GetDefaultValuesByActionType()
    {
        // The null-conditional yields null when no rule is loaded, and null matches no case, so
        // the dereferences inside the cases only run with a rule present.
        switch (_urlRewriteRule?.ActionType)
        {
            case UrlRewriteActionTypesUi.None:
                _urlRewriteRule.ActionUrl = string.Empty;
                break;
            case UrlRewriteActionTypesUi.Redirect:
                _urlRewriteRule.StopProcessing = true;
                break;
            case UrlRewriteActionTypesUi.CustomResponse:
            case UrlRewriteActionTypesUi.AbortRequest:
                _urlRewriteRule.ActionUrl = string.Empty;
                _urlRewriteRule.StopProcessing = true;
                break;
        }
    }

    /// <summary>
    /// Builds the dialog markup by hand. Each Open or Add call carries a fixed sequence number that
    /// the renderer uses to match frames between renders. When adding or moving elements, keep
    /// every number unique and tied to its position, including across the ModernLayout branches.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ModalDialog>(0);
        __builder.AddComponentParameter(1, "CloseOnBackdropClick", RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(2, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "Title")));
        // Wires the OK button to SaveRule.
        __builder.AddComponentParameter(3, "OnOkButtonClick", RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, SaveRule)));
        // The modern layout uses a narrower dialog: 980px against 1300px for the classic layout.
        __builder.AddComponentParameter(4, "Width", RuntimeHelpers.TypeCheck<string>(ModernLayout ? "980px" : "1300px"));
        // Keeps the dialog from closing by itself on OK. Closing is left to SaveRule, so invalid
        // input is not lost.
        __builder.AddComponentParameter(5, "CloseOnOk", RuntimeHelpers.TypeCheck<bool>(false));
        // The footer and button classes are null in the classic layout, which leaves those
        // parameters without a class value.
        __builder.AddComponentParameter(6, "FooterClass", RuntimeHelpers.TypeCheck<string>(ModernLayout ? "url-rewrite-modal-footer" : null));
        __builder.AddComponentParameter(7, "ButtonClass", RuntimeHelpers.TypeCheck<string>(ModernLayout ? "url-rewrite-modal-button" : null));
        __builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) => {
            // The whole form is inside this check, so before a rule is loaded the dialog renders
            // only its shell. The inner component references stay unassigned until then.
            if (_urlRewriteRule != null)
            {
                __builder2.OpenElement(9, "div");
                // The concatenation gives "url-rewrite-modal url-rewrite-modal--modern" in the
                // modern layout. In the classic layout the null adds nothing, leaving
                // "url-rewrite-modal " with a trailing space.
                __builder2.AddAttribute(10, "class", "url-rewrite-modal " + (ModernLayout ? "url-rewrite-modal--modern" : null));
                __builder2.AddAttribute(11, "b-pslpke9bq2");
                __builder2.OpenComponent<EditForm>(12);
                // The form's model is the rule itself, so the Validate call in SaveRule checks the
                // rule's current property values.
                __builder2.AddComponentParameter(13, "Model", RuntimeHelpers.TypeCheck<object>(_urlRewriteRule));
                __builder2.AddAttribute(14, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(15, "div");
                    __builder3.AddAttribute(16, "class", "url-rewrite-modal-name");
                    __builder3.AddAttribute(17, "b-pslpke9bq2");
                    __builder3.OpenComponent<EditorWithLabelFor<string>>(18);
                    // The For expression tells the labelled wrapper which rule property it labels
                    // and validates. Each later EditorWithLabelFor follows the same pattern.
                    __builder3.AddComponentParameter(19, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _urlRewriteRule.Name));
                    __builder3.AddComponentParameter(20, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<TextInput<string>>(21);
                        __builder4.AddComponentParameter(22, "Disabled", _nameEditorDisabled);
                        __builder4.AddComponentParameter(23, "Value", _urlRewriteRule.Name);
                        // Two-way binding: the callback writes the typed value into the rule's
                        // Name. Every other input below binds to its own property the same way.
                        __builder4.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.Name = __value, _urlRewriteRule.Name)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(25, "\r\n\r\n                ");
                    // The first section groups the match settings: negation, pattern type, pattern
                    // text and case handling.
                    __builder3.OpenComponent<UrlRewriteRuleSection>(26);
                    __builder3.AddComponentParameter(27, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "MatchUrl")));
                    __builder3.AddComponentParameter(28, "ModernLayout", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                    __builder3.AddAttribute(29, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenElement(30, "div");
                        __builder4.AddAttribute(31, "class", "url-rewrite-modal-grid");
                        __builder4.AddAttribute(32, "b-pslpke9bq2");
                        __builder4.OpenComponent<EditorWithLabelFor<bool>>(33);
                        __builder4.AddComponentParameter(34, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.NegateThePattern));
                        __builder4.AddComponentParameter(35, "ChildContent", (RenderFragment)((__builder5) => {
                            // The modern layout uses DropdownSelector with the per-render item
                            // list, and the classic layout uses Dropdown inside a FormGroup with
                            // the cached array. Both read and write NegateThePattern.
                            if (ModernLayout)
                            {
                                __builder5.OpenComponent<DropdownSelector<bool>>(36);
                                __builder5.AddComponentParameter(37, "Class", "styled-as-input");
                                __builder5.AddComponentParameter(38, "Items", RuntimeHelpers.TypeCheck<IReadOnlyList<DropdownSelectorItem<bool>>>(_negateThePatternItems));
                                __builder5.AddComponentParameter(39, "SelectedValue", RuntimeHelpers.TypeCheck<bool>(_urlRewriteRule.NegateThePattern));
                                __builder5.AddComponentParameter(40, "SelectedValueChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.NegateThePattern = __value, _urlRewriteRule.NegateThePattern))));
                                __builder5.CloseComponent();
                            }
                            else
                            {
                                __builder5.OpenComponent<FormGroup>(41);
                                __builder5.AddAttribute(42, "ChildContent", (RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Dropdown<bool>>(43);
                                    __builder6.AddComponentParameter(44, "Items", RuntimeHelpers.TypeCheck<IEnumerable<DropdownItem<bool>>>(negateThePatternDropdown));
                                    __builder6.AddComponentParameter(45, "Style", RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Secondary));
                                    __builder6.AddComponentParameter(46, "SelectedKey", RuntimeHelpers.TypeCheck<bool>(_urlRewriteRule.NegateThePattern));
                                    __builder6.AddComponentParameter(47, "SelectedKeyChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.NegateThePattern = __value, _urlRewriteRule.NegateThePattern))));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(48, "\r\n\r\n                            ");
                        // The pattern type is nullable, so both enum controls can show and send
                        // back an unselected value.
                        __builder4.OpenComponent<EditorWithLabelFor<UrlRewritePatternTypesUi?>>(49);
                        __builder4.AddComponentParameter(50, "For", (System.Linq.Expressions.Expression<Func<UrlRewritePatternTypesUi?>>)(() => _urlRewriteRule.MatchThePatternType));
                        __builder4.AddComponentParameter(51, "ChildContent", (RenderFragment)((__builder5) => {
                            // The same layout split as the negation field: EnumDropdownSelector
                            // for the modern layout, DropdownEnum inside a FormGroup for the
                            // classic one. Both bind MatchThePatternType.
                            if (ModernLayout)
                            {
                                __builder5.OpenComponent<EnumDropdownSelector<UrlRewritePatternTypesUi>>(52);
                                __builder5.AddComponentParameter(53, "Class", "styled-as-input");
                                __builder5.AddComponentParameter(54, "HideCheckmarks", RuntimeHelpers.TypeCheck<bool>(false));
                                __builder5.AddComponentParameter(55, "Value", RuntimeHelpers.TypeCheck<UrlRewritePatternTypesUi?>(_urlRewriteRule.MatchThePatternType));
                                __builder5.AddComponentParameter(56, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<UrlRewritePatternTypesUi?>>(EventCallback.Factory.Create<UrlRewritePatternTypesUi?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.MatchThePatternType = __value, _urlRewriteRule.MatchThePatternType))));
                                __builder5.CloseComponent();
                            }
                            else
                            {
                                __builder5.OpenComponent<FormGroup>(57);
                                __builder5.AddAttribute(58, "ChildContent", (RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<DropdownEnum<UrlRewritePatternTypesUi>>(59);
                                    __builder6.AddComponentParameter(60, "Style", RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Secondary));
                                    __builder6.AddComponentParameter(61, "Value", RuntimeHelpers.TypeCheck<UrlRewritePatternTypesUi?>(_urlRewriteRule.MatchThePatternType));
                                    __builder6.AddComponentParameter(62, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<UrlRewritePatternTypesUi?>>(EventCallback.Factory.Create<UrlRewritePatternTypesUi?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.MatchThePatternType = __value, _urlRewriteRule.MatchThePatternType))));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(63, "\r\n\r\n                            ");
                        __builder4.OpenElement(64, "div");
                        __builder4.AddAttribute(65, "class", "url-rewrite-modal-grid-full");
                        __builder4.AddAttribute(66, "b-pslpke9bq2");
                        __builder4.OpenComponent<EditorWithLabelFor<string>>(67);
                        // The pattern text spans the full grid width through its wrapper class.
                        __builder4.AddComponentParameter(68, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _urlRewriteRule.Pattern));
                        __builder4.AddComponentParameter(69, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<TextInput<string>>(70);
                            __builder5.AddComponentParameter(71, "Value", _urlRewriteRule.Pattern);
                            __builder5.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.Pattern = __value, _urlRewriteRule.Pattern)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(73, "\r\n\r\n                            ");
                        __builder4.OpenElement(74, "div");
                        __builder4.AddAttribute(75, "class", "url-rewrite-modal-grid-full");
                        __builder4.AddAttribute(76, "b-pslpke9bq2");
                        // The checkbox binds IgnoreCase through Checked and CheckedChanged instead
                        // of Value and ValueChanged.
                        __builder4.OpenComponent<CheckBoxFor<bool>>(77);
                        __builder4.AddComponentParameter(78, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.IgnoreCase));
                        __builder4.AddComponentParameter(79, "Checked", _urlRewriteRule.IgnoreCase);
                        __builder4.AddComponentParameter(80, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.IgnoreCase = __value, _urlRewriteRule.IgnoreCase)));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        // Closes the grid div that wraps all fields of the match section.
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(81, "\r\n\r\n                ");
                    __builder3.OpenComponent<UrlRewriteRuleSection>(82);
                    __builder3.AddComponentParameter(83, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "Conditions")));
                    __builder3.AddComponentParameter(84, "ModernLayout", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                    // FullBleed follows ModernLayout, so the Conditions and Server Variables
                    // sections change their edge layout together with the rest of the dialog.
                    __builder3.AddComponentParameter(85, "FullBleed", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                    __builder3.AddAttribute(86, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<UrlRewriteRuleConditions>(87);
                        // The conditions editor receives the whole rule, but its result is read
                        // back through the captured reference on save rather than from the rule.
                        __builder4.AddComponentParameter(88, "UrlRewriteRule", RuntimeHelpers.TypeCheck<UrlRewriteRuleUi>(_urlRewriteRule));
                        __builder4.AddComponentParameter(89, "ModernLayout", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                        // Assigns the reference SaveRule reads conditions from. It runs only when
                        // this section renders, which needs a loaded rule.
                        __builder4.AddComponentReferenceCapture(90, (__value) => {
                            _conditionsRef = (UrlRewriteRuleConditions)__value;
                        });
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(91, "\r\n\r\n                ");
                    __builder3.OpenComponent<UrlRewriteRuleSection>(92);
                    __builder3.AddComponentParameter(93, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "ServerVariables")));
                    __builder3.AddComponentParameter(94, "ModernLayout", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                    __builder3.AddComponentParameter(95, "FullBleed", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                    __builder3.AddAttribute(96, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<UrlRewriteRuleServerVariables>(97);
                        // Passes the rule's current server variables in. SaveRule later overwrites
                        // the property with the child's changed subset.
                        __builder4.AddComponentParameter(98, "ServerVariables", RuntimeHelpers.TypeCheck<UrlRewriteServerVariableUi[]>(_urlRewriteRule.ServerVariables));
                        __builder4.AddComponentParameter(99, "ModernLayout", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                        // Assigns the reference SaveRule asks for changed server variables.
                        __builder4.AddComponentReferenceCapture(100, (__value) => {
                            _serverVariables = (UrlRewriteRuleServerVariables)__value;
                        });
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(101, "\r\n\r\n                ");
                    __builder3.OpenComponent<UrlRewriteRuleSection>(102);
                    __builder3.AddComponentParameter(103, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "Action")));
                    __builder3.AddComponentParameter(104, "ModernLayout", RuntimeHelpers.TypeCheck<bool>(ModernLayout));
                    __builder3.AddComponentParameter(105, "Class", "url-rewrite-modal-section--action");
                    // Inside the Action section, the fields shown depend on ActionType. The rest
                    // of this fragment is a set of independent checks on it, and at most one of
                    // them matches a given value.
                    __builder3.AddAttribute(106, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenElement(107, "div");
                        __builder4.AddAttribute(108, "class", "url-rewrite-modal-grid");
                        __builder4.AddAttribute(109, "b-pslpke9bq2");
                        __builder4.OpenElement(110, "div");
                        __builder4.AddAttribute(111, "class", "url-rewrite-modal-grid-full");
                        __builder4.AddAttribute(112, "b-pslpke9bq2");
                        __builder4.OpenComponent<EditorWithLabelFor<UrlRewriteActionTypesUi?>>(113);
                        __builder4.AddComponentParameter(114, "For", (System.Linq.Expressions.Expression<Func<UrlRewriteActionTypesUi?>>)(() => _urlRewriteRule.ActionType));
                        __builder4.AddComponentParameter(115, "ChildContent", (RenderFragment)((__builder5) => {
                            // The action-type selector follows the same modern and classic split
                            // as the other enum fields. Picking a value re-renders the fields
                            // below it.
                            if (ModernLayout)
                            {
                                __builder5.OpenComponent<EnumDropdownSelector<UrlRewriteActionTypesUi>>(116);
                                __builder5.AddComponentParameter(117, "Class", "styled-as-input");
                                __builder5.AddComponentParameter(118, "HideCheckmarks", RuntimeHelpers.TypeCheck<bool>(false));
                                __builder5.AddComponentParameter(119, "Value", RuntimeHelpers.TypeCheck<UrlRewriteActionTypesUi?>(_urlRewriteRule.ActionType));
                                __builder5.AddComponentParameter(120, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<UrlRewriteActionTypesUi?>>(EventCallback.Factory.Create<UrlRewriteActionTypesUi?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.ActionType = __value, _urlRewriteRule.ActionType))));
                                __builder5.CloseComponent();
                            }
                            else
                            {
                                __builder5.OpenComponent<FormGroup>(121);
                                __builder5.AddAttribute(122, "ChildContent", (RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<DropdownEnum<UrlRewriteActionTypesUi>>(123);
                                    __builder6.AddComponentParameter(124, "Style", RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Secondary));
                                    __builder6.AddComponentParameter(125, "Value", RuntimeHelpers.TypeCheck<UrlRewriteActionTypesUi?>(_urlRewriteRule.ActionType));
                                    __builder6.AddComponentParameter(126, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<UrlRewriteActionTypesUi?>>(EventCallback.Factory.Create<UrlRewriteActionTypesUi?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.ActionType = __value, _urlRewriteRule.ActionType))));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        // Rewrite shows the target URL and three checkboxes: append query string,
                        // log rewritten URL and stop processing. None of these are changed on
                        // save.
                        if (_urlRewriteRule.ActionType == UrlRewriteActionTypesUi.Rewrite)
                        {
                            __builder4.OpenElement(127, "div");
                            __builder4.AddAttribute(128, "class", "url-rewrite-modal-grid-full");
                            __builder4.AddAttribute(129, "b-pslpke9bq2");
                            __builder4.OpenComponent<EditorWithLabelFor<string>>(130);
                            __builder4.AddComponentParameter(131, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _urlRewriteRule.ActionUrl));
                            __builder4.AddComponentParameter(132, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<TextInput<string>>(133);
                                __builder5.AddComponentParameter(134, "Value", _urlRewriteRule.ActionUrl);
                                __builder5.AddComponentParameter(135, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.ActionUrl = __value, _urlRewriteRule.ActionUrl)));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(136, "\r\n                                ");
                            __builder4.OpenComponent<CheckBoxFor<bool>>(137);
                            __builder4.AddComponentParameter(138, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.AppendQueryString));
                            __builder4.AddComponentParameter(139, "Checked", _urlRewriteRule.AppendQueryString);
                            __builder4.AddComponentParameter(140, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.AppendQueryString = __value, _urlRewriteRule.AppendQueryString)));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(141, "\r\n                                ");
                            __builder4.OpenComponent<CheckBoxFor<bool>>(142);
                            __builder4.AddComponentParameter(143, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.LogRewrittenUrl));
                            __builder4.AddComponentParameter(144, "Checked", _urlRewriteRule.LogRewrittenUrl);
                            __builder4.AddComponentParameter(145, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.LogRewrittenUrl = __value, _urlRewriteRule.LogRewrittenUrl)));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(146, "\r\n                                ");
                            __builder4.OpenComponent<CheckBoxFor<bool>>(147);
                            __builder4.AddComponentParameter(148, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.StopProcessing));
                            __builder4.AddComponentParameter(149, "Checked", _urlRewriteRule.StopProcessing);
                            __builder4.AddComponentParameter(150, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.StopProcessing = __value, _urlRewriteRule.StopProcessing)));
                            __builder4.CloseComponent();
                        }
                        // None shows only the stop-processing box. Any leftover ActionUrl is
                        // cleared on save.
                        if (_urlRewriteRule.ActionType == UrlRewriteActionTypesUi.None)
                        {
                            __builder4.OpenComponent<CheckBoxFor<bool>>(151);
                            __builder4.AddComponentParameter(152, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.StopProcessing));
                            __builder4.AddComponentParameter(153, "Checked", _urlRewriteRule.StopProcessing);
                            __builder4.AddComponentParameter(154, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.StopProcessing = __value, _urlRewriteRule.StopProcessing)));
                            __builder4.CloseComponent();
                        }
                        // Redirect shows the target URL, append query string and redirect type,
                        // but no stop-processing box, because SaveRule forces StopProcessing on
                        // for this type.
                        if (_urlRewriteRule.ActionType == UrlRewriteActionTypesUi.Redirect)
                        {
                            __builder4.OpenElement(155, "div");
                            __builder4.AddAttribute(156, "class", "url-rewrite-modal-grid-full");
                            __builder4.AddAttribute(157, "b-pslpke9bq2");
                            __builder4.OpenComponent<EditorWithLabelFor<string>>(158);
                            __builder4.AddComponentParameter(159, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _urlRewriteRule.ActionUrl));
                            __builder4.AddComponentParameter(160, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<TextInput<string>>(161);
                                __builder5.AddComponentParameter(162, "Value", _urlRewriteRule.ActionUrl);
                                __builder5.AddComponentParameter(163, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.ActionUrl = __value, _urlRewriteRule.ActionUrl)));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(164, "\r\n                                ");
                            __builder4.OpenComponent<CheckBoxFor<bool>>(165);
                            __builder4.AddComponentParameter(166, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _urlRewriteRule.AppendQueryString));
                            __builder4.AddComponentParameter(167, "Checked", _urlRewriteRule.AppendQueryString);
                            __builder4.AddComponentParameter(168, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.AppendQueryString = __value, _urlRewriteRule.AppendQueryString)));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(169, "\r\n                                ");
                            // The redirect type is nullable like the other enum fields and uses
                            // the same modern and classic control split.
                            __builder4.OpenComponent<EditorWithLabelFor<UrlRewriteRedirectTypesUi?>>(170);
                            __builder4.AddComponentParameter(171, "For", (System.Linq.Expressions.Expression<Func<UrlRewriteRedirectTypesUi?>>)(() => _urlRewriteRule.RedirectType));
                            __builder4.AddComponentParameter(172, "ChildContent", (RenderFragment)((__builder5) => {
                                if (ModernLayout)
                                {
                                    __builder5.OpenComponent<EnumDropdownSelector<UrlRewriteRedirectTypesUi>>(173);
                                    __builder5.AddComponentParameter(174, "Class", "styled-as-input");
                                    __builder5.AddComponentParameter(175, "HideCheckmarks", RuntimeHelpers.TypeCheck<bool>(false));
                                    __builder5.AddComponentParameter(176, "Value", RuntimeHelpers.TypeCheck<UrlRewriteRedirectTypesUi?>(_urlRewriteRule.RedirectType));
                                    __builder5.AddComponentParameter(177, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<UrlRewriteRedirectTypesUi?>>(EventCallback.Factory.Create<UrlRewriteRedirectTypesUi?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.RedirectType = __value, _urlRewriteRule.RedirectType))));
                                    __builder5.CloseComponent();
                                }
                                else
                                {
                                    __builder5.OpenComponent<FormGroup>(178);
                                    __builder5.AddAttribute(179, "ChildContent", (RenderFragment)((__builder6) => {
                                        __builder6.OpenComponent<DropdownEnum<UrlRewriteRedirectTypesUi>>(180);
                                        __builder6.AddComponentParameter(181, "Style", RuntimeHelpers.TypeCheck<ButtonStyle>(ButtonStyle.Secondary));
                                        __builder6.AddComponentParameter(182, "Value", RuntimeHelpers.TypeCheck<UrlRewriteRedirectTypesUi?>(_urlRewriteRule.RedirectType));
                                        __builder6.AddComponentParameter(183, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<UrlRewriteRedirectTypesUi?>>(EventCallback.Factory.Create<UrlRewriteRedirectTypesUi?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.RedirectType = __value, _urlRewriteRule.RedirectType))));
                                        __builder6.CloseComponent();
                                    }));
                                    __builder5.CloseComponent();
                                }
                            }));
                            __builder4.CloseComponent();
                        }
                        // CustomResponse shows two integer status fields and two text fields. Its
                        // ActionUrl is cleared and StopProcessing forced on at save time.
                        // AbortRequest matches none of these blocks, so it shows only the action
                        // selector.
                        if (_urlRewriteRule.ActionType == UrlRewriteActionTypesUi.CustomResponse)
                        {
                            __builder4.OpenComponent<EditorWithLabelFor<int>>(184);
                            __builder4.AddComponentParameter(185, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => _urlRewriteRule.StatusCode));
                            __builder4.AddComponentParameter(186, "ChildContent", (RenderFragment)((__builder5) => {
                                // NumberInput is typed to int, so these bindings always hold a
                                // whole number; any range check is up to the form's validation.
                                __builder5.OpenComponent<NumberInput<int>>(187);
                                __builder5.AddComponentParameter(188, "Value", _urlRewriteRule.StatusCode);
                                __builder5.AddComponentParameter(189, "ValueChanged", EventCallback.Factory.Create<int>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.StatusCode = __value, _urlRewriteRule.StatusCode)));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(190, "\r\n                                ");
                            __builder4.OpenComponent<EditorWithLabelFor<int>>(191);
                            __builder4.AddComponentParameter(192, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => _urlRewriteRule.SubStatusCode));
                            __builder4.AddComponentParameter(193, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<NumberInput<int>>(194);
                                __builder5.AddComponentParameter(195, "Value", _urlRewriteRule.SubStatusCode);
                                __builder5.AddComponentParameter(196, "ValueChanged", EventCallback.Factory.Create<int>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.SubStatusCode = __value, _urlRewriteRule.SubStatusCode)));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(197, "\r\n                                ");
                            __builder4.OpenComponent<EditorWithLabelFor<string>>(198);
                            __builder4.AddComponentParameter(199, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _urlRewriteRule.StatusReason));
                            __builder4.AddComponentParameter(200, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<TextInput<string>>(201);
                                __builder5.AddComponentParameter(202, "Value", _urlRewriteRule.StatusReason);
                                __builder5.AddComponentParameter(203, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.StatusReason = __value, _urlRewriteRule.StatusReason)));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(204, "\r\n                                ");
                            __builder4.OpenComponent<EditorWithLabelFor<string>>(205);
                            __builder4.AddComponentParameter(206, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _urlRewriteRule.StatusDescription));
                            __builder4.AddComponentParameter(207, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<TextInput<string>>(208);
                                __builder5.AddComponentParameter(209, "Value", _urlRewriteRule.StatusDescription);
                                __builder5.AddComponentParameter(210, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _urlRewriteRule.StatusDescription = __value, _urlRewriteRule.StatusDescription)));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }
                        // Closes the grid div that wraps the action selector and whichever
                        // action-specific fields were shown.
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                }));
                // Captures the EditForm for SaveRule's Validate call. Like the other inner
                // references, it is assigned only once a rule has been rendered.
                __builder2.AddComponentReferenceCapture(211, (__value) => {
                    _editFormRef = (EditForm)__value;
                });
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
        }));
        // Captures the dialog itself. Because this is outside the rule check, the reference is
        // valid after the first render, before any rule is loaded, which OpenDialog and SaveRule
        // both depend on.
        __builder.AddComponentReferenceCapture(212, (__value) => {
            _addEditRuleModal = (ModalDialog)__value;
        });
        __builder.CloseComponent();
    }
}
