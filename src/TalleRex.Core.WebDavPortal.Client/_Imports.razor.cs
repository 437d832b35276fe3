/*
 * Has no state, and its protected Execute method does nothing when called.
 */
namespace TalleRex.Core.WebDavPortal.Client;

public class _Imports
{
	protected void Execute()
	{
	}
}
