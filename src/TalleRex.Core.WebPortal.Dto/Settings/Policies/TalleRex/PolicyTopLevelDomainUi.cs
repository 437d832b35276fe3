/*
 * Describes a top-level domain with an optional chosen product id and an array of products that
 * starts empty rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class PolicyTopLevelDomainUi
{
	public string? Name { get; set; }

	/// <summary>
	/// Nullable, so no product need be chosen; nothing here checks that the id matches an entry in
	/// Products.
	/// </summary>
	public int? ProductId { get; set; }

	public PolicyTopLevelDomainProductUi[] Products { get; set; } = Array.Empty<PolicyTopLevelDomainProductUi>();
}

public class PolicyTopLevelDomainProductUi
{
	public int Id { get; set; }

	public string? Name { get; set; }
}
