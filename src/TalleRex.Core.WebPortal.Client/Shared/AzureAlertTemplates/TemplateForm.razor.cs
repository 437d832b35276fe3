/*
 * Runs a modal dialog for creating or editing Azure alert templates of three kinds (activity log,
 * metric and log alert action) for the user in UserId. Open loads the user's tenants and resets
 * the cascading lists through TenantChanged. It then builds a new activity-log template or fetches
 * the stored one by its alert type, and shows the dialog. The lists cascade: a tenant fills
 * resource types, a resource type fills operations and metric definitions, and a metric fills
 * aggregation types and periods, with MetricChanged replacing _selectedMetricCriteria at each
 * step. Save validates the form, puts the selected metric criteria into the template, posts it to
 * the endpoint for its alert type, raises TemplateSaved and closes the dialog.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Validators.Attributes;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates;

public partial class TemplateForm : ComponentBase
{
    /// <summary>
    /// Open and Save both dereference this without a null check, so it must be set before either
    /// runs.
    /// </summary>
    private ModalDialog? _modal;
    private bool _isSaving;
    /// <summary>
    /// Null until Open builds or loads a template; while it is null the change handlers below do
    /// nothing.
    /// </summary>
    private AlertTemplateUi? _template;
    private EditForm? _form;
    /// <summary>
    /// The one metric criteria the form edits. MetricChanged replaces it whenever the metric or
    /// resource type changes, and Save writes it into the template as its only criteria.
    /// </summary>
    private MetricCriteriaUi? _selectedMetricCriteria;
    /// <summary>
    /// Set by TenantChanged; ResourceTypeChanged passes it when asking for metric definitions.
    /// </summary>
    private int _selectedTenant;
    private DropdownSelectorItem<int>[] _tenants = [];
    private DropdownSelectorItem<string>[] _resourceTypes = [];
    private DropdownSelectorItem<string>[] _operations = [];
    private DropdownSelectorItem<string>[] _metricDefinitions = [];
    /// <summary>
    /// Raw metric definitions for the current resource type; MetricChanged finds a metric here by
    /// rebuilding each one's "namespace|name" key.
    /// </summary>
    private MetricDefinitionUi[] _metrics = [];
    private DropdownSelectorItem<string>[] _aggregationTypes = [];
    private DropdownSelectorItem<string>[] _periods = [];
    private DropdownSelectorItem<string>[] _basedOnOptions = [];
    private string? _thresholdTitle;
    /// <summary>
    /// True only when the form edits the signed-in user's own templates and that user is an
    /// administrator; computed at the end of Open.
    /// </summary>
    private bool _isAdmin;
    private const int DefaultEvaluatedValue = 5;

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public EventCallback TemplateSaved { get; set; }

    [Inject]
    protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = null!;

    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// A template with a positive Id is being edited. A new template (Id 0) or no template at all
    /// gives the create title, since a null Id compares as not greater than zero.
    /// </summary>
    private string? DialogTitle => LocalizationHelper.Localize<TemplateForm>(this, _template?.Id > 0 ? "EditTitle" : "CreateTitle");

    public async Task Open(int templateId)
    {
        // The spinner is disposed in the outer finally whether loading succeeds or fails.
        var spinner = await JsHelper.ShowSpinner(Js);

        try
        {
            try
            {
                // A single option whose key and label are the same localized text.
                _basedOnOptions = [
                    new DropdownSelectorItem<string>(LocalizationHelper.Localize<TemplateForm>(this, "NumberOfResults")!, LocalizationHelper.Localize<TemplateForm>(this, "NumberOfResults")!)
                ];
                // Entries BindTenant cannot parse come back null and are dropped by OfType. With
                // no tenants the key falls back to 0.
                _tenants = (await MicrosoftOnlineSharedController.GetAzureTenants(UserId)).Select(BindTenant).OfType<DropdownSelectorItem<int>>().ToArray();
                // _template is cleared first, so this only fills the tenant and resource type
                // lists; ResourceTypeChanged then clears operations and metrics and leaves a blank
                // metric criteria. The lists are loaded for the template once it is set.
                _template = null;
                await TenantChanged(_tenants.FirstOrDefault()?.Key ?? 0);

                // A zero or negative id means create: a new enabled activity-log template with
                // every level and status selected, 5 for the query time span and interval, and the
                // first resource type of the first tenant.
                if (templateId <= 0)
                {
                    _template = new()
                    {
                        AlertType = AlertTypeUi.ActivityLog,
                        Enabled = true,
                        Levels = new[] { ActivityLogEventLevelUi.All },
                        Statuses = new[] { ActivityLogStatusUi.All },
                        QueryTimeSpan = 5,
                        Interval = 5,
                        ResourceType = _resourceTypes.FirstOrDefault()?.Key ?? string.Empty,
                        UserId = UserId
                    };
                }
                else
                {
                    // This fetch is used only to learn the alert type and the email addresses. The
                    // full template comes from the type-specific call below, and the addresses are
                    // then copied onto it.
                    var template = await MicrosoftOnlineSharedController.GetAzureAlertTemplate(templateId);

                    switch (template.AlertType)
                    {
                        case AlertTypeUi.ActivityLog:
                            {
                                _template = await MicrosoftOnlineSharedController.GetAzureActivityLogAlertTemplate(templateId);
                                break;
                            }

                        case AlertTypeUi.Metric:
                            {
                                _template = await MicrosoftOnlineSharedController.GetAzureMetricAlertTemplate(templateId);
                                // Only metric templates carry stored criteria; the form edits the
                                // first one.
                                _selectedMetricCriteria = _template?.Criterias.FirstOrDefault();
                                break;
                            }

                        case AlertTypeUi.LogAlertAction:
                            {
                                _template = await MicrosoftOnlineSharedController.GetAzureLogAlertActionTemplate(templateId);
                                break;
                            }
                    }

                    _template!.EmailAddresses = template.EmailAddresses;
                }

                // Captured before ResourceTypeChanged runs, because that call ends in
                // MetricChanged, which replaces _selectedMetricCriteria with a fresh default.
                var loadedCriteria = _template!.AlertType == AlertTypeUi.Metric ? _selectedMetricCriteria : null;
                await ResourceTypeChanged(_template.ResourceType);

                if (loadedCriteria is not null)
                {
                    // MetricChanged is called to rebuild the aggregation and period lists for the
                    // stored metric. The criteria it creates is then thrown away in favour of the
                    // loaded one, so the stored operator, aggregation and other values survive.
                    MetricChanged(loadedCriteria.MetricNameWithNamespace);
                    _selectedMetricCriteria = loadedCriteria;
                }

                var user = await AuthStateProvider.GetCurrentUser();
                _isAdmin = UserId.Equals(user.EffectiveUserId) && UserRoleUi.Administrator.Equals(user.Role);

                StateHasChanged();
                // The state is rendered first so the dialog opens with the loaded lists.
                await _modal!.OpenDialog();
            }
            catch (Exception exc)
            {
                // Any failure while loading, including in the cascading list calls, is shown as a
                // toast and the dialog stays closed.
                await ErrorHelper.ToastError(Js, exc);
            }
        }
        finally
        {
            if (spinner is not null)
            {
                await spinner.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Parses "id|name". For example "12|Main" gives (12, "Main") and "12" gives (12, "12"). An
    /// empty string or a non-integer id gives null. The split stops at two parts, so "3|a|b" keeps
    /// "a|b" as the name.
    /// </summary>
    private static DropdownSelectorItem<int>? BindTenant(string tenant)
    {
        if (string.IsNullOrEmpty(tenant))
        {
            return null;
        }

        var items = tenant.Split('|', 2);

        if (!int.TryParse(items[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int tenantId))
        {
            return null;
        }

        var tenantName = items.Length > 1 ? items[1] : items[0];
        return new DropdownSelectorItem<int>(tenantId, tenantName);
    }

    private async Task Save()
    {
        // Nothing is saved when no template is loaded or when form validation fails.
        if (_template is null || !await _form!.Validate())
        {
            return;
        }

        _isSaving = true;
        // The dialog is marked busy before any await so it shows progress while the request runs;
        // the outer finally always clears this.
        _modal!.SetInProcess(true);
        StateHasChanged();

        try
        {
            var spinner = await JsHelper.ShowSpinner(Js);

            try
            {
                // Once Open completes this is never null, because every path through
                // ResourceTypeChanged ends in MetricChanged. Any existing criteria list is
                // therefore replaced by this single entry.
                if (_selectedMetricCriteria is not null)
                {
                    _template.Criterias = [_selectedMetricCriteria];
                }

                switch (_template.AlertType)
                {
                    case AlertTypeUi.ActivityLog:
                        await MicrosoftOnlineSharedController.AddOrUpdateAzureActivityLogAlertTemplate(_template);
                        break;

                    case AlertTypeUi.Metric:
                        await MicrosoftOnlineSharedController.AddOrUpdateAzureMetricAlertTemplate(_template);
                        break;

                    case AlertTypeUi.LogAlertAction:
                        await MicrosoftOnlineSharedController.AddOrUpdateAzureLogAlertActionTemplate(_template);
                        break;
                }

                // The success toast and the TemplateSaved callback both come before the dialog
                // closes. A failure in either skips the close and is reported by the catch below.
                await JsHelper.ToastSuccess(Js);

                if (TemplateSaved.HasDelegate)
                {
                    await TemplateSaved.InvokeAsync();
                }

                await _modal!.Close();
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc);
        }
        finally
        {
            // Runs after success or failure so the form can be used again.
            _isSaving = false;
            _modal!.SetInProcess(false);
            StateHasChanged();
        }
    }

    /// <summary>
    /// These handlers ignore a null value, so clearing a dropdown keeps the template's previous
    /// setting.
    /// </summary>
    private void AlertTypeChanged(AlertTypeUi? value)
    {
        if (_template is not null && value.HasValue)
        {
            _template.AlertType = value.Value;
        }
    }

    private void CategoryChanged(ActivityLogCategoryUi? value)
    {
        if (_template is not null && value.HasValue)
        {
            _template.Category = value.Value;
        }
    }

    private void LevelsChanged(ActivityLogEventLevelUi[] values)
    {
        if (_template is null)
        {
            return;
        }

        _template.Levels = CollapseAll(_template.Levels, values, ActivityLogEventLevelUi.All);
    }

    private void StatusesChanged(ActivityLogStatusUi[] values)
    {
        if (_template is null)
        {
            return;
        }

        _template.Statuses = CollapseAll(_template.Statuses, values, ActivityLogStatusUi.All);
    }

    /// <summary>
    /// Returns the new selection for a multi-select that has an "All" entry. An empty or null
    /// selection becomes [All].
    /// </summary>
    private static T[] CollapseAll<T>(T[]? previous, T[]? values, T all)
        where T : struct, Enum
    {
        if (values is null || values.Length == 0)
        {
            return [all];
        }

        // When the user activates "All" we snap the selection down to
        // just [All]; if they then pick concrete values we drop "All" again.
        if (!values.Contains(all))
        {
            return values.Distinct().ToArray();
        }

        // For example, going from previous [All] to values [All, Error] gives concrete [Error],
        // and the result is [Error]: picking a concrete value drops All.
        var concrete = values.Where(v => !v.Equals(all)).Distinct().ToArray();

        // Going from previous [Error] to values [Error, All], previous has no All, so the result
        // is [All]. Values of just [All] leave concrete empty and also give [All].
        if (previous is not null && previous.Contains(all) && concrete.Length > 0)
        {
            return concrete;
        }

        return [all];
    }

    private void MetricOperatorChanged(MetricAlertOperatorUi? value)
    {
        if (_selectedMetricCriteria is not null && value.HasValue)
        {
            _selectedMetricCriteria.Operator = value.Value;
        }
    }

    private void EvaluationFrequencyChanged(MetricAlertEvaluationFrequencyUi? value)
    {
        if (_template is not null && value.HasValue)
        {
            _template.EvaluationFrequency = value.Value;
        }
    }

    private void MetricSeverityChanged(MetricAlertSeverityUi? value)
    {
        if (_template is not null && value.HasValue)
        {
            _template.MetricAlertSeverity = value.Value;
        }
    }

    private void ThresholdOperatorChanged(LogAlertConditionUi? value)
    {
        if (_template is not null && value.HasValue)
        {
            _template.ThresholdOperator = value.Value;
        }
    }

    private void LogSeverityChanged(LogAlertSeverityUi? value)
    {
        if (_template is not null && value.HasValue)
        {
            _template.LogAlertSeverity = value.Value;
        }
    }

    private async Task TenantChanged(int tenant)
    {
        // The tenant is stored first because ResourceTypeChanged reads it for the metric
        // definitions call. The first resource type is then selected automatically.
        _selectedTenant = tenant;
        var resourceTypes = await MicrosoftOnlineSharedController.GetAllAzureResourcesTypesOfTenants(UserId, tenant);
        _resourceTypes = resourceTypes.Select(x => new DropdownSelectorItem<string>(x, x)).ToArray();
        await ResourceTypeChanged(_resourceTypes.FirstOrDefault()?.Key);
    }

    private async Task ResourceTypeChanged(string? resourceType)
    {
        // With no resource type or no template, the lists below are emptied and MetricChanged
        // leaves a blank criteria. Open relies on this reset before its template exists.
        if (string.IsNullOrEmpty(resourceType) || _template is null)
        {
            _metricDefinitions = [];
            _operations = [];
            MetricChanged(string.Empty);
            return;
        }

        _template.ResourceType = resourceType;

        var operations = await MicrosoftOnlineSharedController.GetAzureActivityLogOperations(UserId, _template.ResourceType);
        var operationItems = operations.Select(x => new DropdownSelectorItem<string>(x.Name, x.Description ?? x.Name)).ToList();
        // An entry with an empty key is added last and labelled as all operations.
        operationItems.Add(new DropdownSelectorItem<string>(string.Empty, LocalizationHelper.Localize<TemplateForm>(this, "AllOperations")!));
        _operations = operationItems.ToArray();

        // Metrics differ per resource type, so refresh on every resource type change.
        _metrics = await MicrosoftOnlineSharedController.GetAzureMetricDefinitions(UserId, _selectedTenant, _template.ResourceType);
        // The key joins namespace and name with '|', the same form MetricChanged rebuilds when
        // looking a metric up.
        _metricDefinitions = _metrics.Select(x => new DropdownSelectorItem<string>($"{x.NameSpace}|{x.Name}", x.LocalizedName)).ToArray();

        var firstMetric = _metrics.FirstOrDefault();
        // The unit comes from the first metric of the resource type, not from the metric the user
        // later picks.
        _thresholdTitle = LocalizationHelper.Localize<TemplateForm>(this, "Threshold") ?? "";

        if (!string.IsNullOrEmpty(firstMetric?.Unit))
        {
            _thresholdTitle += $", {firstMetric.Unit}";
        }

        // The first metric, or none, is selected, which resets the criteria and its lists.
        MetricChanged(_metricDefinitions.FirstOrDefault()?.Key);
    }

    private void MetricChanged(string metricNameWithNamespace)
    {
        // An empty key gives a criteria with Id 1, an empty aggregation and no aggregation or
        // period choices.
        if (string.IsNullOrEmpty(metricNameWithNamespace) || _metrics is null)
        {
            _selectedMetricCriteria = new() { Id = 1, Aggregation = string.Empty };
            _aggregationTypes = [];
            _periods = [];
            return;
        }

        // The lookup compares the rebuilt "namespace|name" key exactly. If nothing matches, the
        // criteria gets a null aggregation and both lists come out empty.
        var metric = Array.Find(_metrics, x => $"{x.NameSpace}|{x.Name}".Equals(metricNameWithNamespace, StringComparison.InvariantCulture));
        _selectedMetricCriteria = new()
        {
            Id = 1,
            MetricNameWithNamespace = metricNameWithNamespace,
            Operator = MetricAlertOperatorUi.GreaterThan,
            Aggregation = metric?.PrimaryAggregationType
        };
        // Each aggregation type is used both as key and label; each period keeps the raw time
        // grain as its key.
        _aggregationTypes = metric?.SupportedAggregationTypes.Select(x => new DropdownSelectorItem<string>(x, x)).ToArray() ?? [];
        _periods = metric?.MetricAvailabilities.Select(x => new DropdownSelectorItem<string>(x.TimeGrain, PeriodFormatToString(x.TimeGrain))).ToArray() ?? [];
    }

    private string PeriodFormatToString(string timeGrain)
    {
        var timeSpan = XmlConvert.ToTimeSpan(timeGrain);
        // The time grain is an ISO 8601 duration. "PT5M" gives the minutes text with 5, and "PT1H"
        // gives the single-hour text. "PT6H" gives the hours text with 6, "P1D" (or "PT24H", whose
        // Hours is 0 and Days is 1) the single-day text, and "P7D" the days text with 7.
        var period = timeSpan.TotalHours < 1
            ? $"{LocalizationHelper.LocalizeFormat<TemplateForm>(this, "OverLastMinutes", timeSpan.Minutes)}"
            : timeSpan.Hours switch
        {
            1 when timeSpan.Days == 0 => $"{LocalizationHelper.Localize<TemplateForm>(this, "OverLastHour")}",
            > 1 when timeSpan.Days == 0 => $"{LocalizationHelper.LocalizeFormat<TemplateForm>(this, "OverLastHours", timeSpan.Hours)}",
            _ => timeSpan.Days == 1
                ? $"{LocalizationHelper.Localize<TemplateForm>(this, "OverLastDay")}"
                : $"{LocalizationHelper.LocalizeFormat<TemplateForm>(this, "OverLastDays", timeSpan.Days)}"
        };

        // The raw grain is appended, for example "… (PT5M)", so entries with the same text stay
        // distinguishable.
        return $"{period} ({timeGrain})";
    }
}
