/*
 * Builds and parses the string filter values for user role lists, mapping each recognized prefix
 * to a numeric filter code.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public static class UserRolesListFilter
    {
        public const string UserRolePrefix = "UserRole:";
        public const string StatusPrefix = "UserRolesStatus:";
        public const int IssuesCode = 27;
        public const int UserRoleCode = 28;
        public const int StatusCode = 29;

        public const string NotChecked = "NotChecked";
        public const string UpToDate = "UpToDate";
        public const string Issues = "Issues";
        public const string CouldNotVerify = "CouldNotVerify";

        public static string ForUserRole(int userRoleId)
        {
            return $"{UserRolePrefix}{userRoleId}";
        }

        public static string ForUserRole(int userRoleId, string status)
        {
            return $"{UserRolePrefix}{userRoleId}:{status}";
        }

        public static string ForStatus(string status)
        {
            return StatusPrefix + status;
        }

        /// <summary>
        /// Checks the role prefix first, then the status prefix, both case-sensitively; the two
        /// prefixes differ at their ninth character, so the order does not change any result. For
        /// "UserRole:5:Issues" it returns true with code 28 and parameter "5:Issues", leaving the
        /// id and status unsplit; null, empty or unrecognized input returns false with code 0 and
        /// an empty parameter. IssuesCode is never produced here.
        /// </summary>
        public static bool TryParse(string value, out int code, out string parameter)
        {
            code = 0;
            parameter = string.Empty;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (value.StartsWith(UserRolePrefix, StringComparison.Ordinal))
            {
                code = UserRoleCode;
                parameter = value.Substring(UserRolePrefix.Length);
                return true;
            }

            if (value.StartsWith(StatusPrefix, StringComparison.Ordinal))
            {
                code = StatusCode;
                parameter = value.Substring(StatusPrefix.Length);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for codes 27, 28 and 29 only.
        /// </summary>
        public static bool NeedsUserRolesPermission(int code)
        {
            return code is IssuesCode or UserRoleCode or StatusCode;
        }
    }
}
