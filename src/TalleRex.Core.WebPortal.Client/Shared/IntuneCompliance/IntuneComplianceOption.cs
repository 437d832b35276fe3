/*
 * A set of name and value options, starting empty, with empty strings rather than null.
 */
namespace TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;

public class IntuneComplianceOption
{
	public Option[] Options { get; set; } = [];

	public class Option
	{
		public string Name { get; set; } = string.Empty;
		public string Value { get; set; } = string.Empty;
	}
}
