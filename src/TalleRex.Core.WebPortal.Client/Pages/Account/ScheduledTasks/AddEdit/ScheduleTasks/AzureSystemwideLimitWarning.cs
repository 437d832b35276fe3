/*
 * Edits the Azure systemwide limit warning task through one text box for admin email addresses.
 * The value is stored under ADMIN_EMAIL_ADDRESSES_TO_NOTIFY, the same key the invoice task uses
 * for its admin list. SetParameters loads the value and re-renders, and GetParameters returns it
 * as the only parameter.
 */
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <inheritdoc />
public class AzureSystemwideLimitWarning : ScheduleTaskBase
{
        private const string AdminEmailAddressesToNotify = "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY";
        /// <summary>
        /// Holds null until SetParameters assigns it; the text box writes every edit straight back
        /// here.
        /// </summary>
        private string _emails = null!;

        /// <inheritdoc />
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
            // The label key is the literal "Emails", which differs from the stored key.
            __builder.AddComponentParameter(1, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzureSystemwideLimitWarning>(this, "Emails", (string?)null)));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
                                          __builder2.AddComponentParameter(4, "Value", (object?)_emails);
                                          __builder2.AddComponentParameter(5, "ValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emails = __value, _emails)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
        }

        /// <inheritdoc />
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            base.SetParameters(parameters);

            // Reads after the base call, then re-renders so the text box shows the stored list.
            _emails = SetStringParameter(AdminEmailAddressesToNotify);
            StateHasChanged();
        }

        /// <inheritdoc />
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            // Returns a single parameter, so the result holds only the email list.
            var emails = GetParameter(_emails, AdminEmailAddressesToNotify);
            return [emails];
        }
        
        /// <inheritdoc />
        public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_CHECK_SYSTEMWIDE_LIMIT_WARNING_PERCENTAGE";
}
