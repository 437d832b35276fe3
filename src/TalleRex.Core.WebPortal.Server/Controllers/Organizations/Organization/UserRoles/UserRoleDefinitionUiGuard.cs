/*
 * Validates and normalizes a role definition DTO in place. The name and each condition value are
 * trimmed, and blanks are rejected with business error codes. Each listed null collection, and the
 * shared-folder permission string, is replaced with an empty value so it can be enumerated without
 * null checks.
 */
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.EnterpriseServer.Base.Common;
using System;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.UserRoles;

internal static class UserRoleDefinitionUiGuard
{
	public static void Normalize(UserRoleDefinitionUi role)
	{
		ArgumentNullException.ThrowIfNull(role, nameof(role));

		role.Name = role.Name?.Trim();

		if (string.IsNullOrEmpty(role.Name))
		{
			throw BusinessErrorCodes.Exception(-5319);
		}

		role.Conditions ??= [];

		foreach (UserRoleCondition condition in role.Conditions)
		{
			// A null condition and a value that is empty after trimming both raise -5321. For
			// example, "  " trims to empty and fails, while " x " is stored back as "x".
			string conditionValue = condition?.Value?.Trim();

			if (condition is null || string.IsNullOrEmpty(conditionValue))
			{
				throw BusinessErrorCodes.Exception(-5321);
			}

			condition.Value = conditionValue;
		}

		role.SecurityGroups ??= [];
		role.Microsoft365Groups ??= [];
		role.DistributionLists ??= [];
		role.RdsCollectionIds ??= [];
		role.SharedFolders ??= [];
		role.SharedFoldersPermission ??= string.Empty;
		role.SiteListPermissions ??= [];
		role.LicensesOffers ??= [];
		role.IntuneOrgApps ??= [];
		role.FullAccessUsers ??= [];
		role.SendAsUsers ??= [];
		role.SendOnBehalfUsers ??= [];
	}
}
