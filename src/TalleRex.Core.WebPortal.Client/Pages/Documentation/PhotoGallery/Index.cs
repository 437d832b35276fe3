/*
 * Blazor page at /documentation/photo-gallery/index that renders a PhotoGallery inside an
 * Authorize component requiring read access, passing along the albumId and userId query values. It
 * keeps a reference to the rendered gallery. On each navigation event while the page is alive, it
 * calls GoBackToAlbums(true) on that gallery. The LocationChanged subscription is added in
 * OnInitialized and removed in Dispose.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery;

[Route("/documentation/photo-gallery/index")]
[Layout(typeof(Client.Shared.MainLayout))]
[Authorize]
public class Index : ComponentBase, IDisposable
{
    private PhotoGallery.Components.PhotoGallery _photoGalleryRef;

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Gets or sets id of the user
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Gets or sets id of the certain album
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "albumId")]
    public int? AlbumId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "photo-gallery photo-gallery-page");
        builder.AddAttribute(2, "b-tr1b42qs7s");
        builder.OpenComponent<Client.Shared.Authorize>(3);
        builder.AddComponentParameter(4, "Access", (WebPortal.Components.AuthAccessType?)WebPortal.Components.AuthAccessType.Read);
        // The gallery sits inside Authorize's ChildContent, so it is created only when Authorize
        // renders its content.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(role => content =>
        {
            content.OpenComponent<PhotoGallery.Components.PhotoGallery>(6);
            content.AddComponentParameter(7, "AlbumId", AlbumId);
            content.AddComponentParameter(8, "UserId", UserId);
            // Stays null until the gallery has rendered, and for as long as Authorize withholds
            // its content.
            content.AddComponentReferenceCapture(9, value => _photoGalleryRef = (PhotoGallery.Components.PhotoGallery)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // Subscribing here means every location change, including query-only changes such as a
        // different albumId, reaches OnLocationChanged.
        NavigationManager.LocationChanged += OnLocationChanged;
    }

    private void OnLocationChanged(object sender, LocationChangedEventArgs args)
    {
        // Guards against navigation that happens before the gallery exists or while it is not
        // rendered.
        if (_photoGalleryRef != null)
        {
            _photoGalleryRef.GoBackToAlbums(true);
        }
    }

    public void Dispose()
    {
        // NavigationManager outlives this page, so without unsubscribing it would keep calling
        // into a disposed component.
        NavigationManager.LocationChanged -= OnLocationChanged;
    }
}
