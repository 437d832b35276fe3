/*
 * Backs an editor form for a single retention policy tag: at initialization it fills two dropdowns
 * from enum values, and its button handlers validate the form, show a spinner, send the bound
 * Model to the controller and then raise OnSave. A tag with a positive TagId is updated in place,
 * while any other is added and the Model is then cleared to defaults. The _isCreating and
 * _actionType fields are set only while a request runs and are cleared in finally blocks. Failures
 * from validation or saving become error toasts rather than propagating.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalRetentionPolicyTags
{
    public partial class RetentionPolicyTagEditor : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IconsService IconsService { get; set; }
        [Inject] private IRetentionPolicyController RetentionPolicyController { get; set; }

        [Parameter] [EditorRequired] public RetentionPolicyTagUi Model { get; set; }
        /// <summary>
        /// Raised with no argument, so handlers receive null rather than a tag id.
        /// </summary>
        [Parameter] public EventCallback<int?> OnSave { get; set; }

        private enum ActionType
        {
            None,
            Save,
            SaveAndExit
        }

        private bool _isCreating;
        private const int DEFAULT_SELECT_TAG_OPTION = -1;
        private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form;
        private DropdownItem<int>[] _selectTagTypesList;
        private DropdownItem<int>[] _selectTagActionsList;
        /// <summary>
        /// Records which update button is running; it is None whenever no update request is in
        /// progress.
        /// </summary>
        private ActionType _actionType;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _selectTagTypesList = GetTagTypes();
                _selectTagActionsList = GetTagActions();

                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Builds one item per enum member, using its integer value as the item value and its
        /// localized name as the text, in the order Enum.GetValues returns. For example, a member
        /// whose value is 2 becomes an item with value 2.
        /// </summary>
        private DropdownItem<int>[] GetTagTypes()
        {
            return Enum.GetValues(typeof(ExchangeRetentionPolicyTagType))
                .Cast<ExchangeRetentionPolicyTagType>()
                .Select(x => new DropdownItem<int>((int) x, LocalizationHelper.Localize(x)))
                .ToArray();
        }

        private DropdownItem<int>[] GetTagActions()
        {
            return Enum.GetValues(typeof(ExchangeRetentionPolicyTagAction))
                .Cast<ExchangeRetentionPolicyTagAction>()
                .Select(x => new DropdownItem<int>((int) x, LocalizationHelper.Localize(x)))
                .ToArray();
        }

        /// <summary>
        /// Always adds a new tag, whatever TagId holds. When validation fails, nothing is sent and
        /// no toast is shown.
        /// </summary>
        private async Task OnAddNewClick()
        {
            try
            {
                var isValid = await _form.Validate();
                if (isValid)
                {
                    _isCreating = true;

                    try
                    {
                        // The spinner is disposed when this block ends, including when the
                        // controller call throws, and this happens before the flag is cleared.
                        await using var spinner = await JsHelper.ShowSpinner(JS);
                        await RetentionPolicyController.AddRetentionPolicyTag(null, Model);
                        await OnSave.InvokeAsync();
                        // Runs after OnSave, so the parent's handler still sees the filled Model
                        // before it is reset.
                        Reset();
                        await JsHelper.ToastSuccess(JS);
                    }
                    finally
                    {
                        _isCreating = false;
                    }
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        private void Reset()
        {
            // Clears the parameter object in place so the form shows a blank tag after an add. A
            // later parent render that passes the same object again keeps it blank.
            TypeHelper.ResetToDefaults(Model);
        }

        private string RedirectUrl()
        {
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index);
        }

        /// <summary>
        /// The Save and SaveAndExit buttons share this path and differ only in what follows a
        /// successful request.
        /// </summary>
        private async Task OnUpdateClick(ActionType actionType)
        {
            try
            {
                var isValid = await _form.Validate();
                if (isValid)
                {
                    _actionType = actionType;

                    try
                    {
                        await using var spinner = await JsHelper.ShowSpinner(JS);

                        // A TagId of zero or below is treated as a new tag, so this path also
                        // adds.
                        if (Model.TagId > 0)
                        {
                            await RetentionPolicyController.UpdateRetentionPolicyTag(null, Model);
                            await OnSave.InvokeAsync();
                        }
                        else
                        {
                            await RetentionPolicyController.AddRetentionPolicyTag(null, Model);
                            await OnSave.InvokeAsync();
                            Reset();
                        }

                        // When SaveAndExit is chosen, navigating away takes the place of the
                        // success toast.
                        if (actionType == ActionType.SaveAndExit)
                        {
                            NavigationManager.NavigateTo(RedirectUrl());
                        }
                        else
                        {
                            await JsHelper.ToastSuccess(JS);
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
                // Catches errors from validation as well as from saving; the spinner and
                // _actionType have already been reset by this point.
                await ErrorHelper.ToastError(JS, ex);
            }
        }
    }
}
