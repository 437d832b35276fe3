/*
 * Empty class with an empty Execute method and no state.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams
{
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
