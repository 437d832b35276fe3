/*
 * Edits a retention policy model through a hand-built Blazor render tree: a mailbox plan text
 * field, a table of the policy's selected tags with a delete link per row, a dropdown of tags not
 * yet selected with an add button, and buttons that save or create the policy. The dropdown is
 * built from RetentionPolicyController.GetRetentionPolicyTags minus the tags already in
 * Model.SelectedTags. Adding or deleting a tag changes Model.SelectedTags in place and then
 * reloads the table. The save paths validate the form captured in _form, call add or update on the
 * controller, invoke OnSave, and clear the model after each create. _form and _tagsTable are set
 * only by reference captures during rendering, so every handler depends on the component having
 * rendered first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalRetentionPolicy
{
    public class RetentionPolicyEditor : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IconsService IconsService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IRetentionPolicyController RetentionPolicyController { get; set; }

        #region Constants
        /// <summary>
        /// Key of the placeholder entry that heads the dropdown; _tag starts at this value and
        /// returns to it after each successful add.
        /// </summary>
        private const int DEFAULT_SELECT_TAG_OPTION = -1;
        #endregion

        #region Parameters
        [Parameter]
        [EditorRequired]
        public RetentionPolicyUi Model
        { get; set; }

        /// <summary>
        /// Every call in this component uses the argument-less InvokeAsync, so the parent receives
        /// null instead of an id.
        /// </summary>
        [Parameter] public EventCallback<int?> OnSave { get; set; }
        #endregion

        #region Fields

        /// <summary>
        /// Assigned by the reference capture on the table at render time; DeleteTag, OnAddTagClick
        /// and ResetAsync call Reload on it, so calling them before the first render would hit
        /// null.
        /// </summary>
        private ISimpleTable _tagsTable = null!;
        /// <summary>
        /// Two-way bound to the dropdown's SelectedKey; OnAddTagClick reads it to decide which tag
        /// to add.
        /// </summary>
        private int _tag = DEFAULT_SELECT_TAG_OPTION;
        /// <summary>
        /// Drives the loading state of the "AddNew" button only; OnAddNewClick sets it and clears
        /// it in a finally block.
        /// </summary>
        private bool _isCreating;
        private EditForm? _form;
        /// <summary>
        /// Cache filled by FillTagsDropDown, with the placeholder entry first; GetSelectedList
        /// filters it again on each render.
        /// </summary>
        private DropdownItem<int>[] _selectTagsList = [];
        private enum ActionType
        {
            None,
            Save,
            SaveAndExit
        };

        /// <summary>
        /// Records which of the two save buttons is running, so only that button shows IsLoading;
        /// OnUpdateClick puts it back to None in a finally block.
        /// </summary>
        private ActionType _actionType;

        #endregion

        #region Layout

        /// <summary>
        /// Sequence numbers are fixed literals, so Blazor's diff can match frames between renders;
        /// any edit must keep them unique and in the same relative order. The EditContext passed to
        /// the ChildContent lambda is not used.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<CollapsedPanel>(3);
                formBuilder.AddComponentParameter(4, "Collapsed", false);
                formBuilder.AddAttribute(5, "Header", (RenderFragment)(headerBuilder =>
                    headerBuilder.AddContent(6, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "RetentionPolicy"))));
                formBuilder.AddAttribute(7, "Body", (RenderFragment)BuildBody);
                formBuilder.CloseComponent();
                BuildActions(formBuilder);
            }));
            // The capture runs when the EditForm instance is created, so OnAddNewClick and
            // OnUpdateClick can call _form.Validate only after rendering.
            builder.AddComponentReferenceCapture(90, value => _form = (EditForm)value);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(8);
            // The For expression ties the label and the validation messages to Model.MailboxPlan.
            builder.AddComponentParameter(9, "For", (Expression<Func<string>>)(() => Model.MailboxPlan));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(inputBuilder =>
            {
                inputBuilder.OpenComponent<TextInput<string>>(11);
                inputBuilder.AddComponentParameter(12, "Value", Model.MailboxPlan);
                // The input writes straight into the Model object, so the parent that owns the
                // object sees each edit at once, even if nothing is ever saved.
                inputBuilder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.MailboxPlan = value));
                inputBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\r\n\r\n            ");

            builder.OpenComponent<SimpleTable<RetentionPolicyTagUi>>(15);
            builder.AddComponentParameter(16, "Title", LocalizationHelper.Localize<RetentionPolicyEditor>(this, "RetentionPolicyTags"));
            builder.AddComponentParameter(17, "IconClass", IconsHelper.Class(Control.UserAccountPolicySettings_GlobalExchangeMailboxPlans.Icon));
            // The table pulls its rows through this delegate; Reload(true) runs GetTags again,
            // which is how changes to Model.SelectedTags reach the table.
            builder.AddComponentParameter(18, "Data", (Func<Task<RetentionPolicyTagUi[]>>)GetTags);
            builder.AddComponentParameter(19, "DefaultOrderByAsc", (Expression<Func<RetentionPolicyTagUi, object>>)(x => x.TagName));
            builder.AddAttribute(20, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(37, value => _tagsTable = (ISimpleTable)value);
            builder.CloseComponent();
            builder.AddMarkupContent(38, "\r\n            ");

            builder.OpenComponent<Dropdown<int>>(39);
            builder.AddComponentParameter(40, "Class", "mr-1");
            // Evaluated on every render, so a tag that was just added leaves the list even before
            // FillTagsDropDown runs again.
            builder.AddComponentParameter(41, "Items", (IEnumerable<DropdownItem<int>>)GetSelectedList());
            builder.AddComponentParameter(42, "SelectedKey", _tag);
            builder.AddComponentParameter(43, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _tag = value));
            builder.CloseComponent();
            builder.AddMarkupContent(44, "\r\n            ");

            builder.OpenComponent<Button>(45);
            builder.AddComponentParameter(46, "Class", "mr-2");
            builder.AddComponentParameter(47, "Type", ButtonType.Button);
            builder.AddComponentParameter(48, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(49, "IconClass", IconsService.Class(IconUi.Check, IconSize.Large));
            builder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, OnAddTagClick));
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(52, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "AddTag"))));
            builder.CloseComponent();
            builder.AddMarkupContent(53, "\r\n            ");

            builder.OpenComponent<Button>(54);
            builder.AddComponentParameter(55, "Class", "mr-2");
            // Unlike the Save buttons, this one always calls AddRetentionPolicy, whatever
            // MailboxPlanId holds.
            builder.AddComponentParameter(56, "Type", ButtonType.Submit);
            builder.AddComponentParameter(57, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(58, "IconClass", IconsService.Class(IconUi.Plus, IconSize.Large));
            builder.AddComponentParameter(59, "IsLoading", _isCreating);
            builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create(this, OnAddNewClick));
            builder.AddAttribute(61, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(62, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "AddNew"))));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<RetentionPolicyTagUi>>(21);
            builder.AddComponentParameter(22, "Title", LocalizationHelper.Localize<RetentionPolicyEditor>(this, "TagColumnTitle"));
            builder.AddComponentParameter(23, "Field", (Expression<Func<RetentionPolicyTagUi, object>>)(x => x.TagName));
            builder.AddComponentParameter(24, "Sortable", true);
            builder.AddAttribute(25, "ChildContent", (RenderFragment<RetentionPolicyTagUi>)(tag => cellBuilder =>
                cellBuilder.AddContent(26, tag.TagName)));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n                    ");

            builder.OpenComponent<SimpleColumn<RetentionPolicyTagUi>>(28);
            builder.AddComponentParameter(29, "Width", (int?)530);
            builder.AddComponentParameter(30, "Title", LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Action"));
            builder.AddAttribute(31, "ChildContent", (RenderFragment<RetentionPolicyTagUi>)(tag => cellBuilder =>
            {
                cellBuilder.OpenComponent<LinkButton>(32);
                cellBuilder.AddComponentParameter(33, "Class", "mr-2");
                cellBuilder.AddComponentParameter(34, "IconClass", "far fa-trash-alt fa-lg");
                cellBuilder.AddComponentParameter(35, "Title", LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Delete"));
                // The lambda captures the row's tag, so each link deletes its own TagId and not
                // the one from the last row.
                cellBuilder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => DeleteTag(tag.TagId))));
                cellBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildActions(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(63, "\r\n\r\n    ");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "mt-2 mb-6");

            builder.OpenComponent<Button>(66);
            builder.AddComponentParameter(67, "Type", ButtonType.Submit);
            builder.AddComponentParameter(68, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(69, "IconClass", IconsService.Class(IconUi.Check, IconSize.Large));
            // Compared against the current action, so while "Save" runs only that button spins and
            // "SaveAndExit" stays idle.
            builder.AddComponentParameter(70, "IsLoading", _actionType == ActionType.SaveAndExit);
            builder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => OnUpdateClick(ActionType.SaveAndExit))));
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(73, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "SaveAndExit"))));
            builder.CloseComponent();
            builder.AddMarkupContent(74, "\r\n        ");

            builder.OpenComponent<Button>(75);
            builder.AddComponentParameter(76, "Type", ButtonType.Submit);
            builder.AddComponentParameter(77, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(78, "IconClass", IconsService.Class(IconUi.Check, IconSize.Large));
            builder.AddComponentParameter(79, "IsLoading", _actionType == ActionType.Save);
            builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => OnUpdateClick(ActionType.Save))));
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(82, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Save"))));
            builder.CloseComponent();
            builder.AddMarkupContent(83, "\r\n        ");

            builder.OpenComponent<Button>(84);
            builder.AddComponentParameter(85, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(86, "IconClass", IconsService.Class(IconUi.Cancel, IconSize.Large));
            // Cancel navigates through NavigateUrl and runs no handler, so nothing is sent to the
            // controller; edits already written into Model stay in that object.
            builder.AddComponentParameter(87, "NavigateUrl", RedirectUrl());
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(89, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Cancel"))));
            builder.CloseComponent();

            builder.CloseElement();
        }

        #endregion

        /// <summary>
        /// Keeps only selected tags with a non-blank name, and returns an empty array when
        /// SelectedTags is null. Task.FromResult is already complete, so ContinueWith just turns
        /// the list into an array. Blank-name tags are therefore missing from both the table and
        /// the exclusion step in FillTagsDropDown.
        /// </summary>
        private async Task<RetentionPolicyTagUi[]> GetTags()
        {
            return await Task.FromResult(Model.SelectedTags?.Where(x => !string.IsNullOrWhiteSpace(x.TagName))
                .ToList() ?? []).ContinueWith(t => t.Result.ToArray());
        }

        /// <summary>
        /// Removes from the cached list every key that is already selected. Example: the cache
        /// holds -1 (placeholder), 3 and 5, and SelectedTags holds tag 5, so the result is -1 and
        /// 3. When SelectedTags is null the cache is returned unfiltered.
        /// </summary>
        private DropdownItem<int>[] GetSelectedList()
        {
            if (Model.SelectedTags != null)
            {
                return _selectTagsList.Where(t => !Model.SelectedTags.Any(x => x.TagId == t.Key)).ToArray();
            }
            else
            {
                return _selectTagsList;
            }
        }


        /// <summary>
        /// Fetches all tags, puts the localized placeholder first, and then drops every entry whose
        /// key matches a tag from GetTags. Example: all tags are {1:A, 2:B} and tag 2 is selected,
        /// so the list becomes [placeholder, 1:A]. If the fetch faults, t.Result throws an
        /// AggregateException, which the calling handler's catch shows as a toast.
        /// </summary>
        private async Task FillTagsDropDown()
        {
            var allTags = await RetentionPolicyController.GetRetentionPolicyTags().ContinueWith(t => t.Result.ToArray());
            var tags = await GetTags();

            _selectTagsList = new[]
                {
                    new DropdownItem<int>(DEFAULT_SELECT_TAG_OPTION,LocalizationHelper.Localize<RetentionPolicyEditor>(this, "SelectTagOption")),
                }
                .Union(allTags.Select(n => new DropdownItem<int>(n.TagId, n.TagName ?? "")).ToArray())
                .Where(x => !tags.Any(t => t.TagId == x.Key))
                .ToArray();
        }

        /// <summary>
        /// Any failure while loading tags becomes a toast instead of breaking the render; the
        /// dropdown then stays empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await FillTagsDropDown();
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        #region Event Handlers
        /// <summary>
        /// A row can only exist if GetTags listed it, so SelectedTags is taken to be non-null here.
        /// The filter builds a new list instead of changing the old one. The dropdown is refilled
        /// first, so the deleted tag can be picked again, and then the table reloads.
        /// </summary>
        private async Task DeleteTag(int tagId)
        {
            try
            {
                Model.SelectedTags = Model.SelectedTags.Where(x => x.TagId != tagId).ToList();
                await FillTagsDropDown();
                await _tagsTable.Reload(true);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }

        /// <summary>
        /// Fetches the full tag list again to get the tag object for _tag. The placeholder key
        /// matches no fetched tag in the usual case, so nothing is added, but the table still
        /// reloads.
        /// </summary>
        private async Task OnAddTagClick()
        {
            try
            {
                // The spinner handle is disposed when the block ends, whether it ends normally or
                // by an exception, so the spinner closes before the catch shows the error.
                await using (await JsHelper.ShowSpinner(JS))
                {
                    var selectedTag = (await RetentionPolicyController.GetRetentionPolicyTags()).FirstOrDefault(x => x.TagId == _tag);

                    if (selectedTag != null)
                    {
                        // Creates the list on the first add, when the model has none yet. Add does
                        // not check for duplicates; it relies on the dropdown leaving out tags
                        // that are already selected.
                        Model.SelectedTags ??= [];
                        Model.SelectedTags.Add(selectedTag);
                        _tag = DEFAULT_SELECT_TAG_OPTION;
                    }

                    await _tagsTable.Reload(true);
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }


        /// <summary>
        /// Creates a new policy from the current model after the form passes validation; when
        /// validation fails, nothing is sent and no loading state is shown.
        /// </summary>
        private async Task OnAddNewClick()
        {
            try
            {
                if (await _form!.Validate())
                {
                    _isCreating = true;
                    try
                    {
                        await using (await JsHelper.ShowSpinner(JS))
                        {
                            await RetentionPolicyController.AddRetentionPolicy(null, Model);

                            // OnSave runs before ResetAsync, so the parent's handler still sees
                            // the values that were just saved.
                            await OnSave.InvokeAsync();

                            await ResetAsync();

                            await JsHelper.ToastSuccess(JS);
                        }
                    }
                    finally
                    {
                        // Clears the loading flag even when the controller throws; the exception
                        // then reaches the outer catch and is shown as a toast.
                        _isCreating = false;
                    }
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }

        /// <summary>
        /// Clears the model in place, so a later parent render that passes the same object again
        /// keeps it blank. The table is reloaded before the dropdown is refilled; the dropdown then
        /// lists every tag again, since the cleared model has none selected.
        /// </summary>
        public async Task ResetAsync()
        {
            TypeHelper.ResetToDefaults(Model);
            await _tagsTable.Reload(true);
            await FillTagsDropDown();
        }

        /// <summary>
        /// Target for "SaveAndExit" and "Cancel"; the nullable return is checked before navigating.
        /// </summary>
        private string? RedirectUrl()
        {
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index);
        }
        /// <summary>
        /// Shared by both save buttons: it validates, sends an update or a create, and then either
        /// navigates away or shows a success toast, depending on actionType.
        /// </summary>
        private async Task OnUpdateClick(ActionType actionType)
        {
            try
            {
                if (await _form!.Validate())
                {
                    // Set only after validation passes, so a form with errors never shows a
                    // loading button.
                    _actionType = actionType;

                    try
                    {
                        await using (await JsHelper.ShowSpinner(JS))
                        {
                            // A positive MailboxPlanId marks an existing plan to update. Example:
                            // an id of 0 takes the create branch, and the form is then cleared.
                            if (Model.MailboxPlanId > 0)
                            {
                                await RetentionPolicyController.UpdateRetentionPolicy(null, Model);
                                await OnSave.InvokeAsync();
                            }
                            else
                            {
                                await RetentionPolicyController.AddRetentionPolicy(null, Model);
                                await OnSave.InvokeAsync();

                                // Only a create clears the model, so the next policy starts blank;
                                // after an update the saved values stay in the form.
                                await ResetAsync();
                            }

                            // SaveAndExit leaves the page without a success toast; Save stays on
                            // the page and shows one. If RedirectUrl returns null, SaveAndExit
                            // neither navigates nor shows a toast.
                            if (actionType == ActionType.SaveAndExit)
                            {
                                var url = RedirectUrl();

                                if (url != null)
                                {
                                    NavigationManager.NavigateTo(url);
                                }
                            }
                            else
                            {
                                await JsHelper.ToastSuccess(JS);
                            }
                        }
                    }
                    finally
                    {
                        _actionType = ActionType.None;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from validation, the controller and the parent's OnSave handler
                // alike, and shows them as an error toast.
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        #endregion

    }
}
