/*
 * Authorized page at the asset index route whose code-behind holds only the userId taken from the
 * query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/documentation/assets/index")]
    public partial class Index
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

    }
}
