/*
 * Edits the Azure plan utilization records update task. It shows a text box for the email
 * addresses to notify, checkboxes for notifying on failure and on success, and a dropdown choosing
 * algorithm version 1 or 2. Each control is bound to a private field; SetParameters fills all four
 * fields from the stored parameters by key and re-renders, and GetParameters returns them in the
 * fixed order emails, fail flag, success flag, version. Until SetParameters runs, both flags are
 * on, the version is 1 and the email is null.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <inheritdoc />
public class AzurePlanUtilizationRecordsUpdate : ScheduleTaskBase
{
        /// <summary>
        /// Each key pairs one field with its stored parameter in both SetParameters and
        /// GetParameters. The constant names also serve, through nameof, as label keys for the
        /// checkboxes and the dropdown.
        /// </summary>
        private const string EmailAddressesToNotify = "EMAIL_ADDRESSES_TO_NOTIFY";
        private const string NotifyOnFail = "NOTIFY_ON_FAIL";
        private const string NotifyOnSuccess = "NOTIFY_ON_SUCCESS";
        private const string AlgorithmVersion = "ALGO_VERSION";

        /// <summary>
        /// Declared non-null with null!, but it holds null until SetParameters assigns it.
        /// </summary>
        private string _email = null!;
        private bool _notifyOnFail = true;
        private bool _notifyOnSuccess = true;
        /// <summary>
        /// Starts at 1, the first dropdown entry, so the V1API choice is shown before stored values
        /// load.
        /// </summary>
        private int _algorithmVersion = 1;

        /// <summary>
        /// Expression-bodied, so each access builds a new two-item array and localizes both labels
        /// again. The values 1 and 2 are what get stored as the version.
        /// </summary>
        private DropdownItem<int>[] _algorithmVersions =>
        [
            new(1, LocalizationHelper.Localize<AzurePlanUtilizationRecordsUpdate>(this, "V1API")),
            new(2, LocalizationHelper.Localize<AzurePlanUtilizationRecordsUpdate>(this, "V2API"))
        ];
        
        /// <inheritdoc />
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
            // The label key is the literal "Email", while the stored key is
            // EMAIL_ADDRESSES_TO_NOTIFY.
            __builder.AddComponentParameter(1, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzurePlanUtilizationRecordsUpdate>(this, "Email", (string?)null)));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
                                          __builder2.AddComponentParameter(4, "Value", (object?)_email);
                                          __builder2.AddComponentParameter(5, "ValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _email = __value, _email)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
            // Blank-line markup separates the four form groups.
            __builder.AddMarkupContent(6, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(7);
            __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<CheckBox>(9);
                                          // nameof gives the keys "NotifyOnFail" and
                                          // "NotifyOnSuccess" for the two checkbox labels, not the
                                          // stored keys.
                                          __builder2.AddComponentParameter(10, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzurePlanUtilizationRecordsUpdate>(this, nameof(NotifyOnFail), (string?)null)));
                                          __builder2.AddComponentParameter(11, "Checked", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_notifyOnFail));
                                          // Each checkbox writes its state straight into its own
                                          // flag, so GetParameters sees the latest click.
                                          __builder2.AddComponentParameter(12, "CheckedChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyOnFail = __value, _notifyOnFail)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(13, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(14);
            __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<CheckBox>(16);
                                          __builder2.AddComponentParameter(17, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzurePlanUtilizationRecordsUpdate>(this, nameof(NotifyOnSuccess), (string?)null)));
                                          __builder2.AddComponentParameter(18, "Checked", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_notifyOnSuccess));
                                          __builder2.AddComponentParameter(19, "CheckedChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyOnSuccess = __value, _notifyOnSuccess)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(20, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(21);
            __builder.AddComponentParameter(22, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzurePlanUtilizationRecordsUpdate>(this, nameof(AlgorithmVersion), (string?)null)));
            __builder.AddComponentParameter(23, "LabelClass", (object?)"form-label d-block");
            __builder.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<DropdownSelector<int>>(25);
                                          __builder2.AddComponentParameter(26, "Class", (object?)"styled-as-input");
                                          // Unlike the organization dropdown of the invoice task,
                                          // no AllowClear, Multiple or ShowSearch values are
                                          // passed, so the selector's own defaults apply.
                                          __builder2.AddComponentParameter(27, "Items", (object?)((IEnumerable<DropdownItem<int>>)_algorithmVersions).ToDropdownSelectorItems<int>());
                                          __builder2.AddComponentParameter(28, "SelectedValue", (object?)_algorithmVersion);
                                          // The selected version is written back into the field
                                          // that GetParameters returns.
                                          __builder2.AddComponentParameter(29, "SelectedValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _algorithmVersion = __value, _algorithmVersion)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
        }
        
        /// <inheritdoc />
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base parameters are set first, then the four keyed reads run. StateHasChanged
            // afterwards re-renders so the controls show the loaded values.
            base.SetParameters(parameters);

            _email = SetStringParameter(EmailAddressesToNotify);
            _notifyOnFail = SetBooleanParameter(NotifyOnFail);
            _notifyOnSuccess = SetBooleanParameter(NotifyOnSuccess);
            _algorithmVersion = SetIntegerParameter(AlgorithmVersion);
            
            StateHasChanged();
        }

        /// <inheritdoc />
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // Every field is returned even when unchanged, so the result always has exactly four
            // entries, one per key.
            var emailAddresses = GetParameter(_email, EmailAddressesToNotify);
            var notifyOnFail = GetParameter(_notifyOnFail, NotifyOnFail);
            var notifyOnSuccess = GetParameter(_notifyOnSuccess, NotifyOnSuccess);
            var algorithmVersion = GetParameter(_algorithmVersion, AlgorithmVersion);

            return [emailAddresses, notifyOnFail, notifyOnSuccess, algorithmVersion];
        }

        
        /// <inheritdoc />
        public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_PLAN_UTILIZATION_RECORDS_UPDATE";
}
