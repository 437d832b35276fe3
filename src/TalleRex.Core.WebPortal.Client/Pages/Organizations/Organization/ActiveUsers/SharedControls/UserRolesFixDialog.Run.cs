using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// The preview and the fix run of the dialog: both go through the targeted users in batches of FixChunkSize.
/// </summary>
public partial class UserRolesFixDialog
{
    // Reads what a fix would change for the targeted users and groups it by change; every applicable kind starts included.
    private async Task PreviewAsync()
    {
        var accountIds = _targets.Keys.Order().ToArray();
        var groups = new Dictionary<(UserRoleSettingKindUi, string), FixGroupRow>();

        _previewing = true;
        _previewFailed = false;
        _groups = [];
        _includedKinds.Clear();
        _usersChecked = 0;
        _skipped = 0;
        _progressDone = 0;
        _progressTotal = accountIds.Length;
        StateHasChanged();

        try
        {
            foreach (var chunk in accountIds.Chunk(FixChunkSize))
            {
                if (_disposed)
                {
                    return;
                }

                var preview = await UserRolesController.PreviewFixBulk(OrgItemId, chunk);

                _usersChecked += preview.UsersChecked;
                _skipped += preview.Skipped.Count;

                foreach (var group in preview.Groups)
                {
                    var description = group.Description ?? group.DisplayName ?? group.Target ?? string.Empty;

                    if (!groups.TryGetValue((group.Kind, description), out var row))
                    {
                        row = new FixGroupRow { Kind = group.Kind, KindText = KindLabel(group.Kind), Description = description };
                        groups.Add((group.Kind, description), row);
                    }

                    row.AccountIds.UnionWith(group.AccountIds);
                    row.CanApply &= group.CanApply;
                    row.Warning ??= group.Warning;
                }

                _progressDone += chunk.Length;
                StateHasChanged();
            }

            _groups = groups.Values.ToArray();

            foreach (var kind in _groups.Where(g => g.CanApply).Select(g => g.Kind))
            {
                _includedKinds.Add(kind);
            }
        }
        catch (Exception ex)
        {
            _previewFailed = true;
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Error_Preview"));
        }
        finally
        {
            _previewing = false;
            StateHasChanged();
        }
    }

    // Fixes the included kinds for the included users, batch by batch, and shows the result.
    private async Task RunFixAsync()
    {
        var accountIds = IncludedAccountIds;
        var excludedKinds = _groups.Select(g => g.Kind).Where(k => !_includedKinds.Contains(k)).Distinct()
            .Select(k => k == UserRoleSettingKindUi.SharePointPermission ? nameof(UserRoleSettingKindUi.SharePointPermission) : k.ToString())
            .ToArray();
        var includeLicenses = IncludesLicenses;
        var rows = new List<FixResultRow>();
        var failedBatches = 0;

        _busy = true;
        _progressDone = 0;
        _progressTotal = accountIds.Length;
        StateHasChanged();

        try
        {
            foreach (var chunk in accountIds.Chunk(FixChunkSize))
            {
                // After too many failed batches in a row, or once the dialog is gone, the rest is left not processed.
                if (_disposed || failedBatches >= MaxConsecutiveFailedBatches)
                {
                    rows.AddRange(chunk.Select(id => new FixResultRow { AccountId = id, UserName = LabelOf(id), NotProcessed = true }));
                    continue;
                }

                try
                {
                    var results = await UserRolesController.FixIssuesBulk(OrgItemId, chunk, excludedKinds, includeLicenses);
                    failedBatches = 0;

                    foreach (var id in chunk)
                    {
                        var result = results.FirstOrDefault(r => r.AccountId == id);
                        var row = new FixResultRow { AccountId = id, UserName = LabelOf(id), NotProcessed = result is null };

                        if (result is not null)
                        {
                            row.Applied.AddRange(result.Applied ?? []);
                            row.Failed.AddRange(result.Failed ?? []);
                            row.Skipped.AddRange(result.Skipped ?? []);
                            row.Unexplained = !result.Success && row.Failed.Count == 0;
                            row.Note = result.Message;
                        }

                        rows.Add(row);
                    }
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    failedBatches++;
                    rows.AddRange(chunk.Select(id => new FixResultRow { AccountId = id, UserName = LabelOf(id), NotProcessed = true, Note = ex.Message }));
                }

                _progressDone += chunk.Length;
                StateHasChanged();
            }
        }
        finally
        {
            _busy = false;
        }

        await FinishAsync(rows);
    }
}
