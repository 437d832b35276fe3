/*
 * Declares a class whose only method, Execute, has an empty body.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Databases
{
    using Microsoft.AspNetCore.Components;
    #nullable restore
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
#pragma warning restore 1591
