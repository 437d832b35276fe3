/*
 * Declares an empty _Imports class with a no-op Execute method.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure
{
    public class _Imports
    {
        protected void Execute()
        {
        }

        public _Imports()
        {
        }
    }
}
