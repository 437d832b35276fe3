/*
 * Models for a scheduled query alert rule. Properties hold criteria and actions, criteria hold an
 * allOf array of conditions, and each condition may carry failing-period settings and dimension
 * filters. Members marked NullValueHandling.Ignore are left out of the written JSON when null.
 * Under default serializer settings, other members are written even when null, false or zero.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;

public class ScheduledQueryRuleProperties
{
    [JsonProperty("displayName")]
    public string DisplayName { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("severity")]
    public int Severity { get; set; }

    [JsonProperty("enabled")]
    public bool Enabled { get; set; }

    /// <summary>
    /// Resource ids the rule targets. ScheduledQueryRuleResource treats a single workspace id here
    /// as marking a workspace log alert.
    /// </summary>
    [JsonProperty("scopes")]
    public string[] Scopes { get; set; }

    /// <summary>
    /// EvaluationFrequency, WindowSize and MuteActionsDuration pass through as strings, with no
    /// duration parsing here.
    /// </summary>
    [JsonProperty("evaluationFrequency")]
    public string EvaluationFrequency { get; set; }

    [JsonProperty("windowSize")]
    public string WindowSize { get; set; }

    [JsonProperty("autoMitigate")]
    public bool AutoMitigate { get; set; }

    [JsonProperty("muteActionsDuration")]
    public string MuteActionsDuration { get; set; }

    [JsonProperty("skipQueryValidation")]
    public bool SkipQueryValidation { get; set; }

    [JsonProperty("checkWorkspaceAlertsStorageConfigured")]
    public bool CheckWorkspaceAlertsStorageConfigured { get; set; }

    [JsonProperty("isWorkspaceAlert")]
    public bool IsWorkspaceAlert { get; set; }

    [JsonProperty("criteria")]
    public ScheduledQueryRuleCriteria Criteria { get; set; }

    [JsonProperty("actions")]
    public ScheduledQueryRuleActions Actions { get; set; }
}

public class ScheduledQueryRuleCriteria
{
    [JsonProperty("allOf")]
    public ScheduledQueryRuleCondition[] AllOf { get; set; }
}

public class ScheduledQueryRuleCondition
{
    [JsonProperty("query")]
    public string Query { get; set; }

    [JsonProperty("timeAggregation")]
    public string TimeAggregation { get; set; }

    /// <summary>
    /// Omitted from the output when null rather than written as null.
    /// </summary>
    [JsonProperty("metricMeasureColumn", NullValueHandling = NullValueHandling.Ignore)]
    public string MetricMeasureColumn { get; set; }

    [JsonProperty("operator")]
    public string Operator { get; set; }

    /// <summary>
    /// A double with no nullable form, so an unset threshold is written as 0.
    /// </summary>
    [JsonProperty("threshold")]
    public double Threshold { get; set; }

    /// <summary>
    /// Left out of the JSON when null, as are Dimensions.
    /// </summary>
    [JsonProperty("failingPeriods", NullValueHandling = NullValueHandling.Ignore)]
    public ScheduledQueryRuleFailingPeriods FailingPeriods { get; set; }

    [JsonProperty("dimensions", NullValueHandling = NullValueHandling.Ignore)]
    public ScheduledQueryRuleDimension[] Dimensions { get; set; }
}

public class ScheduledQueryRuleFailingPeriods
{
    [JsonProperty("numberOfEvaluationPeriods")]
    public int NumberOfEvaluationPeriods { get; set; }

    [JsonProperty("minFailingPeriodsToAlert")]
    public int MinFailingPeriodsToAlert { get; set; }
}

/// <summary>
/// One dimension filter: a column name, an operator string and the values it is compared against.
/// </summary>
public class ScheduledQueryRuleDimension
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("operator")]
    public string Operator { get; set; }

    [JsonProperty("values")]
    public string[] Values { get; set; }
}

/// <summary>
/// Action group ids are written whether null or not; CustomProperties is a string map left out when
/// null.
/// </summary>
public class ScheduledQueryRuleActions
{
    [JsonProperty("actionGroups")]
    public string[] ActionGroups { get; set; }

    [JsonProperty("customProperties", NullValueHandling = NullValueHandling.Ignore)]
    public Dictionary<string, string> CustomProperties { get; set; }
}
