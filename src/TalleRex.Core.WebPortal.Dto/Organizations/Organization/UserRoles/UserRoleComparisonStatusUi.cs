namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleComparisonStatusUi
{
	/// <summary>
	/// Same is 0, so an unset comparison reads as Same.
	/// </summary>
	Same,
	OnlyInTemplate,
	OnlyInOrganization,
	Different,
	NotFoundInTenant,
	Incompatible,
	// Other names the comparison view gives existing statuses.
	Identical = Same,
	OnlyApplied = OnlyInOrganization,
}
