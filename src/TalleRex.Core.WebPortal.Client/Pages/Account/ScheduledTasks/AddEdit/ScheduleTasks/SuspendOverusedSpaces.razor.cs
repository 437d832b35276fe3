/*
 * Backs an editor for a scheduled task's settings: checks for overused disk space and bandwidth, a
 * warning e-mail, and a suspension step with its own e-mail. SetParameters reads each setting by
 * its string key from the incoming parameter array into a private field, and GetParameters turns
 * those fields back into a new array under the same keys. The fields are the shared state between
 * the two calls, so values loaded by SetParameters and edited in between are what GetParameters
 * returns. A setting only round-trips if the same key constant is used on both sides.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public partial class SuspendOverusedSpaces : ScheduleTaskBase
    {
        /// <summary>
        /// Each constant is the key of one setting in the parameter array. The same constant reads
        /// the value in SetParameters and writes it in GetParameters, so changing one changes which
        /// stored parameter its field maps to.
        /// </summary>
        private const string DiskSpaceOverused = "DISKSPACE_OVERUSED";
        private const string BandwidthOverused = "BANDWIDTH_OVERUSED";

        /// <summary>
        /// Warning-email group. Its usage threshold is held as an integer; the rest are flags and
        /// strings.
        /// </summary>
        private const string SendWarningEmail = "SEND_WARNING_EMAIL";
        private const string WarningUsageThreshold = "WARNING_USAGE_THRESHOLD";
        private const string SendWarningEmailToReseller = "SEND_WARNING_EMAIL_TO_RESELLER";
        private const string WarningMailFrom = "WARNING_MAIL_FROM";
        private const string WarningMailBcc = "WARNING_MAIL_BCC";
        private const string WarningMailSubject = "WARNING_MAIL_SUBJECT";
        private const string WarningMailBody = "WARNING_MAIL_BODY";

        /// <summary>
        /// The suspension group follows the warning group and adds the SUSPEND_OVERUSED flag, for 8
        /// keys against 7.
        /// </summary>
        private const string SendSuspensionEmail = "SEND_SUSPENSION_EMAIL";
        private const string SuspensionUsageThreshold = "SUSPENSION_USAGE_THRESHOLD";
        private const string SendSuspensionEmailToReseller = "SEND_SUSPENSION_EMAIL_TO_RESELLER";
        private const string SuspendOverused = "SUSPEND_OVERUSED";
        private const string SuspensionMailFrom = "SUSPENSION_MAIL_FROM";
        private const string SuspensionMailBcc = "SUSPENSION_MAIL_BCC";
        private const string SuspensionMailSubject = "SUSPENSION_MAIL_SUBJECT";
        private const string SuspensionMailBody = "SUSPENSION_MAIL_BODY";

        /// <summary>
        /// Identifies the task that these parameters belong to.
        /// </summary>
        public override string TaskId { get; } = "SCHEDULE_TASK_SUSPEND_PACKAGES";
        public override bool AllowSetParrametersForNewSchedule { get; } = true;

        /// <summary>
        /// Each field holds the editable value for the key with the matching name. The values
        /// persist from a SetParameters load until a GetParameters save.
        /// </summary>
        private bool _diskSpaceOverused;
        private bool _bandwidthOverused;

        private bool _sendWarningEmail;
        private int _warningUsageThreshold;
        private bool _sendWarningEmailToReseller;
        private string _warningMailFrom;
        private string _warningMailBcc;
        private string _warningMailSubject;
        private string _warningMailBody;

        private bool _sendSuspensionEmail;
        private int _suspensionUsageThreshold;
        private bool _sendSuspensionEmailToReseller;
        private bool _suspendOverused;
        private string _suspensionMailFrom;
        private string _suspensionMailBcc;
        private string _suspensionMailSubject;
        private string _suspensionMailBody;

        public override void SetParameters(Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base handling runs first, before this class reads its own keys from the array.
            base.SetParameters(parameters);

            // Booleans, integers and strings are read with separate base helpers. A key must be
            // read with the helper that matches its field's type.
            _diskSpaceOverused = SetBooleanParameter(DiskSpaceOverused);
            _bandwidthOverused = SetBooleanParameter(BandwidthOverused);

            _sendWarningEmail = SetBooleanParameter(SendWarningEmail);
            _warningUsageThreshold = SetIntegerParameter(WarningUsageThreshold);
            _sendWarningEmailToReseller = SetBooleanParameter(SendWarningEmailToReseller);
            _warningMailFrom = SetStringParameter(WarningMailFrom);
            _warningMailBcc = SetStringParameter(WarningMailBcc);
            _warningMailSubject = SetStringParameter(WarningMailSubject);
            _warningMailBody = SetStringParameter(WarningMailBody);

            _sendSuspensionEmail = SetBooleanParameter(SendSuspensionEmail);
            _suspensionUsageThreshold = SetIntegerParameter(SuspensionUsageThreshold);
            _sendSuspensionEmailToReseller = SetBooleanParameter(SendSuspensionEmailToReseller);
            _suspendOverused = SetBooleanParameter(SuspendOverused);
            _suspensionMailFrom = SetStringParameter(SuspensionMailFrom);
            _suspensionMailBcc = SetStringParameter(SuspensionMailBcc);
            _suspensionMailSubject = SetStringParameter(SuspensionMailSubject);
            _suspensionMailBody = SetStringParameter(SuspensionMailBody);

            // StateHasChanged asks Blazor to re-render the component so the freshly loaded values
            // show in the form.
            StateHasChanged();
        }

        /// <summary>
        /// Builds the parameter array from the current field values, one entry per key. The
        /// GetParameter overload is picked by the field's type: bool, int or string.
        /// </summary>
        public override Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var diskSpaceOverused = GetParameter(_diskSpaceOverused, DiskSpaceOverused);
            var bandwidthOverused = GetParameter(_bandwidthOverused, BandwidthOverused);

            var sendWarningEmail = GetParameter(_sendWarningEmail, SendWarningEmail);
            var warningUsageThreshold = GetParameter(_warningUsageThreshold, WarningUsageThreshold);
            var sendWarningEmailToReseller = GetParameter(_sendWarningEmailToReseller, SendWarningEmailToReseller);
            var warningMailFrom = GetParameter(_warningMailFrom, WarningMailFrom);
            var warningMailBcc = GetParameter(_warningMailBcc, WarningMailBcc);
            var warningMailSubject = GetParameter(_warningMailSubject, WarningMailSubject);
            var warningMailBody = GetParameter(_warningMailBody, WarningMailBody);

            var sendSuspensionEmail = GetParameter(_sendSuspensionEmail, SendSuspensionEmail);
            var suspensionUsageThreshold = GetParameter(_suspensionUsageThreshold, SuspensionUsageThreshold);
            var sendSuspensionEmailToReseller = GetParameter(_sendSuspensionEmailToReseller, SendSuspensionEmailToReseller);
            var suspendOverused = GetParameter(_suspendOverused, SuspendOverused);
            var suspensionMailFrom = GetParameter(_suspensionMailFrom, SuspensionMailFrom);
            var suspensionMailBcc = GetParameter(_suspensionMailBcc, SuspensionMailBcc);
            var suspensionMailSubject = GetParameter(_suspensionMailSubject, SuspensionMailSubject);
            var suspensionMailBody = GetParameter(_suspensionMailBody, SuspensionMailBody);

            // The array holds 17 entries: 2 overuse flags, 7 warning settings and 8 suspension
            // settings. A setting left out of this list is not returned, even if SetParameters
            // loaded it. Adding a setting therefore needs a constant, a field, a read in
            // SetParameters and an entry here.
            return new Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]
                   {
                       diskSpaceOverused, bandwidthOverused,
                       sendWarningEmail, warningUsageThreshold, sendWarningEmailToReseller, warningMailFrom, warningMailBcc, warningMailSubject, warningMailBody,
                       sendSuspensionEmail, suspensionUsageThreshold, sendSuspensionEmailToReseller, suspendOverused, suspensionMailFrom, suspensionMailBcc, suspensionMailSubject, suspensionMailBody
                   };
        }
    }
}
