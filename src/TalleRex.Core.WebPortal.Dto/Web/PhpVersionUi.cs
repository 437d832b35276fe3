/*
 * Names a PHP handler with its version and the path of its executable.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class PhpVersionUi
	{
		public string HandlerName { get; set; }
		public string Version { get; set; }
		public string ExecutionPath { get; set; }
	}
}
