using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Intune configuration over the settings catalog (IntuneSettingsCatalog, with its dependencies): the platform's
/// device templates (an administrator keeps them), an organization's agentless device profiles, and the compliance
/// profiles over the compliance settings. Each keeps its chosen settings as catalog id and value.
/// </summary>
public partial class WindowsAgentController
{
    private const string IntuneDeployProperty = "WindowsAgent.IntuneDeploy";

    #region The settings catalog

    /// <summary>The catalog's platform text names the platform ("windows10", "macOS", "iOS", "android").</summary>
    private static string PlatformText(IntuneSettingsPlatformType p) => p switch
    {
        IntuneSettingsPlatformType.Mac => "mac",
        IntuneSettingsPlatformType.iOS => "ios",
        IntuneSettingsPlatformType.Android => "android",
        _ => "windows",
    };

    private IQueryable<IntuneSettingsCatalogEntity> Catalog(IntuneSettingsPlatformType platform)
    {
        var text = PlatformText(platform);
        return _db.IntuneSettingsCatalog.Where(c => !c.Deleted && c.Platform.ToLower().Contains(text));
    }

    private Dictionary<int, IntuneSettingDependency[]> Dependencies(IEnumerable<int> catalogIds)
    {
        var ids = catalogIds.Distinct().ToList();
        return _db.IntuneSettingsCatalogDependency.Where(d => ids.Contains(d.IntuneSettingCatalogId)).ToList()
            .GroupBy(d => d.IntuneSettingCatalogId)
            .ToDictionary(g => g.Key, g => g.Select(d => new IntuneSettingDependency
            {
                Id = d.Id, DependentOn = d.DependentOn, ParentSettingId = d.ParentSettingId, DependedOnBy = d.DependedOnBy, Required = d.Required, IsOption = d.IsOption,
            }).ToArray());
    }

    private IntuneSetting[] ToSettings(List<IntuneSettingsCatalogEntity> rows)
    {
        var deps = Dependencies(rows.Select(r => r.Id));
        return rows.Select(c => new IntuneSetting
        {
            Id = c.Id, Platform = c.Platform, Category = c.Category, Name = c.Name, DisplayName = c.DisplayName, Description = c.Description, SettingId = c.SettingId,
            BaseUri = c.BaseUri, OffsetUri = c.OffsetUri, UxBehavior = c.UxBehavior, Options = c.Options, RootDefinitionId = c.RootDefinitionId, Deleted = c.Deleted,
            MarkedAsDeprecated = c.MarkedAsDeprecated, DefaultValue = c.DefaultValue, Dependencies = deps.GetValueOrDefault(c.Id) ?? [],
        }).ToArray();
    }

    private async Task<PagedData<IntuneSetting>> CatalogPage(IQueryable<IntuneSettingsCatalogEntity> query, string filterColumn, string filterValue, string orderBy,
        int pageSize, int pageIndex, string category)
    {
        if (!string.IsNullOrEmpty(category) && category != "All") // the selector's "All" asks for every category
            query = query.Where(c => c.Category == category);
        var v = (filterValue ?? "").Trim().ToLower();
        if (v != "")
            query = (filterColumn ?? "").ToLowerInvariant() switch
            {
                "category" => query.Where(c => c.Category.ToLower().Contains(v)),
                "description" => query.Where(c => c.Description.ToLower().Contains(v)),
                _ => query.Where(c => c.DisplayName.ToLower().Contains(v) || c.Name.ToLower().Contains(v)),
            };
        var (column, desc) = SortOf(orderBy);
        query = column == "category"
            ? desc ? query.OrderByDescending(c => c.Category).ThenBy(c => c.DisplayName) : query.OrderBy(c => c.Category).ThenBy(c => c.DisplayName)
            : desc ? query.OrderByDescending(c => c.DisplayName) : query.OrderBy(c => c.DisplayName);
        var total = await query.CountAsync();
        if (pageSize > 0)
            query = query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<IntuneSetting> { Data = ToSettings(await query.ToListAsync()).ToList(), Total = total };
    }

    /// <summary>
    /// The catalog's settings of the platform that the devices settings profile does not hold yet (its id, as the devices
    /// page's Intune tab sends it; its Intune settings keep them by setting ID).
    /// </summary>
    public Task<PagedData<IntuneSetting>> GetIntuneSettings(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex,
        IntuneSettingsPlatformType platform, string category)
    {
        var json = _db.WinAgentSettingsValues.Where(v => v.SettingId == templateId && v.Key.Name == nameof(WinAgentSettingsKey.IntuneSettings)).Select(v => v.Value).FirstOrDefault();
        var own = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<DeviceIntuneSettings>(json);
        var held = (own?.TextSettings?.Keys ?? Enumerable.Empty<string>()).Concat(own?.ToggleSettings?.Keys ?? Enumerable.Empty<string>())
            .Concat(own?.SelectSettings?.Keys ?? Enumerable.Empty<string>()).ToList();
        return CatalogPage(Catalog(platform).Where(c => !held.Contains(c.SettingId)), filterColumn, filterValue, orderBy, pageSize, pageIndex, category);
    }

    /// <summary>The catalog's settings of the platform that the device template does not hold yet (a new one, id 0, holds none).</summary>
    public Task<PagedData<IntuneSetting>> GetIntuneSettingsForTemplate(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex,
        IntuneSettingsPlatformType platform, string category)
    {
        var taken = _db.IntuneDeviceTemplateSetting.Where(s => s.DeviceTemplateId == templateId).Select(s => s.SettingsCatalogId);
        return CatalogPage(Catalog(platform).Where(c => !taken.Contains(c.Id)), filterColumn, filterValue, orderBy, pageSize, pageIndex, category);
    }

    public async Task<string[]> GetIntuneSettingsCategories() =>
        await _db.IntuneSettingsCatalog.Where(c => !c.Deleted && c.Category != null && c.Category != "").Select(c => c.Category).Distinct().OrderBy(c => c).ToArrayAsync();

    /// <summary>The catalog's settings that the agent profile's Intune switches name (its text, toggle and select settings).</summary>
    public async Task<IntuneSetting[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettings templateIntuneSettings, IntuneSettingsPlatformType platform)
    {
        var names = (templateIntuneSettings?.TextSettings?.Keys ?? Enumerable.Empty<string>())
            .Concat(templateIntuneSettings?.ToggleSettings?.Keys ?? Enumerable.Empty<string>())
            .Concat(templateIntuneSettings?.SelectSettings?.Keys ?? Enumerable.Empty<string>()).Distinct().ToList();
        return ToSettings(await Catalog(platform).Where(c => names.Contains(c.SettingId) || names.Contains(c.Name)).ToListAsync());
    }

    /// <summary>The settings that depend on the given ones (by their catalog setting ids).</summary>
    public async Task<IntuneSetting[]> LoadDependentIntuneCatalogSettings(string[] setingsIds)
    {
        var ids = setingsIds ?? [];
        var dependents = _db.IntuneSettingsCatalogDependency.Where(d => ids.Contains(d.DependentOn) || ids.Contains(d.ParentSettingId)).Select(d => d.IntuneSettingCatalogId);
        return ToSettings(await _db.IntuneSettingsCatalog.Where(c => !c.Deleted && dependents.Contains(c.Id) && !ids.Contains(c.SettingId)).ToListAsync());
    }

    /// <summary>The settings under a setting: those whose dependency names it as their parent.</summary>
    public async Task<IntuneSetting[]> GetChildIntuneCatalogSettings(string settingId)
    {
        var children = _db.IntuneSettingsCatalogDependency.Where(d => d.ParentSettingId == settingId).Select(d => d.IntuneSettingCatalogId);
        return ToSettings(await _db.IntuneSettingsCatalog.Where(c => !c.Deleted && children.Contains(c.Id)).OrderBy(c => c.DisplayName).ToListAsync());
    }

    /// <summary>
    /// A policy exported from Intune (its JSON "settings", each a settingInstance with a settingDefinitionId and a
    /// value): the catalog's settings that it names, with their values.
    /// </summary>
    public async Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformType platform)
    {
        JToken root;
        try { root = JToken.Parse(global::System.Text.Encoding.UTF8.GetString(fileContent ?? [])); }
        catch (JsonException) { throw new ArgumentException("The file is not an Intune policy export (JSON).", nameof(fileContent)); }
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var instance in root.SelectTokens("$..settingInstance").OfType<JObject>())
        {
            var id = instance.Value<string>("settingDefinitionId");
            if (string.IsNullOrEmpty(id))
                continue;
            var value = instance.SelectToken("choiceSettingValue.value") ?? instance.SelectToken("simpleSettingValue.value");
            values[id] = value?.ToString() ?? "";
        }
        var ids = values.Keys.ToList();
        var settings = ToSettings(await Catalog(platform).Where(c => ids.Contains(c.SettingId)).ToListAsync());
        return new ImportedIntuneSettings { Items = settings.Select(s => new ImportedItem { Setting = s, Value = values[s.SettingId] }).ToArray() };
    }

    public async Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformType platform)
    {
        var ids = templateIds ?? [];
        return await ImportFrom(_db.IntuneDeviceTemplateSetting.Where(s => ids.Contains(s.DeviceTemplateId)), platform);
    }

    public async Task<ImportedIntuneSettings> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformType platform)
    {
        var baseline = _db.IntuneDeviceTemplate.Where(t => t.BaselinePolicy && t.PlatformType == (int)platform).Select(t => t.Id);
        return await ImportFrom(_db.IntuneDeviceTemplateSetting.Where(s => baseline.Contains(s.DeviceTemplateId)), platform);
    }

    /// <summary>The templates' settings, each once (the last template's value where two hold it).</summary>
    private async Task<ImportedIntuneSettings> ImportFrom(IQueryable<IntuneDeviceTemplateSettingEntity> rows, IntuneSettingsPlatformType platform)
    {
        var values = (await rows.OrderBy(s => s.DeviceTemplateId).Select(s => new { s.SettingsCatalogId, s.SettingValue }).ToListAsync())
            .GroupBy(s => s.SettingsCatalogId).ToDictionary(g => g.Key, g => g.Last().SettingValue);
        var ids = values.Keys.ToList();
        var settings = ToSettings(await Catalog(platform).Where(c => ids.Contains(c.Id)).ToListAsync());
        return new ImportedIntuneSettings { Items = settings.Select(s => new ImportedItem { Setting = s, Value = values[s.Id] }).ToArray() };
    }

    #endregion

    #region Device templates (platform)

    private void CheckIntuneTemplatesChange()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator keeps the Intune device templates.");
    }

    private IntuneDeviceTemplateSetting[] SettingsOf(List<(int Id, int Owner, int CatalogId, string Value)> rows)
    {
        var ids = rows.Select(r => r.CatalogId).Distinct().ToList();
        var catalog = _db.IntuneSettingsCatalog.Where(c => ids.Contains(c.Id)).ToDictionary(c => c.Id);
        var deps = Dependencies(ids);
        return rows.Select(r =>
        {
            catalog.TryGetValue(r.CatalogId, out var c);
            return new IntuneDeviceTemplateSetting
            {
                Id = r.Id, TemplateId = r.Owner, SettingCatalogId = r.CatalogId, Value = r.Value, SettingId = c?.SettingId!, Options = c?.Options!,
                UxBehavior = c?.UxBehavior!, Category = c?.Category!, DisplayName = c?.DisplayName!, Dependencies = deps.GetValueOrDefault(r.CatalogId) ?? [],
            };
        }).ToArray();
    }

    private IntuneDeviceTemplate ToDeviceTemplate(IntuneDeviceTemplateEntity t, bool withSettings) => new()
    {
        Id = t.Id, Name = t.Name, Platform = (IntuneSettingsPlatformType)t.PlatformType, BaselinePolicy = t.BaselinePolicy,
        Settings = withSettings
            ? SettingsOf(_db.IntuneDeviceTemplateSetting.Where(s => s.DeviceTemplateId == t.Id).Select(s => new { s.Id, s.DeviceTemplateId, s.SettingsCatalogId, s.SettingValue }).ToList()
                .Select(s => (s.Id, s.DeviceTemplateId, s.SettingsCatalogId, s.SettingValue)).ToList())
            : [],
    };

    public async Task<PagedData<IntuneDeviceTemplate>> GetIntuneDeviceTemplates(string filterValue, string orderBy, int pageSize, int pageIndex, IntuneSettingsPlatformType[] platforms)
    {
        var query = _db.IntuneDeviceTemplate.AsQueryable();
        if (platforms is { Length: > 0 })
        {
            var p = platforms.Select(x => (int)x).ToList();
            query = query.Where(t => p.Contains(t.PlatformType));
        }
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var v = filterValue.Trim().ToLower();
            query = query.Where(t => t.Name.ToLower().Contains(v));
        }
        var (_, desc) = SortOf(orderBy);
        query = desc ? query.OrderByDescending(t => t.Name) : query.OrderBy(t => t.Name);
        var total = await query.CountAsync();
        if (pageSize > 0)
            query = query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<IntuneDeviceTemplate> { Data = (await query.ToListAsync()).Select(t => ToDeviceTemplate(t, false)).ToList(), Total = total };
    }

    public async Task<IntuneDeviceTemplate> GetIntuneDeviceTemplate(int templateId) =>
        await _db.IntuneDeviceTemplate.FirstOrDefaultAsync(t => t.Id == templateId) is { } t ? ToDeviceTemplate(t, true) : null!;

    public async Task<int> CreateIntuneDeviceTemplate(IntuneDeviceTemplate template)
    {
        CheckIntuneTemplatesChange();
        ArgumentNullException.ThrowIfNull(template);
        var row = new IntuneDeviceTemplateEntity { Name = RequiredName(template.Name), PlatformType = (int)(template.Platform ?? IntuneSettingsPlatformType.Windows), BaselinePolicy = template.BaselinePolicy };
        _db.IntuneDeviceTemplate.Add(row);
        await _db.SaveChangesAsync();
        await ReplaceTemplateSettings(row.Id, template.Settings);
        return row.Id;
    }

    public async Task UpdateIntuneDeviceTemplate(IntuneDeviceTemplate template)
    {
        CheckIntuneTemplatesChange();
        ArgumentNullException.ThrowIfNull(template);
        var row = await _db.IntuneDeviceTemplate.FirstOrDefaultAsync(t => t.Id == template.Id) ?? throw new ArgumentException($"Template {template.Id} doesn't exist.", nameof(template));
        row.Name = RequiredName(template.Name);
        if (template.Platform is IntuneSettingsPlatformType p)
            row.PlatformType = (int)p;
        row.BaselinePolicy = template.BaselinePolicy;
        await ReplaceTemplateSettings(row.Id, template.Settings);
    }

    private async Task ReplaceTemplateSettings(int templateId, IntuneDeviceTemplateSetting[]? settings)
    {
        if (settings == null)
        {
            await _db.SaveChangesAsync();
            return;
        }
        _db.IntuneDeviceTemplateSetting.RemoveRange(_db.IntuneDeviceTemplateSetting.Where(s => s.DeviceTemplateId == templateId));
        foreach (var s in settings.Where(s => s.SettingCatalogId > 0).GroupBy(s => s.SettingCatalogId).Select(g => g.Last()))
            _db.IntuneDeviceTemplateSetting.Add(new IntuneDeviceTemplateSettingEntity { DeviceTemplateId = templateId, SettingsCatalogId = s.SettingCatalogId, SettingValue = s.Value ?? "" });
        await _db.SaveChangesAsync();
    }

    public async Task DeleteIntuneDeviceTemplate(int templateId)
    {
        CheckIntuneTemplatesChange();
        _db.IntuneDeviceTemplateSetting.RemoveRange(_db.IntuneDeviceTemplateSetting.Where(s => s.DeviceTemplateId == templateId));
        _db.IntuneDeviceTemplate.RemoveRange(_db.IntuneDeviceTemplate.Where(t => t.Id == templateId));
        await _db.SaveChangesAsync();
    }

    private static string RequiredName(string name) =>
        string.IsNullOrWhiteSpace(name) ? throw new ArgumentException("A name is needed.", nameof(name)) : name.Trim();

    #endregion

    #region Agentless device profiles (an organization's)

    private IntuneAgentlessDeviceProfile ToAgentless(IntuneAgentlessDeviceProfileEntity p, bool withSettings) => new()
    {
        Id = p.Id, Name = p.Name, OrgItemId = p.OrgItemId, Platform = (IntuneSettingsPlatformType)p.PlatformType, OwnershipType = (IntuneDeviceOwnershipType)p.OwnershipType,
        Settings = withSettings
            ? SettingsOf(_db.IntuneAgentlessDeviceProfileSetting.Where(s => s.DeviceProfileId == p.Id).Select(s => new { s.Id, s.DeviceProfileId, s.SettingsCatalogId, s.SettingValue }).ToList()
                .Select(s => (s.Id, s.DeviceProfileId, s.SettingsCatalogId, s.SettingValue)).ToList())
            : [],
    };

    public async Task<PagedData<IntuneAgentlessDeviceProfile>> GetIntuneDeviceAgentlessProfiles(string filterValue, string orderBy, int pageSize, int pageIndex,
        IntuneSettingsPlatformType[] platforms, int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        var query = _db.IntuneAgentlessDeviceProfile.Where(p => p.OrgItemId == orgItemId);
        if (platforms is { Length: > 0 })
        {
            var list = platforms.Select(x => (int)x).ToList();
            query = query.Where(p => list.Contains(p.PlatformType));
        }
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var v = filterValue.Trim().ToLower();
            query = query.Where(p => p.Name.ToLower().Contains(v));
        }
        var (_, desc) = SortOf(orderBy);
        query = desc ? query.OrderByDescending(p => p.Name) : query.OrderBy(p => p.Name);
        var total = await query.CountAsync();
        if (pageSize > 0)
            query = query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<IntuneAgentlessDeviceProfile> { Data = (await query.ToListAsync()).Select(p => ToAgentless(p, false)).ToList(), Total = total };
    }

    private async Task<IntuneAgentlessDeviceProfileEntity> AgentlessRow(int profileId)
    {
        var row = await _db.IntuneAgentlessDeviceProfile.FirstOrDefaultAsync(p => p.Id == profileId) ?? throw new ArgumentException($"Profile {profileId} doesn't exist.", nameof(profileId));
        CheckOrgItemAccess(row.OrgItemId);
        return row;
    }

    public async Task<IntuneAgentlessDeviceProfile> GetIntuneAgentlessDeviceProfile(int profileId) => ToAgentless(await AgentlessRow(profileId), true);

    public async Task<int> CreateIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        CheckOrgItemAccess(profile.OrgItemId);
        var row = new IntuneAgentlessDeviceProfileEntity
        {
            Name = string.IsNullOrWhiteSpace(profile.Name) ? $"{profile.Platform ?? IntuneSettingsPlatformType.Windows} {profile.OwnershipType ?? IntuneDeviceOwnershipType.Both}" : profile.Name.Trim(),
            OrgItemId = profile.OrgItemId, PlatformType = (int)(profile.Platform ?? IntuneSettingsPlatformType.Windows), OwnershipType = (int)(profile.OwnershipType ?? IntuneDeviceOwnershipType.Both),
        };
        _db.IntuneAgentlessDeviceProfile.Add(row);
        await _db.SaveChangesAsync();
        await ReplaceAgentlessSettings(row.Id, profile.Settings);
        return row.Id;
    }

    public async Task UpdateIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        var row = await AgentlessRow(profile.Id);
        if (!string.IsNullOrWhiteSpace(profile.Name))
            row.Name = profile.Name.Trim();
        if (profile.Platform is IntuneSettingsPlatformType p)
            row.PlatformType = (int)p;
        if (profile.OwnershipType is IntuneDeviceOwnershipType o)
            row.OwnershipType = (int)o;
        await ReplaceAgentlessSettings(row.Id, profile.Settings);
    }

    private async Task ReplaceAgentlessSettings(int profileId, IntuneDeviceTemplateSetting[]? settings)
    {
        if (settings != null)
        {
            _db.IntuneAgentlessDeviceProfileSetting.RemoveRange(_db.IntuneAgentlessDeviceProfileSetting.Where(s => s.DeviceProfileId == profileId));
            foreach (var s in settings.Where(s => s.SettingCatalogId > 0).GroupBy(s => s.SettingCatalogId).Select(g => g.Last()))
                _db.IntuneAgentlessDeviceProfileSetting.Add(new IntuneAgentlessDeviceProfileSettingEntity { DeviceProfileId = profileId, SettingsCatalogId = s.SettingCatalogId, SettingValue = s.Value ?? "" });
        }
        await _db.SaveChangesAsync();
    }

    public async Task DeleteIntuneAgentlessDeviceProfile(int profileId)
    {
        var row = await AgentlessRow(profileId);
        _db.IntuneAgentlessDeviceProfileSetting.RemoveRange(_db.IntuneAgentlessDeviceProfileSetting.Where(s => s.DeviceProfileId == profileId));
        _db.IntuneAgentlessDeviceProfile.Remove(row);
        await _db.SaveChangesAsync();
    }

    #endregion

    #region Compliance profiles

    private static IntuneComplianceProfilePlatform? CompliancePlatform(IntuneCompliancePlatformType p) => p switch
    {
        IntuneCompliancePlatformType.Windows => IntuneComplianceProfilePlatform.Windows,
        IntuneCompliancePlatformType.Mac => IntuneComplianceProfilePlatform.MacOs,
        IntuneCompliancePlatformType.iOS => IntuneComplianceProfilePlatform.iOs,
        IntuneCompliancePlatformType.Android => IntuneComplianceProfilePlatform.Android,
        _ => null,
    };

    /// <summary>The platforms asked for; All (or none) leaves the list unfiltered.</summary>
    private static List<int>? PlatformFilter(IntuneCompliancePlatformType[] platforms) =>
        platforms == null || platforms.Length == 0 || platforms.Contains(IntuneCompliancePlatformType.All)
            ? null : platforms.Select(CompliancePlatform).Where(p => p != null).Select(p => (int)p!.Value).ToList();

    public async Task<IntuneComplianceSetting[]> GetIntuneComplianceSettings() =>
        (await _db.IntuneComplianceSetting.OrderBy(s => s.Platform).ThenBy(s => s.Category).ThenBy(s => s.DisplayName).ToListAsync())
        .Select(s => new IntuneComplianceSetting
        {
            Id = s.Id, Platform = (IntuneComplianceProfilePlatform)s.Platform, Category = s.Category, Name = s.Name, DisplayName = s.DisplayName,
            ControlType = s.ControlType, AvailableValues = s.AvailableValues, DependsOnSetting = s.DependsOnSetting, DependsOnValue = s.DependsOnValue,
        }).ToArray();

    private static IntuneComplianceProfileSettingItem[] ComplianceItems(IEnumerable<(int Id, int ProfileId, int SettingId, string Value)> rows) =>
        rows.Select(r => new IntuneComplianceProfileSettingItem { Id = r.Id, ProfileId = r.ProfileId, SettingId = r.SettingId, SettingValue = r.Value }).ToArray();

    public async Task<PagedData<IntuneComplianceDevicesProfile>> GetIntuneComplianceProfiles(string filterValue, string orderBy, int pageSize, int pageIndex,
        IntuneCompliancePlatformType[] platforms)
    {
        var query = _db.IntuneComplianceProfile.AsQueryable();
        if (PlatformFilter(platforms) is { } list)
            query = query.Where(p => list.Contains(p.Platform));
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var v = filterValue.Trim().ToLower();
            query = query.Where(p => p.Name.ToLower().Contains(v));
        }
        var (_, desc) = SortOf(orderBy);
        query = desc ? query.OrderByDescending(p => p.Name) : query.OrderBy(p => p.Name);
        var total = await query.CountAsync();
        if (pageSize > 0)
            query = query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<IntuneComplianceDevicesProfile>
        {
            Data = (await query.ToListAsync()).Select(p => new IntuneComplianceDevicesProfile { Id = p.Id, Name = p.Name, Platform = (IntuneComplianceProfilePlatform)p.Platform, Settings = [] }).ToList(),
            Total = total,
        };
    }

    public async Task<IntuneComplianceDevicesProfile> GetIntuneComplianceProfile(int templateId)
    {
        var p = await _db.IntuneComplianceProfile.FirstOrDefaultAsync(x => x.Id == templateId);
        if (p == null)
            return null!;
        var rows = await _db.IntuneComplianceProfileSettings.Where(s => s.ProfileId == p.Id).Select(s => new { s.Id, s.ProfileId, s.SettingId, s.SettingValue }).ToListAsync();
        return new IntuneComplianceDevicesProfile
        {
            Id = p.Id, Name = p.Name, Platform = (IntuneComplianceProfilePlatform)p.Platform,
            Settings = ComplianceItems(rows.Select(r => (r.Id, r.ProfileId, r.SettingId, r.SettingValue))),
        };
    }

    /// <summary>Adds (Id 0) or saves the platform's compliance profile with its settings; answers its id.</summary>
    public async Task<int> SetIntuneComplianceProfile(IntuneComplianceDevicesProfile profile)
    {
        CheckIntuneTemplatesChange();
        ArgumentNullException.ThrowIfNull(profile);
        var row = profile.Id > 0 ? await _db.IntuneComplianceProfile.FirstOrDefaultAsync(p => p.Id == profile.Id) ?? throw new ArgumentException($"Profile {profile.Id} doesn't exist.", nameof(profile))
            : _db.IntuneComplianceProfile.Add(new IntuneComplianceProfileEntity()).Entity;
        row.Name = RequiredName(profile.Name);
        row.Platform = (int)(profile.Platform ?? IntuneComplianceProfilePlatform.Windows);
        await _db.SaveChangesAsync();
        if (profile.Settings != null)
        {
            _db.IntuneComplianceProfileSettings.RemoveRange(_db.IntuneComplianceProfileSettings.Where(s => s.ProfileId == row.Id));
            foreach (var s in profile.Settings.Where(s => s.SettingId > 0).GroupBy(s => s.SettingId).Select(g => g.Last()))
                _db.IntuneComplianceProfileSettings.Add(new IntuneComplianceProfileSettingsEntity { ProfileId = row.Id, SettingId = s.SettingId, SettingValue = s.SettingValue ?? "" });
            await _db.SaveChangesAsync();
        }
        return row.Id;
    }

    public async Task DeleteIntuneComplianceTemplate(int templateId)
    {
        CheckIntuneTemplatesChange();
        _db.IntuneComplianceProfileSettings.RemoveRange(_db.IntuneComplianceProfileSettings.Where(s => s.ProfileId == templateId));
        _db.IntuneComplianceProfile.RemoveRange(_db.IntuneComplianceProfile.Where(p => p.Id == templateId));
        await _db.SaveChangesAsync();
    }

    public async Task<PagedData<IntuneComplianceAgentlessProfile>> GetIntuneComplianceAgentlessProfiles(string filterValue, string orderBy, int pageSize, int pageIndex,
        IntuneCompliancePlatformType[] platforms, int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        var query = _db.IntuneComplianceAgentlessProfile.Where(p => p.OrgItemId == orgItemId);
        if (PlatformFilter(platforms) is { } list)
            query = query.Where(p => list.Contains(p.Platform));
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var v = filterValue.Trim().ToLower();
            query = query.Where(p => p.Name.ToLower().Contains(v));
        }
        var (_, desc) = SortOf(orderBy);
        query = desc ? query.OrderByDescending(p => p.Name) : query.OrderBy(p => p.Name);
        var total = await query.CountAsync();
        if (pageSize > 0)
            query = query.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize);
        return new PagedData<IntuneComplianceAgentlessProfile>
        {
            Data = (await query.ToListAsync()).Select(p => new IntuneComplianceAgentlessProfile
            {
                Id = p.Id, Name = p.Name, OrgItemId = p.OrgItemId, Platform = (IntuneComplianceProfilePlatform)p.Platform, Ownership = (IntuneDeviceOwnershipType)p.Ownership, Settings = [],
            }).ToList(),
            Total = total,
        };
    }

    private async Task<IntuneComplianceAgentlessProfileEntity> ComplianceAgentlessRow(int profileId)
    {
        var row = await _db.IntuneComplianceAgentlessProfile.FirstOrDefaultAsync(p => p.Id == profileId) ?? throw new ArgumentException($"Profile {profileId} doesn't exist.", nameof(profileId));
        CheckOrgItemAccess(row.OrgItemId);
        return row;
    }

    public async Task<IntuneComplianceAgentlessProfile> GetIntuneComplianceAgentlessProfile(int profileId)
    {
        var p = await ComplianceAgentlessRow(profileId);
        var rows = await _db.IntuneComplianceAgentlessProfileSettings.Where(s => s.ProfileId == p.Id).Select(s => new { s.Id, s.ProfileId, s.SettingId, s.SettingValue }).ToListAsync();
        return new IntuneComplianceAgentlessProfile
        {
            Id = p.Id, Name = p.Name, OrgItemId = p.OrgItemId, Platform = (IntuneComplianceProfilePlatform)p.Platform, Ownership = (IntuneDeviceOwnershipType)p.Ownership,
            Settings = ComplianceItems(rows.Select(r => (r.Id, r.ProfileId, r.SettingId, r.SettingValue))),
        };
    }

    public async Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        IntuneComplianceAgentlessProfileEntity row;
        if (profile.Id > 0)
            row = await ComplianceAgentlessRow(profile.Id);
        else
        {
            CheckOrgItemAccess(profile.OrgItemId);
            row = _db.IntuneComplianceAgentlessProfile.Add(new IntuneComplianceAgentlessProfileEntity { OrgItemId = profile.OrgItemId }).Entity;
        }
        row.Platform = (int)(profile.Platform ?? IntuneComplianceProfilePlatform.Windows);
        row.Ownership = (int)(profile.Ownership ?? IntuneDeviceOwnershipType.Both);
        row.Name = string.IsNullOrWhiteSpace(profile.Name) ? $"{(IntuneComplianceProfilePlatform)row.Platform} {(IntuneDeviceOwnershipType)row.Ownership}" : profile.Name.Trim();
        await _db.SaveChangesAsync();
        if (profile.Settings != null)
        {
            _db.IntuneComplianceAgentlessProfileSettings.RemoveRange(_db.IntuneComplianceAgentlessProfileSettings.Where(s => s.ProfileId == row.Id));
            foreach (var s in profile.Settings.Where(s => s.SettingId > 0).GroupBy(s => s.SettingId).Select(g => g.Last()))
                _db.IntuneComplianceAgentlessProfileSettings.Add(new IntuneComplianceAgentlessProfileSettingsEntity { ProfileId = row.Id, SettingId = s.SettingId, SettingValue = s.SettingValue ?? "" });
            await _db.SaveChangesAsync();
        }
        return row.Id;
    }

    public async Task DeleteIntuneComplianceAgentlessProfile(int profileId)
    {
        var row = await ComplianceAgentlessRow(profileId);
        _db.IntuneComplianceAgentlessProfileSettings.RemoveRange(_db.IntuneComplianceAgentlessProfileSettings.Where(s => s.ProfileId == profileId));
        _db.IntuneComplianceAgentlessProfile.Remove(row);
        await _db.SaveChangesAsync();
    }

    #endregion

    #region Deploying the agent through Intune

    /// <summary>How the organization deploys the agent as an Intune app; kept on the organization's item.</summary>
    public WindowsAgentIntuneDeploySettingsView GetWindowsAgentIntuneDeploySettings(int orgItemId)
    {
        CheckOrgItemAccess(orgItemId);
        return ItemProperties(orgItemId).TryGetValue(IntuneDeployProperty, out var json) && !string.IsNullOrEmpty(json)
            ? JsonConvert.DeserializeObject<WindowsAgentIntuneDeploySettingsView>(json) ?? new WindowsAgentIntuneDeploySettingsView()
            : new WindowsAgentIntuneDeploySettingsView();
    }

    public void SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsView settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        CheckOrgItemAccess(orgItemId);
        SetItemProperty(orgItemId, IntuneDeployProperty, JsonConvert.SerializeObject(settings));
        _db.SaveChanges();
    }

    #endregion
}
