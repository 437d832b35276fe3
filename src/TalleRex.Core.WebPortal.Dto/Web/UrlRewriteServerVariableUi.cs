/*
 * Sets one server variable by name to a value, with a flag for replacing an existing value.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class UrlRewriteServerVariableUi
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public bool ReplaceExistingValue { get; set; }
	}
}
