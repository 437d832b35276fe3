using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Users;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FtpAccounts.Edit.Components
{
    public partial class UsernameInput : ComponentBase
    {
        #region "Parameter"

        /// <summary>
        /// Username value
        /// </summary>
        [Parameter]
        public string Value { get; set; } = "";

        /// <summary>
        /// Username value changed
        /// </summary>
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        /// <summary>
        /// Edit mode for existing resource.
        /// True for edit mode, otherwise creation mode.
        /// </summary>
        [Parameter]
        public bool EditMode { get; set; }

        /// <summary>
        /// Input element ID
        /// </summary>
        [Parameter]
        public string? Id { get; set; }

        /// <summary>
        /// Disabled state of input
        /// True for disabled, otherwise false
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Package ID to determine the user policy
        /// </summary>
        [Parameter]
        [EditorRequired]
        public int? PackageId { get; set; }

        #endregion

        #region "Injection"

        /// <summary>
        /// Localizer component injection
        /// </summary>
        [Inject]
        protected IStringLocalizer<UsernameInput> Loc { get; set; } = default!;

        /// <summary>
        /// Package controller injection
        /// </summary>
        [Inject]
        protected IPackageController PackageController { get; set; } = default!;

        /// <summary>
        /// Users controller injection
        /// </summary>
        [Inject]
        protected IUsersController UsersController { get; set; } = default!;

        /// <summary>
        /// Web policies controller injection
        /// </summary>
        [Inject]
        protected IWebPoliciesController WebPoliciesController { get; set; } = default!;

        #endregion

        #region "Properties"

        string _prefix = "";   // Policy username prefix
        string _suffix = "";   // Policy username suffix
        int _minLength = 0;    // Policy username minimum length
        int _maxLength = 0;    // Policy username maximum length

        #endregion

        #region "Public Method"

        /// <summary>
        /// Gets the compiled username with the affixes
        /// </summary>
        public string GetCompiledUsername()
        {
            // In edit mode the stored name is returned unchanged, because the affixes are hidden
            // and the input is read-only.
            if (EditMode)
                return Value;

            // Example: prefix "u12_", value "web" and suffix "_ftp" give "u12_web_ftp". Both
            // affixes stay empty until the policy has loaded.
            return _prefix + Value + _suffix;
        }

        #endregion

        #region "Component Events"

        /// <summary>
        /// Without a package ID the affixes stay empty and the maxlength stays 0, so the rendered
        /// input carries maxlength="0".
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await SetPackagePolicyAsync(PackageId);
        }

        #endregion

        #region "Private Method"

        /// <summary>
        /// Sets the policy by package ID
        /// </summary>
        private async Task SetPackagePolicyAsync(int? packageId)
        {
            if (!packageId.HasValue)
                return;

            // The policy belongs to the package owner, not to whoever is signed in, so the affixes
            // carry the owner's id and name.
            var userId = await PackageController.GetPackageOwner(packageId.Value);

            await SetUserPolicyAsync(userId);
        }

        /// <summary>
        /// Sets user policy by user ID
        /// </summary>
        private async Task SetUserPolicyAsync(int userId)
        {
            // Gets the user info and FTP policy of that user
            var userInfo = await UsersController.GetUserInfo(userId);
            // ToggleControls needs both results, so neither is used until both calls finish.
            var ftpPolicy = await WebPoliciesController.GetFtpPolicySettings(userId);

            ToggleControls(userInfo, ftpPolicy);
        }

        /// <summary>
        /// Toggle the username input
        /// </summary>
        private void ToggleControls(UserUi policyUser, FtpPolicyUi ftpPolicy)
        {
            // Prefix, suffix and lengths are copied only when the policy is enabled; a disabled
            // policy adds no affixes and sets no length, whatever it still stores.
            if (ftpPolicy.AccountNamePolicy.Enabled)
            {
                _prefix = ftpPolicy.AccountNamePolicy.Prefix;
                _suffix = ftpPolicy.AccountNamePolicy.Suffix;
                _minLength = ftpPolicy.AccountNamePolicy.MinLength;
                _maxLength = ftpPolicy.AccountNamePolicy.MaxLength;

                // Replacing variables on both affix
                if (!string.IsNullOrEmpty(_prefix))
                {
                    // Placeholders are replaced before measuring, so the length taken off is the
                    // expanded text. For example "[user_id]_" with id 42 becomes "42_", which
                    // takes 3 from the max length.
                    _prefix = ReplaceStringVariable(_prefix, "user_id", $"{policyUser.UserId}");
                    _prefix = ReplaceStringVariable(_prefix, "user_name", $"{policyUser.UserName}");

                    _maxLength -= _prefix.Length;
                }

                if (!string.IsNullOrEmpty(_suffix))
                {
                    _suffix = ReplaceStringVariable(_suffix, "user_id", $"{policyUser.UserId}");
                    _suffix = ReplaceStringVariable(_suffix, "user_name", $"{policyUser.UserName}");

                    _maxLength -= _suffix.Length;
                }
            }
        }

        /// <summary>
        /// Replaces the user policy variable
        /// </summary>
        private string ReplaceStringVariable(string str, string variable, string value)
        {
            // The match ignores case. The trailing "+" repeats only the closing bracket, so
            // "[user_id]]" is replaced as a whole.
            return Regex.Replace(str, $"\\[{variable}\\]+", value, RegexOptions.IgnoreCase);
        }

        private Task UpdateValue() => ValueChanged.InvokeAsync(Value);

        #endregion
    }
}
