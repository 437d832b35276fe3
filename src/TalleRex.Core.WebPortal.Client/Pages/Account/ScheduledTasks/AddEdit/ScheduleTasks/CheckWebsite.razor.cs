/*
 * Edits the parameters of the website check task: a URL with an optional username and password, a
 * mail recipient, and three optional response checks, each a boolean switch paired with its value.
 * SetParameters copies the stored values into the fields after the base call, StateHasChanged
 * refreshes the form, and GetParameters packs the fields back into ten keyed entries.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
  public partial class CheckWebsite : ScheduleTaskBase
  {
    public override string TaskId { get; } = "SCHEDULE_TASK_CHECK_WEBSITE";

    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    /// <summary>
    /// Each Use* key names a switch and the key after it names that switch's value; both keys are
    /// saved even when the switch is off.
    /// </summary>
    private const string UseResponseStatus = "USE_RESPONSE_STATUS";
    private const string ResponseStatus = "RESPONSE_STATUS";

    private const string UseResponseContain = "USE_RESPONSE_CONTAIN";
    private const string ResponseContain = "RESPONSE_CONTAIN";

    private const string UseResponseDoesntContain = "USE_RESPONSE_DOESNT_CONTAIN";
    private const string ResponseDoesntContain = "RESPONSE_DOESNT_CONTAIN";

    private const string URL = "URL";
    private const string Username = "USERNAME";
    private const string Password = "PASSWORD";
    private const string MailTo = "MAIL_TO";

    private bool _useResponseStatus;
    private string _responseStatus;

    private bool _useResponseContain;
    private string _responseContain;

    private bool _useResponseDoesntContain;
    private string _responseDoesntContain;

    private string _url;
    private string _username;
    private string _password;
    private string _mailTo;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
      // This runs first because the Set*Parameter helpers below take only a key, so they read from
      // what the base call received.
      base.SetParameters(parameters);

      _useResponseStatus = SetBooleanParameter(UseResponseStatus);
      _responseStatus = SetStringParameter(ResponseStatus);

      _useResponseContain = SetBooleanParameter(UseResponseContain);
      _responseContain = SetStringParameter(ResponseContain);

      _useResponseDoesntContain = SetBooleanParameter(UseResponseDoesntContain);
      _responseDoesntContain = SetStringParameter(ResponseDoesntContain);

      _url = SetStringParameter(URL);
      _username = SetStringParameter(Username);
      _password = SetStringParameter(Password);
      _mailTo = SetStringParameter(MailTo);

      // The fields are plain fields, not component parameters, so the component is told to
      // re-render after they change.
      StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
      var useResponseStatus = GetParameter(_useResponseStatus, UseResponseStatus);
      var responseStatus = GetParameter(_responseStatus, ResponseStatus);

      var useResponseContain = GetParameter(_useResponseContain, UseResponseContain);
      var responseContain = GetParameter(_responseContain, ResponseContain);

      var useResponseDoesntContain = GetParameter(_useResponseDoesntContain, UseResponseDoesntContain);
      var responseDoesntContain = GetParameter(_responseDoesntContain, ResponseDoesntContain);

      var url = GetParameter(_url, URL);
      var username = GetParameter(_username, Username);
      var password = GetParameter(_password, Password);
      var mailTo = GetParameter(_mailTo, MailTo);

      // The order here follows the field groups, and all ten entries are returned whatever the
      // switches hold, so a value entered while its switch is off is still kept.
      return new[]
      {
        useResponseStatus,
        responseStatus,
        
        useResponseContain,
        responseContain,
        
        useResponseDoesntContain,
        responseDoesntContain,
        
        url,
        username,
        password,
        mailTo
      };
    }
  }
}
