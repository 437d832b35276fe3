/*
 * Masks and reconciles the Log Analytics primary key between the editable UI workspace and the
 * stored workspace. Hide blanks the key of each workspace before it is read, and Restore maps a
 * submitted UI workspace onto a target, using the stored copy to decide whether a blank key keeps
 * the old one.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using SystemSettings = TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

// Hides the Log Analytics primary key when the org-scoped device settings are read,
// and restores the stored key on write while the workspace stays the same.
public static class AzureLogAnalyticsSecrets
{
    public static void Hide(AzureLogAnalyticsWorkspaceUi workspace)
    {
        if (workspace is null)
        {
            return;
        }

        // Once true, the flag stays set; otherwise it turns on when SystemSecrets.Exists accepts
        // the current key, so this check must run before the key is blanked.
        workspace.UseExistingPrimaryKey = workspace.UseExistingPrimaryKey
                                          || SystemSettings.SystemSecrets.Exists(workspace.PrimaryKey);
        workspace.PrimaryKey = string.Empty;
    }

    /// <summary>
    /// Mutates the elements in place and returns the same array; the array itself must not be null,
    /// while null elements are skipped by the single-workspace overload.
    /// </summary>
    public static AzureLogAnalyticsWorkspaceUi[] Hide(AzureLogAnalyticsWorkspaceUi[] workspaces)
    {
        foreach (var workspace in workspaces)
        {
            Hide(workspace);
        }

        return workspaces;
    }

    public static void Restore(
        AzureLogAnalyticsWorkspaceUi model,
        AzureLogAnalyticsWorkspace target,
        AzureLogAnalyticsWorkspace? stored)
    {
        // A null stored workspace counts as changed; ids compare case-insensitively, so "Ab1"
        // matches "aB1".
        var workspaceUnchanged = stored is not null
                                 && string.Equals(
                                     model.WorkspaceId,
                                     stored.WorkspaceId,
                                     StringComparison.OrdinalIgnoreCase);

        target.UseExistingPrimaryKey = model.UseExistingPrimaryKey && workspaceUnchanged;
        // With the flag set, the key becomes null so the stored one stays in effect; otherwise a
        // null submitted key becomes an empty string.
        target.PrimaryKey = target.UseExistingPrimaryKey ? null : model.PrimaryKey ?? string.Empty;
    }
}
