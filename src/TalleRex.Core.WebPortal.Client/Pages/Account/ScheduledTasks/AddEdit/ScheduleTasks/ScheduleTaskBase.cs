/*
 * Base for the per-task parameter editors. SetParameters keeps a copy of the stored parameters,
 * and the Set*Parameter helpers find one by ParameterId, prefer its ParameterValue over its
 * DefaultValue and parse it with the invariant culture. The GetParameter overloads turn typed
 * values back into invariant strings. SetParameters must run before any helper; until then every
 * lookup finds nothing and the helpers return their fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public abstract class ScheduleTaskBase : ComponentBase, IScheduleTaskBase
{
    private List<ScheduleTaskParameterInfoUi>? input;

    public abstract string TaskId { get; }
    public abstract ScheduleTaskParameterInfoUi[] GetParameters();

    protected int[] NotificationGroupIds { get; set; } = []; 

    public virtual string[] TaskIds => [TaskId];
    public virtual bool AllowSetParrametersForNewSchedule => false;

    public virtual ScheduleTypeUi? ForcedScheduleType => null;

    /// <summary>
    /// Returns the first parameter whose ParameterId matches, or null when none matches or nothing
    /// has been set yet.
    /// </summary>
    protected ScheduleTaskParameterInfoUi? FindParameterById(string taskId)
    {
        return input?.Find(param => param.ParameterId == taskId);
    }

    public virtual async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await Task.CompletedTask;
        // SetParameters is virtual, so an override of it also runs when callers use this async
        // entry point.
        SetParameters(parameters); 
    }

    public virtual void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Copies the array into a new list, so later changes to the caller's array do not affect
        // lookups.
        input = new List<ScheduleTaskParameterInfoUi>(parameters);
    }
    
    protected bool SetBooleanParameter(string parameterName)
    {
        var param = FindParameterById(parameterName);
        if (!string.IsNullOrEmpty(param?.ParameterValue))
            return Convert.ToBoolean(param.ParameterValue, CultureInfo.InvariantCulture);
        
        // Only a missing parameter or a null default falls back to "false". Convert.ToBoolean
        // accepts "True" or "False" in any case and throws FormatException on other text.
        return Convert.ToBoolean(param?.DefaultValue ?? "false", CultureInfo.InvariantCulture);
    }

    protected string SetStringParameter(string parameterName)
    {
        var param = FindParameterById(parameterName);
        if (!string.IsNullOrEmpty(param?.ParameterValue))
            return param.ParameterValue;
        
        return param?.DefaultValue ?? string.Empty;
    }
    
    protected int SetIntegerParameter(string parameterName)
    {
        var param = FindParameterById(parameterName);
        // An empty or missing default becomes "0": value "" with default "5" gives 5, and an
        // absent parameter gives 0. int.Parse throws on text that is not numeric or is out of
        // range.
        var defaultValue = string.IsNullOrEmpty(param?.DefaultValue) ? "0" : param.DefaultValue;
        
        if (!string.IsNullOrEmpty(param?.ParameterValue))
            return int.Parse(param.ParameterValue, CultureInfo.InvariantCulture);
        
        return int.Parse(defaultValue!, CultureInfo.InvariantCulture);
    }
    
    protected DateTime? SetDateTimeParameter(string parameterName, bool fromUtc, DateTime? defaultValue = null)
    {
        var param = FindParameterById(parameterName);
        var parameterValueOrDefault = !string.IsNullOrEmpty(param?.ParameterValue) ? param.ParameterValue : param?.DefaultValue;
        
        if (string.IsNullOrEmpty(parameterValueOrDefault))
            return defaultValue;
        
        // RoundtripKind keeps the zone marker, so text ending in Z, as the "u" format writes it,
        // parses as Utc. Text without an offset stays Unspecified and is returned unchanged.
        var date = DateTime.Parse(parameterValueOrDefault, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        // Convert a UTC time back to the local time zone so it displays correctly in the local-time-based `<input type="datetime-local">`
        if (date.Kind == DateTimeKind.Utc)
            return date.ToLocalTime();

        return date;
    }
    
    protected static ScheduleTaskParameterInfoUi GetParameter(string value, string parameterName)
    {
        return new ScheduleTaskParameterInfoUi
        {
            ParameterId = parameterName,
            ParameterValue = value ?? string.Empty,
        };
    }
    

    protected static ScheduleTaskParameterInfoUi GetParameter(bool value, string parameterName) =>
        GetParameter(value.ToString(CultureInfo.InvariantCulture), parameterName);
    
    protected static ScheduleTaskParameterInfoUi GetParameter(int value, string parameterName) =>
        GetParameter(value.ToString(CultureInfo.InvariantCulture), parameterName);
    
    protected static ScheduleTaskParameterInfoUi GetParameter(DateTime? value, string parameterName, bool toUtc)
    {
        // With toUtc, the value is converted to UTC and written in the "u" format, whose trailing
        // Z lets SetDateTimeParameter turn it back into local time. Without toUtc, no zone is
        // written. A null date becomes an empty string.
        var format = toUtc ? "u" : "yyyy-MM-dd HH:mm:ss";
        var utcValue = toUtc ? value?.ToUniversalTime() : value;
        return GetParameter(utcValue?.ToString(format, CultureInfo.InvariantCulture), parameterName);
    }

    public virtual bool Validate() 
    {
        return true;
    }

    public int[] GetNotificationGroupIds()
    {
        return NotificationGroupIds;
    }

    public void SetNotificationGroupIds(int[] notificationGroupIds)
    {
        // Keeps the caller's array reference, then re-renders.
        NotificationGroupIds = notificationGroupIds;
        StateHasChanged();
    }
}
