/*
 * Edits a user's Azure GDAP policies, each with a name, a default flag, role definition ids and
 * security-group access assignments. On start it loads the directory roles, the user's policy
 * settings and the partner security groups, then selects a policy to edit. Edits change the
 * selected policy object `_model` in place; it is normally an element of `Model.Policies`, so
 * HandleSubmit saves every policy at once. `_policyNames` and `_selectedPolicyName` feed the
 * policy selector and are rebuilt after renames, additions and deletions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using Select2Item = TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;

public partial class GdapPolicy : ControlBase<GdapPolicies>
{
    [Inject]
    private IStringLocalizer<GdapPolicy> L { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IGdapPolicyController PolicyController { get; set; } = null!;

    private Select2Item[]? _allRoles;

    private Select2Item[]? _allSecurityGroups;

    private ModalDialog _securityGroupsDialog = null!;

    private ModalDialog _securityGroupRemoveDialog = null!;

    private GdapPolicyUi _model = null!;

    private Select2Item[] _policyNames = null!;

    private string _selectedPolicyName = null!;

    private string? _newPolicyName;

    private string _selectedSecurityGroup = string.Empty;

    private string _securityGroupForRemoveId = null!;

    /// <summary>
    /// Roles whose ids are already in the current policy's RoleDefinitionsIds; null until the roles
    /// have loaded.
    /// </summary>
    private Select2Item[]? AvailableRoles => _allRoles?.Where(r => _model.RoleDefinitionsIds.Contains(r.Id)).ToArray();

    /// <summary>
    /// Security groups with no assignment in the current policy yet, so the add dialog never offers
    /// a group twice.
    /// </summary>
    private Select2Item[]? SecurityGroups =>
        _allSecurityGroups?.Where(r => _model.AccessAssignments.All(a => a.SecurityGroupId != r.Id)).ToArray();

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var roles = await PolicyController.GetDirectoryRoles();
            _allRoles = roles
                .OrderBy(r => r.DisplayName)
                .Select(r => new Select2Item(r.RoleTemplateId, r.DisplayName))
                .ToArray();

            // Model has to be set before SelectDefaultPolicy, because that method reads
            // Model.Policies.
            Model = await PolicyController.GetAzureGdapPoliciesSettings(UserId);
            SelectDefaultPolicy();

            var securityGroups = await PolicyController.GetPartnerSecurityGroups();
            _allSecurityGroups = securityGroups.OrderBy(r => r.DisplayName)
                .Select(r => new Select2Item(r.AzureObjectId, r.DisplayName))
                .ToArray();
        }
        finally
        {
            // Clears the loading flag even if a load call throws; the exception still propagates,
            // and the base call below is then skipped.
            IsLoading = false;
        }

        await base.OnInitializedAsync();
    }

    protected override async Task HandleSubmit()
    {
        try
        {
            await PolicyController.SaveAzureGdapPoliciesSettings(UserId, Model);
        }
        catch (Exception e)
        {
            // Save failures are shown as a toast instead of being rethrown.
            await Js.ToastError(e);
        }
    }

    private async Task AddSecurityGroup()
    {
        // First throws if the selected id is not among the loaded groups; if the groups never
        // loaded, the assignment gets a null name.
        _model.AccessAssignments.Add(new GdapAccessAssignmentUi
        {
            SecurityGroupId = _selectedSecurityGroup,
            SecurityGroupName = _allSecurityGroups?.First(g => g.Id == _selectedSecurityGroup).Text,
            RoleDefinitionsIds = []
        });

        await _securityGroupsDialog.Close();
    }

    private async Task OpenSecurityGroupsDialog()
    {
        await _securityGroupsDialog.OpenDialog();
    }

    private async Task RemoveSecurityGroupConfirm(string securityGroupId)
    {
        _securityGroupForRemoveId = securityGroupId;
        await _securityGroupRemoveDialog.OpenDialog();
    }

    private async Task RemoveSecurityGroup()
    {
        // Only the first matching assignment is removed; First throws if none matches the stored
        // id.
        _model.AccessAssignments.Remove(_model.AccessAssignments.First(a => a.SecurityGroupId.Equals(_securityGroupForRemoveId)));
        await _securityGroupRemoveDialog.Close();
    }


    private void OnPolicyChanged(string[] values)
    {
        var value = values.FirstOrDefault() ?? string.Empty;
        // Policies are matched by name, so an empty selection or a missing name makes First throw.
        // With duplicate names, the first policy with that name wins.
        _model = Model.Policies.First(p => p.PolicyName == value);
    }

    private void OnIsDefaultChanged(bool isDefault)
    {
        // Unchecking is ignored here. Checking clears the flag on every policy and then sets it on
        // the current one, so at most one policy stays default.
        if (!isDefault)
        {
            return;
        }

        foreach (var policy in Model.Policies)
        {
            policy.IsDefault = false;
        }

        _model.IsDefault = true;
    }

    private void RenamePolicy()
    {
        // A blank new name keeps the old one. The selector list is rebuilt because its values are
        // the names; a duplicate name is not rejected.
        _model.PolicyName = string.IsNullOrWhiteSpace(_newPolicyName) ? _model.PolicyName : _newPolicyName;
        _policyNames = Model.Policies.Select(p => new Select2Item(p.PolicyName, p.PolicyName)).ToArray();
        _selectedPolicyName = _model.PolicyName;
        _newPolicyName = string.Empty;
    }

    private void AddPolicy()
    {
        _model = new GdapPolicyUi
        {
            PolicyName = _newPolicyName!,
            IsDefault = false,
            RoleDefinitionsIds = [],
            AccessAssignments = []
        };
        Model.Policies = Model.Policies.Append(_model).ToArray();
        // A name that already exists is not added to the selector again, but the new policy is
        // still appended to Model.Policies.
        if (_policyNames.All(i => i.Value != _newPolicyName))
        {
            _policyNames = _policyNames.Append(new Select2Item
            {
                Value = _newPolicyName!,
                Text = _newPolicyName!
            }).ToArray();
        }

        _selectedPolicyName = _newPolicyName!;
        _newPolicyName = string.Empty;
    }

    private async Task DeletePolicy()
    {
        if (await JsHelper.ConfirmYesNo(Js, L["DeletePolicyConfirmation"]) is false)
        {
            return;
        }

        // Deletion is by name, so every policy sharing the selected name is removed. For example,
        // with two policies named "A", both go.
        Model.Policies = Model.Policies.Where(p => p.PolicyName != _selectedPolicyName).ToArray();
        SelectDefaultPolicy();
    }

    /// <summary>
    /// Selects the default policy, otherwise the first one; with no policies (none loaded, or the
    /// last one deleted) a blank policy, not in the list, is shown until one is added.
    /// </summary>
    private void SelectDefaultPolicy()
    {
        _model = Model.Policies.FirstOrDefault(p => p.IsDefault) ?? Model.Policies.FirstOrDefault() ?? new GdapPolicyUi { PolicyName = string.Empty };
        _policyNames = Model.Policies.Select(p => new Select2Item(p.PolicyName, p.PolicyName)).ToArray();
        _selectedPolicyName = _model.PolicyName;
    }
}
