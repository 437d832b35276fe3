/*
 * Edits the parameters of the website-pointers check task. SetParameters loads only the mail
 * recipient from the stored parameters, while the user id comes from the shared menu defaults
 * during initialization, and GetParameters returns both as keyed entries.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
  public partial class CheckWebSitePointers : ScheduleTaskBase
  {
    public override string TaskId { get; } = "SCHEDULE_TASK_CHECK_WEBSITE_POINTERS";

    private const string MailTo = "MAIL_TO";
    private const string UserId = "USER_ID";

    private string _mailTo;
    private int _userId;

    [Inject] private MenuSingleton Menu { get; set; }
    

    protected override async Task OnInitializedAsync()
    {
      var defaults = await Menu.Defaults.Value;

      // A missing default user id becomes 0, and GetParameters then sends that 0 as USER_ID.
      _userId = defaults.UserId ?? 0;

      await base.OnInitializedAsync();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
      base.SetParameters(parameters);

      // USER_ID is not read back here, so a loaded value never overrides the default user id.
      _mailTo = SetStringParameter(MailTo);

      StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
      var mailTo = GetParameter(_mailTo, MailTo);
      var userId = GetParameter(_userId, UserId);

      return new[]
      {
        mailTo,
        userId
      };
    }
  }
}
