using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Azure alert templates of a partner (AlertsTemplates with their activity-log, metric or log-search part, metric
/// criteria, saved searches and email receivers) and the alert rules made from them in customers' subscriptions
/// through the provider. A template is its owner's: the owner and those above it see and change it.
/// </summary>
public class AzureAlertsController : MicrosoftOnlineSatelliteBase, IAzureAlertsController
{
    private readonly Tasks.ITaskManager _taskManager;

    public AzureAlertsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, Tasks.ITaskManager taskManager)
        : base(db, security, orgs)
    {
        _taskManager = taskManager;
    }

    #region Templates

    private AlertsTemplatesEntity? Row(int id)
    {
        var row = Db.AlertsTemplates.FirstOrDefault(t => t.Id == id);
        return row == null || !Security.CanAccessUser(Db, row.UserId) ? null : row;
    }

    private string Emails(int? actionGroupId) => actionGroupId == null ? ""
        : string.Join(";", Db.AlertsEmailReceivers.Where(r => r.ActionGroupEntityId == actionGroupId).Select(r => r.EmailAddress).ToList());

    private AlertTemplate ToTemplate(AlertsTemplatesEntity t) => new()
    {
        Id = t.Id,
        UserId = t.UserId,
        Name = t.Name,
        Description = t.Description,
        ResourceType = t.ResourceType,
        ResourceGroup = t.ResourceGroup,
        AlertType = (AlertType)t.AlertType,
        EmailAddresses = Emails(t.ActionGroupEntityId),
        Enabled = t.Enabled,
        DisablingOnCustomerLevel = t.DisablingOnCustomerLevel,
        AzureRuleId = t.AzureRuleId,
        AzureTargetResourceId = t.AzureTargetResourceId,
        ImportedFromItemId = t.ImportedFromItemId,
        ActionGroupEntity = t.ActionGroupEntityId == null ? null! : new ActionGroupObject
        {
            Id = t.ActionGroupEntityId.Value,
            EmailReceivers = Db.AlertsEmailReceivers.Where(r => r.ActionGroupEntityId == t.ActionGroupEntityId).ToList()
                .Select(r => new EmailReceiver { EmailAddress = r.EmailAddress }).ToList(),
        },
        Criterias = Criterias(t.Id),
    };

    private List<MetricCriteriaObject> Criterias(int templateId)
    {
        var metricId = Db.AlertsMetricAlertTemplates.Where(m => m.AlertTemplateId == templateId).Select(m => (int?)m.Id).FirstOrDefault();
        return metricId == null ? new() : Db.AlertsMetricCriterias.Where(c => c.MetricAlertTemplateId == metricId).ToList()
            .Select(c => new MetricCriteriaObject { Id = c.Id, MetricName = c.MetricName, MetricNameSpace = c.MetricNameSpace, Operator = c.Operator, Aggregation = c.Aggregation, Threshold = (double)c.Threshold })
            .ToList();
    }

    private SavedSearchObject? Search(string? id)
    {
        var s = id == null ? null : Db.AlertsSavedSearches.AsNoTracking().FirstOrDefault(x => x.Id == id);
        return s == null ? null : new SavedSearchObject { Id = s.Id, Query = s.Query, QueryHash = s.QueryHash };
    }

    /// <summary>The templates of the user and of those above it.</summary>
    public List<AlertTemplate> GetAzureAlertTemplates(int userId)
    {
        Security.CheckUserAccess(Db, userId);
        var owners = new HashSet<int> { userId };
        for (var id = Db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault(); id != null && owners.Add(id.Value);
             id = Db.Users.Where(u => u.UserID == id).Select(u => u.OwnerID).FirstOrDefault())
        {
        }
        return Db.AlertsTemplates.AsNoTracking().Where(t => owners.Contains(t.UserId)).OrderBy(t => t.Name).ToList().Select(ToTemplate).ToList();
    }

    public AlertTemplate GetAzureAlertTemplate(int id)
    {
        var row = Row(id);
        return row == null ? null! : ToTemplate(row);
    }

    public void DeleteAzureAlertTemplate(int userId, int id)
    {
        Security.CheckUserAccess(Db, userId);
        var row = Row(id) ?? throw new InvalidOperationException($"Alert template {id} is not found.");
        using var tx = Db.Database.BeginTransaction();
        var metricIds = Db.AlertsMetricAlertTemplates.Where(m => m.AlertTemplateId == id).Select(m => m.Id).ToList();
        Db.AlertsMetricCriterias.RemoveRange(Db.AlertsMetricCriterias.Where(c => metricIds.Contains(c.MetricAlertTemplateId)));
        Db.AlertsMetricAlertTemplates.RemoveRange(Db.AlertsMetricAlertTemplates.Where(m => m.AlertTemplateId == id));
        Db.AlertsActivityLogAlertTemplates.RemoveRange(Db.AlertsActivityLogAlertTemplates.Where(a => a.AlertTemplateId == id));
        Db.AlertsLogAlertActionTemplates.RemoveRange(Db.AlertsLogAlertActionTemplates.Where(a => a.AlertTemplateId == id));
        if (row.ActionGroupEntityId is int group)
            Db.AlertsEmailReceivers.RemoveRange(Db.AlertsEmailReceivers.Where(r => r.ActionGroupEntityId == group));
        Db.AlertsTemplates.Remove(row);
        Db.SaveChanges();
        tx.Commit();
    }

    public AlertTemplate GetAzureAlertTemplateByName(int userId, string name) =>
        GetAzureAlertTemplates(userId).FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))!;

    public ActivityLogAlertTemplate GetAzureActivityLogAlertTemplate(int id)
    {
        var row = Row(id);
        var a = row == null ? null : Db.AlertsActivityLogAlertTemplates.AsNoTracking().FirstOrDefault(x => x.AlertTemplateId == id);
        return a == null ? null! : new ActivityLogAlertTemplate
        {
            Id = a.Id, AlertTemplate = ToTemplate(row!), Category = a.Category, Level = a.Level, Status = a.Status, OperationName = a.OperationName,
            Caller = a.Caller, SavedSearchEntity = Search(a.SavedSearchEntityId)!,
        };
    }

    public MetricAlertTemplate GetAzureMetricAlertTemplate(int id)
    {
        var row = Row(id);
        var m = row == null ? null : Db.AlertsMetricAlertTemplates.AsNoTracking().FirstOrDefault(x => x.AlertTemplateId == id);
        return m == null ? null! : new MetricAlertTemplate
        {
            Id = m.Id, AlertTemplate = ToTemplate(row!), Severity = m.Severity, EvaluationFrequency = m.EvaluationFrequency, WindowSize = m.WindowSize,
            SavedSearchEntity = Search(m.SavedSearchEntityId)!, Criterias = Criterias(id),
        };
    }

    public LogAlertActionTemplate GetAzureLogAlertActionTemplate(int id)
    {
        var row = Row(id);
        var l = row == null ? null : Db.AlertsLogAlertActionTemplates.AsNoTracking().FirstOrDefault(x => x.AlertTemplateId == id);
        return l == null ? null! : new LogAlertActionTemplate
        {
            Id = l.Id, AlertTemplate = ToTemplate(row!), SavedSearchEntity = Search(l.SavedSearchEntityId)!, Interval = l.Interval, QueryTimeSpan = l.QueryTimeSpan,
            ThresholdOperator = l.ThresholdOperator, ThresholdValue = l.ThresholdValue, Severity = l.Severity, CustomEmailSubject = l.CustomEmailSubject,
            TimeAggregation = l.TimeAggregation, MetricMeasureColumn = l.MetricMeasureColumn, NumberOfEvaluationPeriods = l.NumberOfEvaluationPeriods,
            MinFailingPeriodsToAlert = l.MinFailingPeriodsToAlert, Criterias = new(),
        };
    }

    public AzureAlertTemplatesPaged GetAzureAlertTemplatesPaged(int userId, int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        IEnumerable<AlertTemplate> rows = GetAzureAlertTemplates(userId);
        if (itemId > 0)
        {
            OrgItem(itemId);
            rows = rows.Where(t => t.ImportedFromItemId == null || t.ImportedFromItemId == itemId);
        }
        if (!string.IsNullOrEmpty(filterValue))
            rows = rows.Where(t => (filterColumn ?? "") switch
            {
                nameof(AlertTemplate.ResourceType) => Contains(t.ResourceType, filterValue),
                nameof(AlertTemplate.Description) => Contains(t.Description, filterValue),
                _ => Contains(t.Name, filterValue),
            });
        var desc = (sortColumn ?? "").EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        Func<AlertTemplate, object?> key = (sortColumn ?? "").Split(' ')[0] switch
        {
            nameof(AlertTemplate.ResourceType) => t => t.ResourceType,
            nameof(AlertTemplate.AlertType) => t => t.AlertType,
            nameof(AlertTemplate.Enabled) => t => t.Enabled,
            _ => t => t.Name,
        };
        var list = (desc ? rows.OrderByDescending(key) : rows.OrderBy(key)).ToList();
        return new AzureAlertTemplatesPaged { RecordsCount = list.Count, AlertTemplatesPage = Page(list, startRow, maximumRows) };
    }

    /// <summary>Whether the template's rule is in the organization's subscription: by the rules that the tenant reports.</summary>
    public PublishingResult CheckPublishingOfAzureAlertTemplate(int userId, int itemId, int templateId, bool onlyActiveUsers)
    {
        Security.CheckUserAccess(Db, userId);
        var template = Row(templateId);
        if (template == null)
            return new PublishingResult { PublishingType = PublishingType.Deleted };
        AlertTemplate[] rules;
        try
        {
            rules = Proxy(itemId).GetAzureAlertRules(O365Settings(itemId)) ?? [];
        }
        catch (UnauthorizedAccessException)
        {
            return new PublishingResult { PublishingType = PublishingType.AccessDenied };
        }
        var published = rules.Where(r => string.Equals(r.Name, template.Name, StringComparison.OrdinalIgnoreCase)).ToList();
        return new PublishingResult
        {
            PublishingType = published.Count == 0 ? PublishingType.NotPublished
                : published.All(r => r.Enabled == template.Enabled) ? PublishingType.FullPublished : PublishingType.HalfPublished,
            ResourceGroup = published.FirstOrDefault()?.ResourceGroup!,
        };
    }

    public string[] GetAllAzureResourcesTypesOfTenants(int userId, int itemId) =>
        GetAzureAlertTemplates(userId).Select(t => t.ResourceType)
            .Concat(itemId > 0 ? (Proxy(itemId).GetAzureAlertRules(O365Settings(itemId)) ?? []).Select(r => r.ResourceType) : [])
            .Where(t => !string.IsNullOrEmpty(t)).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(t => t).ToArray();

    /// <summary>The tenants (organizations joined to one) that the user reaches.</summary>
    public string[] GetAzureTenants(int userId) =>
        Orgs.GetOrganizationsWithO365Settings(userId).Select(o => o.Name).Where(n => !string.IsNullOrEmpty(n)).OrderBy(n => n).ToArray();

    private AlertsTemplatesEntity Upsert(int userId, int templateId, AlertType type, bool enable, bool disablingAlertOnCustomerLevel, string resourceType,
        string name, string description, string emailAddresses)
    {
        Security.CheckUserAccess(Db, userId);
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException("A template name is required.", nameof(name));
        var row = templateId > 0 ? Row(templateId) ?? throw new InvalidOperationException($"Alert template {templateId} is not found.") : null;
        if (Db.AlertsTemplates.Any(t => t.UserId == userId && t.Name == name.Trim() && t.Id != templateId))
            throw new InvalidOperationException($"A template named {name} exists.");
        if (row == null)
        {
            row = new AlertsTemplatesEntity { UserId = userId, AlertType = (int)type, ResourceGroup = "", AzureRuleId = "", AzureTargetResourceId = "" };
            Db.AlertsTemplates.Add(row);
        }
        row.Name = name.Trim();
        row.Description = description ?? "";
        row.ResourceType = resourceType ?? "";
        row.Enabled = enable;
        row.DisablingOnCustomerLevel = disablingAlertOnCustomerLevel;
        Db.SaveChanges();
        var emails = (emailAddresses ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        if (row.ActionGroupEntityId == null)
        {
            var group = new AlertsActionGroupsEntity();
            Db.AlertsActionGroups.Add(group);
            Db.SaveChanges();
            row.ActionGroupEntityId = group.Id;
        }
        Db.AlertsEmailReceivers.RemoveRange(Db.AlertsEmailReceivers.Where(r => r.ActionGroupEntityId == row.ActionGroupEntityId));
        Db.AlertsEmailReceivers.AddRange(emails.Select(e => new AlertsEmailReceiversEntity { ActionGroupEntityId = row.ActionGroupEntityId!.Value, EmailAddress = e }));
        Db.SaveChanges();
        return row;
    }

    /// <summary>A saved search by its query (one row a query), or the one named by id.</summary>
    private string? SaveSearch(string? query, string? id)
    {
        if (string.IsNullOrWhiteSpace(query))
            return string.IsNullOrEmpty(id) ? null : id;
        var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(query)));
        var row = Db.AlertsSavedSearches.FirstOrDefault(s => s.QueryHash == hash);
        if (row == null)
        {
            row = new AlertsSavedSearchesEntity { Id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id, QueryHash = hash, Query = query };
            Db.AlertsSavedSearches.Add(row);
            Db.SaveChanges();
        }
        return row.Id;
    }

    public AlertTemplate AddOrUpdateAzureActivityLogAlertTemplate(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string resourceType, string name,
        string description, string emailAddresses, string savedSearchQuery, string savedSearchId, string category, string operationName, string eventLevel, string status, string caller)
    {
        var row = Upsert(userId, templateId, AlertType.ActivityLog, enable, disablingAlertOnCustomerLevel, resourceType, name, description, emailAddresses);
        var a = Db.AlertsActivityLogAlertTemplates.FirstOrDefault(x => x.AlertTemplateId == row.Id);
        if (a == null)
            Db.AlertsActivityLogAlertTemplates.Add(a = new AlertsActivityLogAlertTemplatesEntity { AlertTemplateId = row.Id });
        a.Category = category ?? "";
        a.OperationName = operationName ?? "";
        a.Level = eventLevel ?? "";
        a.Status = status ?? "";
        a.Caller = caller ?? "";
        a.SavedSearchEntityId = SaveSearch(savedSearchQuery, savedSearchId)!;
        Db.SaveChanges();
        return ToTemplate(row);
    }

    public AlertTemplate AddOrUpdateAzureMetricAlertTemplate(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string resourceType, string name,
        string description, string emailAddresses, string searchQuery, string savedSearchId, int severity, string evaluationFrequency, string windowSize, MetricCriteriaObject[] metricCriterias)
    {
        if (severity is < 0 or > 4)
            throw new ArgumentOutOfRangeException(nameof(severity), "A severity is 0 to 4.");
        var row = Upsert(userId, templateId, AlertType.Metric, enable, disablingAlertOnCustomerLevel, resourceType, name, description, emailAddresses);
        var m = Db.AlertsMetricAlertTemplates.FirstOrDefault(x => x.AlertTemplateId == row.Id);
        if (m == null)
        {
            Db.AlertsMetricAlertTemplates.Add(m = new AlertsMetricAlertTemplatesEntity { AlertTemplateId = row.Id });
            Db.SaveChanges();
        }
        m.Severity = severity;
        m.EvaluationFrequency = evaluationFrequency ?? "";
        m.WindowSize = windowSize ?? "";
        m.SavedSearchEntityId = SaveSearch(searchQuery, savedSearchId)!;
        Db.AlertsMetricCriterias.RemoveRange(Db.AlertsMetricCriterias.Where(c => c.MetricAlertTemplateId == m.Id));
        foreach (var c in metricCriterias ?? [])
            Db.AlertsMetricCriterias.Add(new AlertsMetricCriteriasEntity
            {
                MetricAlertTemplateId = m.Id, MetricName = c.MetricName, MetricNameSpace = c.MetricNameSpace ?? "", Operator = c.Operator, Aggregation = c.Aggregation, Threshold = (decimal)c.Threshold,
            });
        Db.SaveChanges();
        return ToTemplate(row);
    }

    public AlertTemplate AddOrUpdateAzureLogAlertActionTemplate(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string name, string description,
        string emailAddresses, string savedSearchQuery, string savedSearchId, string thresholdOperator, decimal thresholdValue, string customEmailSubject, string severity,
        int scheduleInterval, int scheduleQueryTimeSpan, string timeAggregation, string metricMeasureColumn, int numberOfEvaluationPeriods, int minFailingPeriodsToAlert)
    {
        if (string.IsNullOrWhiteSpace(savedSearchQuery) && string.IsNullOrWhiteSpace(savedSearchId))
            throw new ArgumentException("A log alert needs its search query.", nameof(savedSearchQuery));
        if (scheduleInterval <= 0 || scheduleQueryTimeSpan < scheduleInterval)
            throw new ArgumentException("The query span must cover the interval, both positive.");
        var row = Upsert(userId, templateId, AlertType.Log, enable, disablingAlertOnCustomerLevel, "", name, description, emailAddresses);
        var l = Db.AlertsLogAlertActionTemplates.FirstOrDefault(x => x.AlertTemplateId == row.Id);
        if (l == null)
            Db.AlertsLogAlertActionTemplates.Add(l = new AlertsLogAlertActionTemplatesEntity { AlertTemplateId = row.Id, MetricsTriggerCondition = "", MetricsTriggerOperator = "" });
        l.SavedSearchEntityId = SaveSearch(savedSearchQuery, savedSearchId)!;
        l.ThresholdOperator = thresholdOperator ?? "";
        l.ThresholdValue = thresholdValue;
        l.CustomEmailSubject = customEmailSubject ?? "";
        l.Severity = severity ?? "";
        l.Interval = scheduleInterval;
        l.QueryTimeSpan = scheduleQueryTimeSpan;
        l.TimeAggregation = timeAggregation ?? "";
        l.MetricMeasureColumn = metricMeasureColumn ?? "";
        l.NumberOfEvaluationPeriods = numberOfEvaluationPeriods;
        l.MinFailingPeriodsToAlert = minFailingPeriodsToAlert;
        Db.SaveChanges();
        return ToTemplate(row);
    }

    #endregion

    #region Rules in the tenants

    /// <summary>The template becomes (or updates) an alert rule in the organization's subscription, in the resource group given.</summary>
    public void CreateOrUpdateAzureAlertRules(int itemId, string resourceGroup, string locationForNewResourceGroup, int alertTemplateId)
    {
        var settings = O365Settings(itemId);
        var row = Row(alertTemplateId) ?? throw new InvalidOperationException($"Alert template {alertTemplateId} is not found.");
        var proxy = Proxy(itemId);
        using (_taskManager.StartTask(AuditSource, "CREATE_AZURE_ALERT_RULE", row.Name))
        {
            // The rule names its action group by the group's Azure resource id, the group made (or updated) first.
            var actionGroupId = ToTemplate(row).ActionGroupEntity is { } group
                ? proxy.CreateOrUpdateAzureEmailActionGroup(settings, resourceGroup, locationForNewResourceGroup, group).ResourceId : null;
            switch ((AlertType)row.AlertType)
            {
                case AlertType.ActivityLog:
                    var a = GetAzureActivityLogAlertTemplate(row.Id);
                    proxy.CreateOrUpdateAzureActivityLogAlert(settings, resourceGroup, locationForNewResourceGroup, row.Name, row.Description, row.AzureTargetResourceId,
                        Enum.TryParse<AlertCategory>(a?.Category, true, out var cat) ? cat : AlertCategory.Administrative, a?.OperationName!, a?.SavedSearchEntity?.Id!, a?.SavedSearchEntity?.Query!,
                        Split<AlertEventLevel>(a?.Level), Split<AlertStatus>(a?.Status), a?.Caller!, actionGroupId!, row.Enabled);
                    break;
                case AlertType.Metric:
                    var m = GetAzureMetricAlertTemplate(row.Id);
                    proxy.CreateOrUpdateAzureMetricAlert(settings, resourceGroup, locationForNewResourceGroup, row.Name, row.Description, row.AzureTargetResourceId,
                        actionGroupId!, row.Enabled, m?.Severity ?? 3, m?.SavedSearchEntity?.Id!, m?.SavedSearchEntity?.Query!, m?.EvaluationFrequency!, m?.WindowSize!,
                        (m?.Criterias ?? new()).Select(c => new MetricCriteria
                        {
                            Name = c.MetricName, MetricName = c.MetricName, MetricNamespace = c.MetricNameSpace, Operator = c.Operator, Threshold = c.Threshold, TimeAggregation = c.Aggregation,
                        }).ToArray());
                    break;
                default:
                    var l = GetAzureLogAlertActionTemplate(row.Id);
                    proxy.CreateOrUpdateAzureLogAlertAction(settings, new LogAlertRuleRequest
                    {
                        Name = row.Name, Description = row.Description, ResourceGroup = resourceGroup, WorkspaceLocation = locationForNewResourceGroup,
                        SavedSearchQuery = l?.SavedSearchEntity?.Query!, TimeAggregation = l?.TimeAggregation!, MetricMeasureColumn = l?.MetricMeasureColumn!,
                        ThresholdOperator = l?.ThresholdOperator!, ThresholdValue = l?.ThresholdValue ?? 0, NumberOfEvaluationPeriods = l?.NumberOfEvaluationPeriods ?? 1,
                        MinFailingPeriodsToAlert = l?.MinFailingPeriodsToAlert ?? 1, Severity = l?.Severity!, ScheduleInterval = l?.Interval ?? 5,
                        ScheduleQueryTimeSpan = l?.QueryTimeSpan ?? 5, ActionGroupId = actionGroupId!, CustomEmailSubject = l?.CustomEmailSubject!, Enabled = row.Enabled,
                    });
                    break;
            }
            row.ResourceGroup = resourceGroup ?? "";
            Db.SaveChanges();
        }
    }

    private static T[] Split<T>(string? values) where T : struct, Enum =>
        (values ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(v => Enum.TryParse<T>(v, true, out var e) ? (T?)e : null).Where(e => e != null).Select(e => e!.Value).ToArray();

    public ActivityLogOperation[] GetAzureActivityLogOperations(int userId, string resourceType) =>
        FirstTenantProxy(userId, (proxy, settings) => proxy.GetAzureActivityLogOperations(settings, resourceType)) ?? [];

    public MetricDefinition[] GetAzureMetricDefinitions(int userId, int itemId, string resourceType)
    {
        Security.CheckUserAccess(Db, userId);
        return Proxy(itemId).GetAzureMetricDefinitions(O365Settings(itemId), resourceType) ?? [];
    }

    public SavedSearch[] GetAzureSavedSearches(int userId)
    {
        Security.CheckUserAccess(Db, userId);
        return Db.AlertsSavedSearches.AsNoTracking().OrderBy(s => s.Id).ToList()
            .Select(s => new SavedSearch { Id = s.Id, Name = s.Query.Length > 60 ? s.Query[..60] : s.Query }).ToArray();
    }

    /// <summary>The tenant's rules that no template names become templates of the organization's customer, marked as imported.</summary>
    public ResultObject SyncAlertRulesFromAzure(int itemId)
    {
        var item = OrgItem(itemId);
        var owner = Db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).First();
        var rules = Proxy(itemId).GetAzureAlertRules(O365Settings(itemId)) ?? [];
        var known = Db.AlertsTemplates.Where(t => t.UserId == owner).Select(t => t.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var added = 0;
        foreach (var rule in rules.Where(r => !string.IsNullOrEmpty(r.Name) && !known.Contains(r.Name)))
        {
            Db.AlertsTemplates.Add(new AlertsTemplatesEntity
            {
                UserId = owner, Name = rule.Name, Description = rule.Description ?? "", ResourceType = rule.ResourceType ?? "", Enabled = rule.Enabled,
                AlertType = (int)rule.AlertType, ResourceGroup = rule.ResourceGroup ?? "", AzureRuleId = rule.ResourceId ?? "",
                AzureTargetResourceId = rule.AzureTargetResourceId ?? "", ImportedFromItemId = itemId,
            });
            known.Add(rule.Name);
            added++;
        }
        Db.SaveChanges();
        var result = new ResultObject { IsSuccess = true };
        result.InfoMessages.Add($"Imported: {added}");
        return result;
    }

    /// <summary>A call made with the first tenant that the user reaches (catalogue reads that any tenant answers alike).</summary>
    private T? FirstTenantProxy<T>(int userId, Func<TalleRex.Core.Server.Client.MicrosoftOnlineServicesProxy, TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings, T> call)
    {
        Security.CheckUserAccess(Db, userId);
        var org = Orgs.GetOrganizationsWithO365Settings(userId).FirstOrDefault();
        return org == null ? default : call(Proxy(org.Id), O365Settings(org.Id));
    }

    #endregion
}
