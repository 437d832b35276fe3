/*
 * Edits the Azure expired guest user removal task through one text box for the address to notify,
 * stored under the singular key EMAIL_ADDRESS_TO_NOTIFY. SetParameters loads that value and
 * re-renders, and GetParameters returns it as the only parameter.
 */
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <inheritdoc />
public class AzureRemoveExpiredGuestUsers : ScheduleTaskBase
{
        private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
        /// <summary>
        /// Holds null until SetParameters runs, despite the null! initializer; the text box is
        /// two-way bound to it.
        /// </summary>
        private string _email = null!;

        /// <inheritdoc />
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
            // The label key is the literal "Email", the same wording the plan utilization task
            // uses but looked up under this class.
            __builder.AddComponentParameter(1, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzureRemoveExpiredGuestUsers>(this, "Email", (string?)null)));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
                                          __builder2.AddComponentParameter(4, "Value", (object?)_email);
                                          __builder2.AddComponentParameter(5, "ValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _email = __value, _email)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
        }
        
        /// <inheritdoc />
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);

            // StateHasChanged after the read makes the text box show the stored address.
            _email = SetStringParameter(EmailAddressToNotify);
            StateHasChanged();
        }

        /// <inheritdoc />
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // The one-element array means only this key is returned for the task.
            var email = GetParameter(_email, EmailAddressToNotify);
            return [email];
        }
        
        /// <inheritdoc />
        public override string TaskId { get; } = "SCHEDULE_TASK_REMOVE_EXPIRED_GUEST_USERS";
}
