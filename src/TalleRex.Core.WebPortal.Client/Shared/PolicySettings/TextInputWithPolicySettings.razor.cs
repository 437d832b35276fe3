/*
 * A Blazor input component that wraps a bound string in a prefix and suffix taken from a policy
 * chosen by PolicySettingsType. On initialization it reads the current user id, loads that
 * policy's prefix and suffix, and then replaces any [user_name] or [user_id] placeholders with the
 * user's details. Each edit keeps the raw text in _innerInput and raises InputChanged with prefix,
 * text and suffix joined. GetInput shows the parent's Input when it was non-empty at start, and
 * otherwise shows the raw typed text.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Core.WebPortal.Client.Shared.PolicySettings;

public partial class TextInputWithPolicySettings : ComponentBase
{
    private string _prefix;
    private string _suffix;
    private string _innerInput;
    /// <summary>
    /// Set only once, during initialization, and true when Input was null or empty; GetInput uses
    /// it to choose which value to show.
    /// </summary>
    private bool _isEditMode;

    [Parameter] public string Input { get; set; }

    [Parameter] public EventCallback<string> InputChanged { get; set; }

    [Parameter] public Expression<Func<string>> InputExpression { get; set; }

    [Parameter] public PolicySettingsType PolicySettingsType { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Decided before any await, so it reflects Input as first supplied, not any later value.
        _isEditMode = string.IsNullOrEmpty(Input);

        try
        {
            // A null UserId becomes 0, and that 0 is then passed to the policy and user lookups.
            var userId = (await Menu.Defaults.Value).UserId ?? 0;
            // GetPrefixSuffix must finish first because ReplacePrefixSuffix reads the fields it
            // fills.
            await GetPrefixSuffix(userId);
            await ReplacePrefixSuffix(userId);
        }
        catch (Exception ex)
        {
            // Any failure in the chain is shown as a toast for 5000 ms, and the prefix and suffix
            // keep whatever values were already set.
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }

    private async Task GetPrefixSuffix(int userId)
    {
        // For a type not listed here, neither field is assigned, and a null prefix or suffix
        // interpolates as empty text in OnValueChanged.
        switch (PolicySettingsType)
        {
            case PolicySettingsType.VirtDirNamePolicy:
            {
                var policy = await GetWebPolicySettings(userId);

                _prefix = policy.VirtualDirectoriesNamePolicy.Prefix;
                _suffix = policy.VirtualDirectoriesNamePolicy.Suffix;
                break;
            }
            case PolicySettingsType.MsSQLNamePolicy:
            {
                var policy = await GetMsSqlPolicySettings(userId);

                _prefix = policy.DatabaseNamePolicy.Prefix;
                _suffix = policy.DatabaseNamePolicy.Suffix;
                break;
            }
            case PolicySettingsType.MySQLNamePolicy:
            {
                var policy = await GetMySqlPolicySettings(userId);

                _prefix = policy.DatabaseNamePolicy.Prefix;
                _suffix = policy.DatabaseNamePolicy.Suffix;
                break;
            }
            // The MsSQL and MySQL cases share their fetch methods and differ only in which
            // sub-policy, database name or user name, they read.
            case PolicySettingsType.MsSQLUserNamePolicy:
            {
                var policy = await GetMsSqlPolicySettings(userId);

                _prefix = policy.UserNamePolicy.Prefix;
                _suffix = policy.UserNamePolicy.Suffix;
                break;
            }
            case PolicySettingsType.MySQLUserNamePolicy:
            {
                var policy = await GetMySqlPolicySettings(userId);

                _prefix = policy.UserNamePolicy.Prefix;
                _suffix = policy.UserNamePolicy.Suffix;
                break;
            }
        }
    }
    
    private async Task ReplacePrefixSuffix(int userId)
    {
        // User info is fetched only when a placeholder appears. Matching ignores case, so with
        // user id 42 a prefix of "[USER_ID]_" becomes "42_".
        if (_prefix?.Contains("[user_name]", StringComparison.OrdinalIgnoreCase) == true ||
            _prefix?.Contains("[user_id]", StringComparison.OrdinalIgnoreCase) == true ||
            _suffix?.Contains("[user_name]", StringComparison.OrdinalIgnoreCase) == true ||
            _suffix?.Contains("[user_id]", StringComparison.OrdinalIgnoreCase) == true)
        {
            var userInfo = await UsersController.GetUserInfo(userId);

            _prefix = _prefix?.Replace("[user_name]", userInfo.UserName, StringComparison.OrdinalIgnoreCase);
            _prefix = _prefix?.Replace("[user_id]", userInfo.UserId.ToString(), StringComparison.OrdinalIgnoreCase);
            _suffix = _suffix?.Replace("[user_name]", userInfo.UserName, StringComparison.OrdinalIgnoreCase);
            _suffix = _suffix?.Replace("[user_id]", userInfo.UserId.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    private Task<WebPolicyUi> GetWebPolicySettings(int userId)
    {
        return WebPoliciesController.GetWebPolicySettings(userId);
    }

    private Task<DatabasePolicyUi> GetMsSqlPolicySettings(int userId)
    {
        return DatabasePoliciesController.GetMsSqlPolicySettings(userId);
    }

    private Task<DatabasePolicyUi> GetMySqlPolicySettings(int userId)
    {
        return DatabasePoliciesController.GetMySqlPolicySettings(userId);
    }


    /// <summary>
    /// Example: with prefix "db_", suffix "_01" and typed text "shop", the parent receives
    /// "db_shop_01" while _innerInput holds "shop".
    /// </summary>
    private async Task OnValueChanged(string value)
    {
        _innerInput = value;

        value = $"{_prefix}{value}{_suffix}";
        await InputChanged.InvokeAsync(value);
    }

    private string GetInput()
    {
        // Outside edit mode, the parent's Input is shown unchanged, with no prefix or suffix
        // added.
        if (!_isEditMode)
        {
            return Input;
        }

        return _innerInput;
    }

    #region BlazorInject

    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private IWebPoliciesController WebPoliciesController { get; set; }
    [Inject] private IDatabasePoliciesController DatabasePoliciesController { get; set; }
    [Inject] private IUsersController UsersController { get; set; }
    [Inject] private IPackageController PackageController { get; set; }

    #endregion
}
