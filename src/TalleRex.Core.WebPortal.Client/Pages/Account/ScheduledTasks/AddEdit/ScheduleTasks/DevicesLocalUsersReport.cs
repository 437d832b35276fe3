/*
 * Renders one labeled text box for the email address to notify and converts that value to and from
 * the scheduled task's parameter array. SetParameters loads the stored value into a private field
 * and asks for a re-render. Edits in the text box write back into the same field through
 * ValueChanged, and GetParameters packages the field's current value under the same key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public class DevicesLocalUsersReport : ScheduleTaskBase
    {
        /// <summary>
        /// Key that links the field to its parameter entry; both SetParameters and GetParameters
        /// use it, so changing it affects loading and saving alike.
        /// </summary>
        private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
        private string _emailAddressToNotify;

        public override string TaskId { get; } = "SCHEDULE_TASK_DEVICES_LOCAL_USERS_REPORT";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<DevicesLocalUsersReport>(this, "EmailAddressToNotify", null));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<TextInput<string>>(3);
                childBuilder.AddComponentParameter(4, "Value", _emailAddressToNotify);
                childBuilder.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);

            _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);

            // The field is set outside Blazor's parameter flow, so this call makes the text box
            // re-render with the loaded value.
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var emailAddressToNotifyParameter = GetParameter(_emailAddressToNotify, EmailAddressToNotify);

            return new[] { emailAddressToNotifyParameter };
        }
    }
}
