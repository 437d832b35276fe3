using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using Template = TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Windows Autopilot deployment profiles: the platform's (no organization) and an organization's own. An organization
/// sees the platform's beside its own; its default (the one new device settings take) is its own where it marked one,
/// else the platform's Default template.
/// </summary>
public partial class WindowsAgentController
{
    private void CheckTemplateAccess(int? orgItemId, bool change)
    {
        if (orgItemId is int id && id > 0)
            CheckOrgItemAccess(id);
        else if (change && !_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the platform's Autopilot templates.");
    }

    private static Template ToTemplate(WindowsAutopilotTemplateEntity e) => new()
    {
        Id = e.Id, ItemId = e.ItemId, Type = (WindowsAutopilotTemplateType)e.Type, Name = e.Name, Description = e.Description!,
        DeploymentMode = (WindowsAutopilotTemplateDeploymentMode)e.DeploymentMode, AzureAdJoinType = (WindowsAutopilotTemplateAzureAdJoinType)e.AzureAdJoinType,
        HybridAzureADJoinSkipConnectivityCheck = e.HybridAzureADJoinSkipConnectivityCheck, EulaHidden = e.EulaHidden, PrivacySettingsHidden = e.PrivacySettingsHidden,
        EscapeLinkHidden = e.EscapeLinkHidden,
        ShowMicrosoftSoftwareLicenseTerms = e.EulaHidden ? WindowsAutopilotTemplateShowHideType.Hide : WindowsAutopilotTemplateShowHideType.Show,
        ShowPrivacySettings = e.PrivacySettingsHidden ? WindowsAutopilotTemplateShowHideType.Hide : WindowsAutopilotTemplateShowHideType.Show,
        HideChangeAccountOptions = e.EscapeLinkHidden ? WindowsAutopilotTemplateShowHideType.Hide : WindowsAutopilotTemplateShowHideType.Show,
        UserAccountType = (WindowsAutopilotTemplateUserAccountType)e.UserAccountType, PreprovisioningAllowed = e.PreprovisioningAllowed, Locale = e.Locale!,
        KeyboardSelectionPageSkipped = e.KeyboardSelectionPageSkipped, DeviceNameTemplate = e.DeviceNameTemplate!,
        ApplyDeviceNameTemplate = string.IsNullOrEmpty(e.DeviceNameTemplate) ? WindowsAutopilotTemplateYesNoType.No : WindowsAutopilotTemplateYesNoType.Yes,
        ConvertAllTargetedDevicesToAutopilot = e.ConvertAllTargetedDevicesToAutopilot, IsDefaultForNewDeviceSettings = e.IsDefaultForNewDeviceSettings,
    };

    /// <summary>The page's show/hide and yes/no choices are what the row keeps.</summary>
    private static void CopyTemplate(Template t, WindowsAutopilotTemplateEntity e)
    {
        e.Name = string.IsNullOrWhiteSpace(t.Name) ? e.Name ?? "Autopilot profile" : t.Name.Trim();
        e.Description = t.Description;
        e.DeploymentMode = (int)t.DeploymentMode;
        e.AzureAdJoinType = (int)t.AzureAdJoinType;
        e.HybridAzureADJoinSkipConnectivityCheck = t.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinType.MicrosoftEntraHybridJoined ? t.HybridAzureADJoinSkipConnectivityCheck : null;
        e.EulaHidden = t.ShowMicrosoftSoftwareLicenseTerms == WindowsAutopilotTemplateShowHideType.Hide;
        e.PrivacySettingsHidden = t.ShowPrivacySettings == WindowsAutopilotTemplateShowHideType.Hide;
        e.EscapeLinkHidden = t.HideChangeAccountOptions == WindowsAutopilotTemplateShowHideType.Hide;
        e.UserAccountType = (int)t.UserAccountType;
        e.PreprovisioningAllowed = t.PreprovisioningAllowed;
        e.Locale = t.Locale;
        e.KeyboardSelectionPageSkipped = t.KeyboardSelectionPageSkipped;
        e.DeviceNameTemplate = t.ApplyDeviceNameTemplate == WindowsAutopilotTemplateYesNoType.Yes ? t.DeviceNameTemplate : null;
        e.ConvertAllTargetedDevicesToAutopilot = t.ConvertAllTargetedDevicesToAutopilot;
        e.IsDefaultForNewDeviceSettings = t.IsDefaultForNewDeviceSettings;
    }

    private IQueryable<WindowsAutopilotTemplateEntity> VisibleTemplates(int? orgItemId) =>
        _db.WindowsAutopilotTemplate.Where(t => t.ItemId == null || (orgItemId != null && t.ItemId == orgItemId));

    public async Task<IEnumerable<Template>> GetWindowsAutopilotTemplates(int? orgItemId)
    {
        CheckTemplateAccess(orgItemId, false);
        return (await VisibleTemplates(orgItemId).OrderBy(t => t.ItemId != null).ThenBy(t => t.Name).ToListAsync()).Select(ToTemplate).ToList();
    }

    public async Task<Template> GetWindowsAutopilotTemplate(int? orgItemId, int id)
    {
        CheckTemplateAccess(orgItemId, false);
        return await VisibleTemplates(orgItemId).FirstOrDefaultAsync(t => t.Id == id) is { } e ? ToTemplate(e) : null!;
    }

    public async Task<Template> GetWindowsAutopilotTemplateDefault(int? orgItemId)
    {
        CheckTemplateAccess(orgItemId, false);
        var rows = await VisibleTemplates(orgItemId).ToListAsync();
        var pick = rows.Where(t => t.ItemId != null && t.IsDefaultForNewDeviceSettings).OrderBy(t => t.Id).FirstOrDefault()
                   ?? rows.Where(t => t.ItemId == null && t.IsDefaultForNewDeviceSettings).OrderBy(t => t.Id).FirstOrDefault()
                   ?? rows.Where(t => t.Type == (int)WindowsAutopilotTemplateType.Default).OrderBy(t => t.ItemId != null).ThenBy(t => t.Id).FirstOrDefault();
        return pick == null ? null! : ToTemplate(pick);
    }

    /// <summary>Only one template of a level is the default for new device settings.</summary>
    private async Task KeepOneDefault(WindowsAutopilotTemplateEntity e)
    {
        if (!e.IsDefaultForNewDeviceSettings)
            return;
        foreach (var other in await _db.WindowsAutopilotTemplate.Where(t => t.ItemId == e.ItemId && t.Id != e.Id && t.IsDefaultForNewDeviceSettings).ToListAsync())
            other.IsDefaultForNewDeviceSettings = false;
    }

    public async Task AddWindowsAutopilotTemplate(Template windowsAutopilotTemplate)
    {
        ArgumentNullException.ThrowIfNull(windowsAutopilotTemplate);
        CheckTemplateAccess(windowsAutopilotTemplate.ItemId, true);
        var e = new WindowsAutopilotTemplateEntity { ItemId = windowsAutopilotTemplate.ItemId, Type = (int)WindowsAutopilotTemplateType.Custom, CreatedDate = DateTime.UtcNow };
        CopyTemplate(windowsAutopilotTemplate, e);
        _db.WindowsAutopilotTemplate.Add(e);
        await _db.SaveChangesAsync();
        await KeepOneDefault(e);
        await _db.SaveChangesAsync();
        windowsAutopilotTemplate.Id = e.Id;
    }

    public async Task UpdateWindowsAutopilotTemplate(Template windowsAutopilotTemplate)
    {
        ArgumentNullException.ThrowIfNull(windowsAutopilotTemplate);
        var e = await _db.WindowsAutopilotTemplate.FirstOrDefaultAsync(t => t.Id == windowsAutopilotTemplate.Id)
                ?? throw new ArgumentException($"Autopilot template {windowsAutopilotTemplate.Id} doesn't exist.", nameof(windowsAutopilotTemplate));
        CheckTemplateAccess(e.ItemId, true);
        CopyTemplate(windowsAutopilotTemplate, e);
        e.UpdatedDate = DateTime.UtcNow;
        await KeepOneDefault(e);
        await _db.SaveChangesAsync();
    }

    /// <summary>A Default template stays; answers whether the template was removed.</summary>
    public async Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id)
    {
        var e = await VisibleTemplates(orgItemId).FirstOrDefaultAsync(t => t.Id == id);
        if (e == null || e.Type == (int)WindowsAutopilotTemplateType.Default)
            return false;
        CheckTemplateAccess(e.ItemId, true);
        _db.WindowsAutopilotTemplate.Remove(e);
        await _db.SaveChangesAsync();
        return true;
    }

    /// <summary>The values that an add page starts from, of a template that the caller reads, named "Copy of ..." (the
    /// page adds it); null when there is no template of that id (an add page without one to copy asks with 0).</summary>
    public async Task<Template> CopyWindowsAutopilotTemplate(int? orgItemId, int id)
    {
        var source = await _db.WindowsAutopilotTemplate.FirstOrDefaultAsync(t => t.Id == id);
        if (source == null)
            return null!;
        CheckTemplateAccess(source.ItemId, false);
        var copy = ToTemplate(source);
        copy.Name = "Copy of " + source.Name;
        copy.ItemId = orgItemId ?? source.ItemId;
        copy.IsDefaultForNewDeviceSettings = false;
        return copy;
    }

    /// <summary>The template takes the settings of the platform's Default template again (its name stays).</summary>
    public async Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id)
    {
        var e = await VisibleTemplates(orgItemId).FirstOrDefaultAsync(t => t.Id == id) ?? throw new ArgumentException($"Autopilot template {id} doesn't exist.", nameof(id));
        CheckTemplateAccess(e.ItemId, true);
        var def = await _db.WindowsAutopilotTemplate.Where(t => t.ItemId == null && t.Type == (int)WindowsAutopilotTemplateType.Default).OrderBy(t => t.Id).FirstOrDefaultAsync();
        if (def == null || def.Id == e.Id)
            return;
        var values = ToTemplate(def);
        values.Name = e.Name;
        values.Description = e.Description!;
        values.IsDefaultForNewDeviceSettings = e.IsDefaultForNewDeviceSettings;
        CopyTemplate(values, e);
        e.UpdatedDate = DateTime.UtcNow;
        await _db.SaveChangesAsync();
    }

    public async Task<IEnumerable<WindowsAutopilotTemplateLocaleListItem>> GetWindowsAutopilotTemplateLocaleList() =>
        (await _db.WindowsAutopilotTemplateLocaleList.OrderBy(l => l.Name).ToListAsync())
        .Select(l => new WindowsAutopilotTemplateLocaleListItem { Id = l.Id, Name = l.Name!, Code = l.Code!, Locale = l.Code! }).ToList();
}
