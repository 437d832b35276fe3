/*
 * Edits SmarterStats service settings: initialization loads statistics servers for a dropdown and
 * turns the model's stored log format and time zone id into enum fields, and GetSettingsDictionary
 * writes those fields back into the model before the base class builds the dictionary.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("SmarterStats")]
public partial class SmarterStatsSettings
  : BaseServiceSettingsComponent<SmarterStatsSettingsUi>
{
  private List<DropdownItem<int>> _services;
  private LogFormat? _logFormat;
  private Timezone? _timezone;

  protected override async Task OnInitializedAsync()
  {
    try
    {
      await base.OnInitializedAsync();
      _services = (await ServiceController.GetStatisticsServersForDropdown(ServiceId)).GetDropdownItems();
      // A missing or unparseable log format falls back to the enum's zero value.
      _logFormat = (LogFormat)(Enum.TryParse<LogFormat>(Model.LogFormat, out var result) ? result : 0);
      // A time zone id of zero is treated as unset and replaced by 27.
      _timezone = (Timezone)(Model.TimeZoneId == 0 ? 27 : Model.TimeZoneId);
    }
    catch(Exception exception)
    {
      // Failures, including in base initialization, become a toast rather than an exception, so
      // later fields may stay unset.
      await JsRuntime.ToastError(exception);
    }
  }

  public override async Task<Dictionary<string, string>> GetSettingsDictionary()
  {
    Model.LogFormat = _logFormat.ToString();
    // A null time zone leaves the model's existing id unchanged.
    if(_timezone is not null)
      Model.TimeZoneId = (int)_timezone;

    return await base.GetSettingsDictionary();
  }
}
