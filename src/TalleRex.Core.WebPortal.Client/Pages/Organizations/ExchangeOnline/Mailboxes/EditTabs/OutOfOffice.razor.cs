/*
 * Loads a mailbox's out-of-office auto-reply settings into a form model, tracks whether replies
 * are on and whether a time window applies, and on submit folds those two flags back into one
 * auto-reply state before sending the model through SubmitAsync. PrepareData has to run before a
 * submit so that _model is set. A separate action copies the external reply text into the internal
 * one.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs
{
    public partial class OutOfOffice : EditBase
    {
        private enum MessageTab
        {
            External,
            Internal
        }

        private ExchangeOnlineOutOfOfficeUi _model = null!;

        /// <summary>
        /// True when the loaded state is Enabled or Scheduled; PopulateModel turns it back into a
        /// state on submit.
        /// </summary>
        private bool _outOfOfficeEnabled;

        private MessageTab _activeMessageTab;

        protected override Tabs? Tab => Tabs.OutOfOffice;

        protected override async Task PrepareData()
        {
            _model = await ExchangeOnlineMailboxController.GetMailboxOofSettings(OrgItemId, Name ?? string.Empty);
            _outOfOfficeEnabled = _model.AutoReplyState == MailboxOutOfOfficeState.Enabled ||
                                  _model.AutoReplyState == MailboxOutOfOfficeState.Scheduled;
            // This is computed before the default times below are filled in, so placeholder times
            // never make an unscheduled mailbox look scheduled.
            _model.TimeRangeEnabled = _model is
            {
                AutoReplyState: MailboxOutOfOfficeState.Scheduled, StartTime: not null, EndTime: not null
            };
            // When times are missing, start defaults to the current UTC time and end to one day
            // later, so the form always has both values.
            if (_model.StartTime is null || _model.StartTime is null)
            {
                _model.StartTime = DateTimeOffset.UtcNow.DateTime;
            }
            if (_model.EndTime is null || _model.EndTime is null)
            {
                var end = _model.EndTime ?? DateTimeOffset.UtcNow.AddDays(1).DateTime;
                _model.EndTime = end;
            }
        }

        private void PopulateModel()
        {
            if (_model is null)
            {
                return;
            }
            // For example, on with a time range gives Scheduled, on without one gives Enabled, and
            // off gives Disabled whatever the range says.
            _model.AutoReplyState = _outOfOfficeEnabled
                ? _model.TimeRangeEnabled ? MailboxOutOfOfficeState.Scheduled : MailboxOutOfOfficeState.Enabled
                : MailboxOutOfOfficeState.Disabled;
        }

        private Task HandleSubmit()
        {
            PopulateModel();
            if (_model is null)
            {
                return Task.CompletedTask;
            }
            // The submit delegate captures this local reference.
            var model = _model;
            return SubmitAsync(() => ExchangeOnlineMailboxController.SetMailboxOofSettings(OrgItemId, Name ?? string.Empty, model), null);
        }

        private async Task CopyExternalMessageToInternalMessage()
        {
            if (_model?.ExternalMessage is null)
            {
                return;
            }

            // This is only reached when an external message exists, and it replaces the internal
            // text instead of appending to it.
            _model.InternalMessage = _model.ExternalMessage;
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<OutOfOffice>(this, "CopyButtonSuccess", null), null, 5000);
        }
    }
}
