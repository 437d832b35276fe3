/*
 * Declares an empty _Imports class whose Execute method has no body.
 */
namespace TalleRex.Core.WebPortal.Components
{
	public class _Imports
	{
		protected void Execute() { }
	}
}
