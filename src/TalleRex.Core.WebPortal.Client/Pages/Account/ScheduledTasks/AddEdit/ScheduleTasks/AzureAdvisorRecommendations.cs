/*
 * Edits the parameters of the Azure Advisor recommendations scheduled task: one notification email
 * address and two checkboxes for admin mode and customer mode. SetParameters reads the three
 * values from the incoming parameters by key and then re-renders. GetParameters writes the current
 * field values back under the same keys, in the fixed order email, admin mode, customer mode. No
 * lookup data is loaded, so the synchronous SetParameters is overridden instead of
 * SetParametersAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public class AzureAdvisorRecommendations : ScheduleTaskBase
    {
        [Inject]
        private IStringLocalizer<AzureAdvisorRecommendations> L { get; set; }

        public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_ADVISOR_RECOMMENDATIONS";
        public override bool AllowSetParrametersForNewSchedule => true;

        private const string AdminModeParameter = "ADMIN_MODE";
        private const string CustomerModeParameter = "CUSTOMER_MODE";

        /// <summary>
        /// This is the same EMAIL_ADDRESS_TO_NOTIFY key that the asset disposition task uses, held
        /// here under the name EmailAddressesParameter.
        /// </summary>
        private const string EmailAddressesParameter = "EMAIL_ADDRESS_TO_NOTIFY";

        /// <summary>
        /// These fields are bound two-way to the controls below and copied into parameters by
        /// GetParameters. They keep their default values, null and false, until SetParameters runs.
        /// </summary>
        private string _emailAddressToNotify;
        private bool _isAdminModeOn;
        private bool _isCustomerModeOn;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<EditorWithLabel>(0);
            __builder.AddComponentParameter(1, "Label", (string)L["EmailAddressToNotify"]);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TextInput<string>>(3);
                __builder2.AddComponentParameter(4, "Value", _emailAddressToNotify);
                __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => { _emailAddressToNotify = __value; }));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(6, "\r\n\r\n");
            __builder.OpenComponent<FormGroup>(7);
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<CheckBox>(9);
                __builder2.AddComponentParameter(10, "Label", (string)L["Admin Mode Enabled"]);
                __builder2.AddComponentParameter(11, "Checked", _isAdminModeOn);
                // Each checkbox writes only its own field, so the two modes are independent and
                // both can be on at the same time.
                __builder2.AddComponentParameter(12, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => { _isAdminModeOn = __value; }));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(13, "\r\n");
            __builder.OpenComponent<FormGroup>(14);
            __builder.AddAttribute(15, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<CheckBox>(16);
                __builder2.AddComponentParameter(17, "Label", (string)L["Customer Mode Enabled"]);
                __builder2.AddComponentParameter(18, "Checked", _isCustomerModeOn);
                __builder2.AddComponentParameter(19, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => { _isCustomerModeOn = __value; }));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }

        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base call comes first. The Set...Parameter helpers below take only a key, so
            // they read from parameters the base class has received.
            base.SetParameters(parameters);

            _emailAddressToNotify = SetStringParameter(EmailAddressesParameter);

            _isAdminModeOn = SetBooleanParameter(AdminModeParameter);
            _isCustomerModeOn = SetBooleanParameter(CustomerModeParameter);

            // Re-renders so that the text input and both checkboxes show the loaded values.
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // Builds one parameter per field, each under the key SetParameters reads it from, so
            // saved values load back into the same controls.
            var param1 = GetParameter(_emailAddressToNotify, EmailAddressesParameter);
            var param2 = GetParameter(_isAdminModeOn, AdminModeParameter);
            var param3 = GetParameter(_isCustomerModeOn, CustomerModeParameter);
            return new[] { param1, param2, param3 };
        }
    }
}
