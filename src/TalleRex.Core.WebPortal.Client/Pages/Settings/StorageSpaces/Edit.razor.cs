/*
 * Serves both the add and edit storage-space addresses with one page that reads the id query value
 * and passes it unchanged to the StorageSpace component as its Id; with no id in the query the
 * value stays 0.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.StorageSpaces.Components;
using TalleRex.Core.WebPortal.Client.Shared;

#nullable disable
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageSpaces;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-spaces/add")]
[Route("/settings/storage-spaces/edit")]
public class Edit : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StorageSpace>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.CloseComponent();
    }
}
