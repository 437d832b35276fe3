/*
 * Converts provider objects for Azure billing rate cards, Azure Monitor alert templates, metrics
 * and saved searches, and hosted Exchange accounts into the portal's UI DTOs, and converts a few
 * of them back. The Mapperly source generator writes the bodies of the partial methods from
 * matching member names, and the ignore and MapProperty attributes shape what it copies. Where the
 * two sides differ, a public wrapper returns null for a null source, calls a private generated
 * Core mapping, and then fills the targets that Core was told to ignore, passing each value
 * through Safe. The three ToAlertTemplateUi overloads pull their shared fields up from a nested
 * AlertTemplate. Helpers at the end parse semicolon-separated enum lists and trim trailing zeros
 * from decimals.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.HostedSolution;
using Riok.Mapperly.Abstractions;
using RateCard = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.RateCard;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.RateCard

	/// <summary>
	/// Builds a key/value entry for a rate card from its region and currency. For Region
	/// "westeurope" and Currency "EUR", Key becomes "westeurope/EUR" and Value becomes "westeurope
	/// / EUR". Name and NameLocalized are ignored by the Core mapping and are not set here, so they
	/// keep whatever KeyValueUi gives them on construction.
	/// </summary>
	public static KeyValueUi? ToKeyValueUi(this RateCard? source)
	{
		// The null check has to come first because target is dereferenced below. Core is only
		// reached with a non-null source.
		if (source is null) return null;
		// Core copies only the members that survive the ignore lists on ToKeyValueUiCore. Key and
		// Value are then written over it.
		var target = source.ToKeyValueUiCore();
		target.Value = Safe(() => source.Region + " / " + source.Currency);
		// Key differs from Value only in having no spaces around the slash.
		target.Key = Safe(() => source.Region + "/" + source.Currency);
		return target;
	}

	/// <summary>
	/// None of the meter, offer, id or tag members reach the UI entry. Listing them as ignored
	/// keeps the generator from reporting them as unmapped. The four target ignores mark members
	/// that the wrapper sets itself or leaves alone.
	/// </summary>
	[MapperIgnoreSource(nameof(RateCard.MeterCategory))]
	[MapperIgnoreSource(nameof(RateCard.MeterSubCategory))]
	[MapperIgnoreSource(nameof(RateCard.MeterDetails))]
	[MapperIgnoreSource(nameof(RateCard.MeterName))]
	[MapperIgnoreSource(nameof(RateCard.UnitOfMeasure))]
	[MapperIgnoreSource(nameof(RateCard.MeterStatus))]
	[MapperIgnoreSource(nameof(RateCard.OfferType))]
	[MapperIgnoreSource(nameof(RateCard.Id))]
	[MapperIgnoreSource(nameof(RateCard.Tags))]

	[MapperIgnoreTarget(nameof(KeyValueUi.Key))]
	[MapperIgnoreTarget(nameof(KeyValueUi.Value))]
	[MapperIgnoreTarget(nameof(KeyValueUi.Name))]
	[MapperIgnoreTarget(nameof(KeyValueUi.NameLocalized))]
	private static partial KeyValueUi? ToKeyValueUiCore(this RateCard? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertTemplate

	/// <summary>
	/// There are no attributes here, so the generator maps only by matching member names.
	/// </summary>
	public static partial AlertTemplateRow? ToAlertTemplateRow(this AlertTemplate? source);

	/// <summary>
	/// The base-template mapping copies the shared fields by name and leaves every type-specific UI
	/// member unset: severities, thresholds, windows, saved search and email subject. Criterias and
	/// StorageLocation on the source are dropped.
	/// </summary>
	[MapperIgnoreSource(nameof(AlertTemplate.Criterias))]
	[MapperIgnoreSource(nameof(AlertTemplate.StorageLocation))]

	[MapperIgnoreTarget(nameof(AlertTemplateUi.Levels))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Statuses))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.AlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MetricAlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.OperationName))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Caller))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Category))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EvaluationFrequency))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchId))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.WindowSize))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MetricMeasureColumn))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.TimeAggregation))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MinFailingPeriodsToAlert))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.NumberOfEvaluationPeriods))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdOperator))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdValue))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Interval))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Criterias))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EmailSubjectTemplate))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.CustomEmailSubject))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.LogAlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.QueryTimeSpan))]

	public static partial AlertTemplateUi? ToAlertTemplateUi(this AlertTemplate? source);

	/// <summary>
	/// This is the reverse direction, generated with no exclusions. Any member that is added or
	/// renamed on either type changes what gets copied back.
	/// </summary>
	public static partial AlertTemplate? ToAlertTemplate(this AlertTemplateUi? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.ActivityLogAlertTemplate

	/// <summary>
	/// Maps an activity-log template. Core first copies the shared fields out of
	/// source.AlertTemplate. The raw Level and Status strings are then parsed into enum arrays, and
	/// the saved-search fields are read from SavedSearchEntity.
	/// </summary>
	public static AlertTemplateUi? ToAlertTemplateUi(this ActivityLogAlertTemplate? source)
	{
		if (source is null) return null;
		var target = ToAlertTemplateUiCore(source);
		// When Level is null, blank or holds no recognised name, the array is a single
		// default(ActivityLogEventLevelUi) rather than empty. See ParseEnumList.
		target.Levels = Safe(() => ParseLevels(source.Level));
		target.Statuses = Safe(() => ParseStatuses(source.Status));
		// SearchQuery and SavedSearchQuery get the same query text. All three saved-search fields
		// become null when SavedSearchEntity is null, because of the ?. operator.
		target.SearchQuery = Safe(() => source.SavedSearchEntity?.Query);
		target.SavedSearchQuery = Safe(() => source.SavedSearchEntity?.Query);
		target.SavedSearchId = Safe(() => source.SavedSearchEntity?.Id);
		return target;
	}

	/// <summary>
	/// The target's shared fields come from the nested AlertTemplate through the dotted MapProperty
	/// paths, such as AlertTemplate.Name to Name. Level, Status and SavedSearchEntity are excluded
	/// here because the wrapper converts them. EventSource and ResourcePovider are not carried at
	/// all. Metric and log-alert targets are ignored, so they stay unset for this template type.
	/// </summary>
	[MapperIgnoreSource(nameof(ActivityLogAlertTemplate.EventSource))]
	[MapperIgnoreSource(nameof(ActivityLogAlertTemplate.ResourcePovider))]
	[MapperIgnoreSource(nameof(ActivityLogAlertTemplate.Level))]
	[MapperIgnoreSource(nameof(ActivityLogAlertTemplate.Status))]
	[MapperIgnoreSource(nameof(ActivityLogAlertTemplate.SavedSearchEntity))]

	[MapperIgnoreTarget(nameof(AlertTemplateUi.AlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MetricAlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EvaluationFrequency))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.WindowSize))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MetricMeasureColumn))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.TimeAggregation))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MinFailingPeriodsToAlert))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.NumberOfEvaluationPeriods))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdOperator))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdValue))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Interval))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Criterias))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EmailSubjectTemplate))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.CustomEmailSubject))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.LogAlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.QueryTimeSpan))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchId))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Levels))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Statuses))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.ResourceType),
		nameof(AlertTemplateUi.ResourceType))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Name),
		nameof(AlertTemplateUi.Name))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Description),
		nameof(AlertTemplateUi.Description))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.EmailAddresses),
		nameof(AlertTemplateUi.EmailAddresses))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.UserId),
		nameof(AlertTemplateUi.UserId))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Enabled),
		nameof(AlertTemplateUi.Enabled))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.DisablingOnCustomerLevel),
		nameof(AlertTemplateUi.DisablingOnCustomerLevel))]
	[MapProperty(
		nameof(ActivityLogAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.AlertType),
		nameof(AlertTemplateUi.AlertType))]
	private static partial AlertTemplateUi? ToAlertTemplateUiCore(ActivityLogAlertTemplate? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricAlertTemplate

	/// <summary>
	/// Maps a metric template. Core handles the shared fields and the metric-specific ones, so this
	/// wrapper only adds the saved-search fields. All three are null when SavedSearchEntity is
	/// null.
	/// </summary>
	public static AlertTemplateUi? ToAlertTemplateUi(this MetricAlertTemplate? source)
	{
		if (source is null) return null;
		var target = ToAlertTemplateUiCore(source);
		// The same query text goes into both SearchQuery and SavedSearchQuery, which matches the
		// other alert template overloads.
		target.SearchQuery = Safe(() => source.SavedSearchEntity?.Query);
		target.SavedSearchQuery = Safe(() => source.SavedSearchEntity?.Query);
		target.SavedSearchId = Safe(() => source.SavedSearchEntity?.Id);
		return target;
	}

	/// <summary>
	/// The source Severity goes to MetricAlertSeverity, and the generic Severity target is ignored,
	/// so it stays unset. The shared fields are read from the nested AlertTemplate. Targets that
	/// are not ignored, such as EvaluationFrequency, WindowSize and Criterias, are left for the
	/// generator to match by name. A new metric member needs either a matching name or an explicit
	/// rule here.
	/// </summary>
	[MapperIgnoreSource(nameof(MetricAlertTemplate.StorageLocation))]
	[MapperIgnoreSource(nameof(MetricAlertTemplate.SavedSearchEntity))]

	[MapperIgnoreTarget(nameof(AlertTemplateUi.Levels))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Statuses))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.AlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.OperationName))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Caller))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Category))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchId))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdValue))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MetricMeasureColumn))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.TimeAggregation))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MinFailingPeriodsToAlert))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.NumberOfEvaluationPeriods))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdOperator))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Interval))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EmailSubjectTemplate))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.CustomEmailSubject))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.LogAlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.QueryTimeSpan))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Severity))]
	[MapProperty(
		nameof(MetricAlertTemplate.Severity),
		nameof(AlertTemplateUi.MetricAlertSeverity))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.ResourceType),
		nameof(AlertTemplateUi.ResourceType))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Name),
		nameof(AlertTemplateUi.Name))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Description),
		nameof(AlertTemplateUi.Description))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.EmailAddresses),
		nameof(AlertTemplateUi.EmailAddresses))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.UserId),
		nameof(AlertTemplateUi.UserId))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Enabled),
		nameof(AlertTemplateUi.Enabled))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.DisablingOnCustomerLevel),
		nameof(AlertTemplateUi.DisablingOnCustomerLevel))]
	[MapProperty(
		nameof(MetricAlertTemplate.AlertTemplate) + "." + nameof(AlertTemplate.AlertType),
		nameof(AlertTemplateUi.AlertType))]
	private static partial AlertTemplateUi? ToAlertTemplateUiCore(MetricAlertTemplate? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.LogAlertActionTemplate

	/// <summary>
	/// Maps a log-alert template. Core copies the shared and log-specific fields. The wrapper then
	/// sets ThresholdValue with its trailing zeros trimmed and fills the saved-search fields from
	/// SavedSearchEntity.
	/// </summary>
	public static AlertTemplateUi? ToAlertTemplateUi(this LogAlertActionTemplate? source)
	{
		if (source is null) return null;
		var target = ToAlertTemplateUiCore(source);
		// The threshold is excluded from Core on both sides so that this trimmed value is the only
		// one written. For example, 5.000m becomes 5m while keeping the same numeric value.
		target.ThresholdValue = Safe(() => TrimScale(source.ThresholdValue));
		target.SearchQuery = Safe(() => source.SavedSearchEntity?.Query);
		target.SavedSearchQuery = Safe(() => source.SavedSearchEntity?.Query);
		target.SavedSearchId = Safe(() => source.SavedSearchEntity?.Id);
		return target;
	}

	/// <summary>
	/// Severity goes to LogAlertSeverity. The shared fields are read through the nested
	/// AlertTemplate paths. Criterias, StorageLocation, ThresholdValue and SavedSearchEntity are
	/// excluded on the source side. AutoMitigate and the metric-only targets are ignored, while
	/// members such as Interval, QueryTimeSpan, TimeAggregation and CustomEmailSubject are matched
	/// by name.
	/// </summary>
	[MapperIgnoreSource(nameof(LogAlertActionTemplate.Criterias))]
	[MapperIgnoreSource(nameof(LogAlertActionTemplate.StorageLocation))]
	[MapperIgnoreSource(nameof(LogAlertActionTemplate.ThresholdValue))]
	[MapperIgnoreSource(nameof(LogAlertActionTemplate.SavedSearchEntity))]

	[MapperIgnoreTarget(nameof(AlertTemplateUi.Levels))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Statuses))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.AlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.OperationName))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Caller))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Category))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchQuery))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.SavedSearchId))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.ThresholdValue))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EmailSubjectTemplate))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.MetricAlertSeverity))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.EvaluationFrequency))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.WindowSize))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Criterias))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.AutoMitigate))]
	[MapperIgnoreTarget(nameof(AlertTemplateUi.Severity))]
	[MapProperty(
		nameof(LogAlertActionTemplate.Severity),
		nameof(AlertTemplateUi.LogAlertSeverity))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.ResourceType),
		nameof(AlertTemplateUi.ResourceType))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Name),
		nameof(AlertTemplateUi.Name))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Description),
		nameof(AlertTemplateUi.Description))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.EmailAddresses),
		nameof(AlertTemplateUi.EmailAddresses))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.UserId),
		nameof(AlertTemplateUi.UserId))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.Enabled),
		nameof(AlertTemplateUi.Enabled))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.DisablingOnCustomerLevel),
		nameof(AlertTemplateUi.DisablingOnCustomerLevel))]
	[MapProperty(
		nameof(LogAlertActionTemplate.AlertTemplate) + "." + nameof(AlertTemplate.AlertType),
		nameof(AlertTemplateUi.AlertType))]
	private static partial AlertTemplateUi? ToAlertTemplateUiCore(LogAlertActionTemplate? source);
	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.PublishingResult

	/// <summary>
	/// PublishingType is excluded from the generated copy on both sides because the wrapper below
	/// assigns it separately.
	/// </summary>
	[MapperIgnoreTarget(nameof(PublishingResultUi.PublishingType))]

	[MapperIgnoreSource(nameof(PublishingResult.PublishingType))]
	private static partial PublishingResultUi? ToPublishingResultUiCore(this PublishingResult? source);

	/// <summary>
	/// Copies a publishing result and then sets PublishingType separately. The value comes from a
	/// PublishingResultScope that is handed the source.
	/// </summary>
	public static PublishingResultUi? ToPublishingResultUi(this PublishingResult? source)
	{
		if (source is null) return null;
		var target = source.ToPublishingResultUiCore();
		// src is assigned before the scope's GetPublishingType method group is passed to Safe, so
		// the scope already holds the source when that method is given out.
		var scope = new PublishingResultScope();
		scope.src = source;
		target.PublishingType = Safe<PublishingTypeUi>(scope.GetPublishingType);
		return target;
	}

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricCriteriaObject

	/// <summary>
	/// Converts a UI metric criterion back to the provider shape. The combined "namespace|name"
	/// string is split at '|'. Part 0 becomes MetricNameSpace and part 1 becomes MetricName.
	/// </summary>
	public static MetricCriteriaObject? ToMetricCriteriaObject(this MetricCriteriaUi? source)
	{
		if (source is null) return null;
		var target = source.ToMetricCriteriaObjectCore();
		// For "Microsoft.Compute/virtualMachines|Percentage CPU", MetricName is "Percentage CPU".
		// Any text after a second '|' is dropped, so "a|b|c" gives "b". A null combined string
		// gives an empty name rather than null.
		target.MetricName = Safe(() => source.MetricNameWithNamespace != null ? source.MetricNameWithNamespace.Split('|')[1] : string.Empty);
		// This is the namespace half of the same split, and it also falls back to an empty string
		// when the combined value is null. The expected input is the "namespace|name" form that
		// ToMetricCriteriaUi produces.
		target.MetricNameSpace = Safe(() => source.MetricNameWithNamespace != null ? source.MetricNameWithNamespace.Split('|')[0] : string.Empty);
		return target;
	}

	/// <summary>
	/// The combined field is excluded here and both halves are ignored as targets, because the
	/// wrapper derives them from the split.
	/// </summary>
	[MapperIgnoreSource(nameof(MetricCriteriaUi.MetricNameWithNamespace))]
	[MapperIgnoreTarget(nameof(MetricCriteriaObject.MetricName))]
	[MapperIgnoreTarget(nameof(MetricCriteriaObject.MetricNameSpace))]
	private static partial MetricCriteriaObject? ToMetricCriteriaObjectCore(this MetricCriteriaUi? source);

	/// <summary>
	/// This mirrors the rule above for the opposite direction. The two halves are excluded so that
	/// the wrapper can join them into one field.
	/// </summary>
	[MapperIgnoreSource(nameof(MetricCriteriaObject.MetricName))]
	[MapperIgnoreSource(nameof(MetricCriteriaObject.MetricNameSpace))]
	[MapperIgnoreTarget(nameof(MetricCriteriaUi.MetricNameWithNamespace))]
	private static partial MetricCriteriaUi? ToMetricCriteriaUiCore(this MetricCriteriaObject? source);

	/// <summary>
	/// Builds the UI form of a metric criterion by joining namespace and name with '|'. That is the
	/// form ToMetricCriteriaObject splits again.
	/// </summary>
	public static MetricCriteriaUi? ToMetricCriteriaUi(this MetricCriteriaObject? source)
	{
		if (source is null) return null;
		var target = source.ToMetricCriteriaUiCore();
		// String concatenation turns a null part into an empty one. A null namespace with name
		// "CPU" gives "|CPU", which splits back into an empty namespace and "CPU".
		target.MetricNameWithNamespace = Safe(() => source.MetricNameSpace + "|" + source.MetricName);
		return target;
	}
	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.ActivityLogOperation

	/// <summary>
	/// This mapping is generated entirely from matching member names.
	/// </summary>
	public static partial ActivityLogOperationUi? ToActivityLogOperationUi(this ActivityLogOperation? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricDefinition

	/// <summary>
	/// Flattens the LocalizableString in Name. Its Value becomes the UI Name and its LocalizedValue
	/// becomes LocalizedName.
	/// </summary>
	[MapProperty(nameof(MetricDefinition.Name) + "." + nameof(LocalizableString.Value), nameof(MetricDefinitionUi.Name))]
	[MapProperty(nameof(MetricDefinition.Name) + "." + nameof(LocalizableString.LocalizedValue), nameof(MetricDefinitionUi.LocalizedName))]
	public static partial MetricDefinitionUi? ToMetricDefinitionUi(this MetricDefinition? source);

	#endregion
	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricAvailability

	/// <summary>
	/// This mapping is generated from matching member names, with no exclusions.
	/// </summary>
	public static partial MetricAvailabilityUi? ToMetricAvailabilityUi(this MetricAvailability? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.SavedSearch

	/// <summary>
	/// This mapping is generated from matching member names, with no exclusions.
	/// </summary>
	public static partial SavedSearchUi? ToSavedSearchUi(this SavedSearch? source);

	#endregion

	#region TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.SavedSearchProperties

	/// <summary>
	/// This mapping is generated from matching member names, with no exclusions.
	/// </summary>
	public static partial SavedSearchPropertiesUi? ToSavedSearchPropertiesUi(this SavedSearchProperties? source);
	#endregion

	#region CommonEnums helper functions
	/// <summary>
	/// Turns the stored Level string into distinct enum values. The fallback is
	/// default(ActivityLogEventLevelUi), the enum's zero value, so the result is never empty.
	/// </summary>
	private static ActivityLogEventLevelUi[] ParseLevels(string? stored)
		=> ParseEnumList(stored, default(ActivityLogEventLevelUi));

	/// <summary>
	/// Works like ParseLevels, but for Status strings, with default(ActivityLogStatusUi) as the
	/// fallback.
	/// </summary>
	private static ActivityLogStatusUi[] ParseStatuses(string? stored)
		=> ParseEnumList(stored, default(ActivityLogStatusUi));
	#endregion

	#region Other helper functions

	/// <summary>
	/// Returns the value with trailing zeros removed from its scale
	/// </summary>
	private static decimal TrimScale(decimal value)
	{
		// Dividing by 1 written with 28 decimal places leaves the numeric value unchanged. Decimal
		// division gives the quotient the smallest scale that holds it exactly, so trailing zeros
		// fall away. For example, 2.500m / this constant gives 2.5m, and 10.00m gives 10m.
		const decimal OneWithFullScale = 1.0000000000000000000000000000m;
		return value / OneWithFullScale;
	}
	/// <summary>
	/// Parses a semicolon-separated list of enum names into distinct values, keeping the order of
	/// first occurrence. Each part is trimmed and parsed without regard to case. A part is rejected
	/// if it contains a comma, which Enum.TryParse would accept as a flag combination, or if it
	/// parses to a value the enum does not declare, such as a bare number. For an enum declaring A
	/// and B, "b; A;b;x;7" yields [B, A].
	/// </summary>
	private static T[] ParseEnumList<T>(string? stored, T fallback)
		where T : struct, Enum
	{
		// Null, empty and whitespace-only input all give a one-element array holding the fallback.
		if (string.IsNullOrWhiteSpace(stored)) return new[] { fallback };
		var parsed = stored.Split(';', StringSplitOptions.RemoveEmptyEntries)
			.Select(part => part.Trim())
			.Where(part => part.Length > 0)
			.Select(part =>
				part.IndexOf(',') < 0
				&& Enum.TryParse<T>(part, ignoreCase: true, out var v)
				&& Enum.IsDefined(typeof(T), v)
					? (T?)v
					: null)
			.Where(parsed => parsed.HasValue)
			.Select(parsed => parsed!.Value)
			.Distinct()
			.ToArray();
		// If every part was rejected, for example with "x;y", the fallback is returned here as
		// well. Callers therefore always receive at least one element.
		return parsed.Length > 0 ? parsed : new[] { fallback };
	}

	#endregion

	#region HostedSolution.ExchangeAccount

	/// <summary>
	/// Copies only the ExchangeAccount members that are not on this ignore list, matched to
	/// ExchangeAccountUi by name. Removing an entry from the list lets that member through if the
	/// UI type has a matching member. IsVIP and IsVip differ in case, so that pair is mapped
	/// explicitly, and AccountType has an explicit rule too. A new source member must either be
	/// given a matching UI member or be added to this list.
	/// </summary>
	[MapperIgnoreSource(nameof(ExchangeAccount.AccessPrivilegesAppliesTo))]
	[MapperIgnoreSource(nameof(ExchangeAccount.AccountTypeDescription))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ActiveSyncMailboxPolicy))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ActiveSyncMailboxPolicyName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Admins))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Aliases))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveDatabase))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveDatabaseGuid))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveGuid))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveRelease))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveStatus))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ArchiveWarningQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CalendarProcessing))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ChangePasswordAtNextLogon))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CompanyName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ContactBy))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ContactEmailAddress))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CreationDateTime))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CreationType))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute1))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute2))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute3))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute4))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute5))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute6))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute7))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute8))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute9))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute10))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute11))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute12))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute13))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute14))]
	[MapperIgnoreSource(nameof(ExchangeAccount.CustomAttribute15))]
	[MapperIgnoreSource(nameof(ExchangeAccount.DefaultPublicFolderMailbox))]
	[MapperIgnoreSource(nameof(ExchangeAccount.EnablePublicFolders))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExchangeObjectId))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExchangeObjectVersion))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExchangeVersion))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExternalDirectoryObjectId))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExtensionCustomAttribute1))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExtensionCustomAttribute2))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExtensionCustomAttribute3))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExtensionCustomAttribute4))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ExtensionCustomAttribute5))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Fax))]
	[MapperIgnoreSource(nameof(ExchangeAccount.FirstName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.GrantSendOnBehalfTo))]
	[MapperIgnoreSource(nameof(ExchangeAccount.GroupSendAuthorization))]
	[MapperIgnoreSource(nameof(ExchangeAccount.HiddenFromAddressListsEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.HomePhone))]
	[MapperIgnoreSource(nameof(ExchangeAccount.IsMAPIUser))]
	[MapperIgnoreSource(nameof(ExchangeAccount.IsBRILALINManaged))]
	[MapperIgnoreSource(nameof(ExchangeAccount.IsOutlookAccount))]
	[MapperIgnoreSource(nameof(ExchangeAccount.IsOutlook2013OrGreaterAccount))]
	[MapperIgnoreSource(nameof(ExchangeAccount.IsPrimary))]
	[MapperIgnoreSource(nameof(ExchangeAccount.IsThrottlingDisabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Languages))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LastName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LitigationHoldDate))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LitigationHoldDuration))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LitigationHoldEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LitigationHoldOwner))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LoginName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LogPasswordChangeTime))]
	[MapperIgnoreSource(nameof(ExchangeAccount.LogPasswordChangeWeeks))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxCountQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxId))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxLocations))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxPlanName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxPlanObjectGuid))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxRetentionHoldEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailboxStatistics))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailTip))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MailTipTranslations))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MaximumSendSize))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MaxMailInPublicFolder))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MaxMailOutPublicFolder))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MessageTrackingReadStatusEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Microsoft365GroupWritebackEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.MobileDevices))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ModerationEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ModeratedBy))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ModerationNotifications))]
	[MapperIgnoreSource(nameof(ExchangeAccount.NotificationsOtherAdmins))]
	[MapperIgnoreSource(nameof(ExchangeAccount.NotificationsSpecificAdmins))]
	[MapperIgnoreSource(nameof(ExchangeAccount.O365LoginName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.O365Status))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OfficePhone))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Organization))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OrganizationalId))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OrgName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OrgOutlookAnywhereHostName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OutboundConnector))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OutOfOfficeMessageEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.OutOfOfficeMessageStatus))]
	[MapperIgnoreSource(nameof(ExchangeAccount.PasswordNeverExpires))]
	[MapperIgnoreSource(nameof(ExchangeAccount.ProgrammaticAccess))]
	[MapperIgnoreSource(nameof(ExchangeAccount.PublicFolderAccess))]
	[MapperIgnoreSource(nameof(ExchangeAccount.PublicFolderDatabaseName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.PublicFolderQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.RecipientType))]
	[MapperIgnoreSource(nameof(ExchangeAccount.RetentionComment))]
	[MapperIgnoreSource(nameof(ExchangeAccount.RetentionPolicyName))]
	[MapperIgnoreSource(nameof(ExchangeAccount.RetentionPolicyTagLinks))]
	[MapperIgnoreSource(nameof(ExchangeAccount.RetentionUrl))]
	[MapperIgnoreSource(nameof(ExchangeAccount.RetailOffice))]
	[MapperIgnoreSource(nameof(ExchangeAccount.SendAsPermissions))]
	[MapperIgnoreSource(nameof(ExchangeAccount.SendQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.SendWarningQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Services))]
	[MapperIgnoreSource(nameof(ExchangeAccount.SingleItemRecoveryEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Status))]
	[MapperIgnoreSource(nameof(ExchangeAccount.StsEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.StsRefreshTokensValidFrom))]
	[MapperIgnoreSource(nameof(ExchangeAccount.StsStatus))]
	[MapperIgnoreSource(nameof(ExchangeAccount.Title))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UnifiedEmailAddress))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UrlCustomRewriteRules))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UrlCustomRewriteRulesEnabled))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UrlCustomRewriteRulesUrl))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UsageLocation))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UserIsMsolRoleGroupMember))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UserLanguage))]
	[MapperIgnoreSource(nameof(ExchangeAccount.UserTimeZone))]
	[MapperIgnoreSource(nameof(ExchangeAccount.WarningSendQuota))]
	[MapperIgnoreSource(nameof(ExchangeAccount.WarningStatus))]
	[MapProperty(nameof(ExchangeAccount.AccountType), nameof(ExchangeAccountUi.AccountType))]
	[MapProperty(nameof(ExchangeAccount.IsVIP), nameof(ExchangeAccountUi.IsVip))]
	public static partial ExchangeAccountUi? ToExchangeAccountUi(this ExchangeAccount? source);

	#endregion
}
