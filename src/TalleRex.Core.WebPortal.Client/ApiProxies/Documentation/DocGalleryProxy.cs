/*
 * Implements the gallery controller interface on the client by turning every call into an HTTP
 * POST through the shared proxy base. Each operation has two overloads: one passes only the route
 * and the body, and the other also forwards an optional cancellation token and timeout to the base
 * Post. The route is always the base's ControllerName, a slash, and the method's own name. The
 * body is either an edition model, a single scalar value, or an anonymous object built from the
 * parameters.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation;

/// <summary>
/// The generic argument and the implemented interface are the same controller interface, so this
/// proxy can be used wherever that interface is expected.
/// </summary>
public class DocGalleryProxy : ProxyBase<IDocGalleryController>, IDocGalleryController
{
    #region Constructors

    /// <summary>
    /// The class keeps no state of its own; the HTTP client factory and the navigation manager go
    /// straight to the base, which owns the Post helpers used below.
    /// </summary>
    public DocGalleryProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
        base(httpClientFactory, navigationManager)
    {
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// The route segment comes from nameof, so renaming this method changes the URL it posts to.
    /// The model is sent as the whole body, and the long from the response is returned.
    /// </summary>
    public async Task<long> AddAlbum(DocGalleryAlbumEditionModel model) => await Post<long>(
        $"{ControllerName}/{nameof(AddAlbum)}",
        model
    );

    public async Task<long> AddAlbum(DocGalleryAlbumEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<long>($"{ControllerName}/{nameof(AddAlbum)}", model, cancellationToken, timeout);

    /// <summary>
    /// The anonymous object takes its property names from the parameter names, so the body carries
    /// members named albumId and albumUserId, and renaming a parameter renames its member.
    /// </summary>
    public async Task DeleteAlbum(long albumId, int albumUserId) => await Post(
        $"{ControllerName}/{nameof(DeleteAlbum)}",
        new { albumId, albumUserId }
    );

    public async Task DeleteAlbum(long albumId, int albumUserId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(DeleteAlbum)}", new { albumId, albumUserId }, cancellationToken, timeout);

    /// <summary>
    /// Reads also go through Post rather than GET, with userId and albumId packed into one body
    /// object.
    /// </summary>
    public async Task<DocGalleryAlbum> GetAlbum(int userId, long albumId) => await Post<DocGalleryAlbum>(
        $"{ControllerName}/{nameof(GetAlbum)}",
        new { userId, albumId }
    );

    public async Task<DocGalleryAlbum> GetAlbum(int userId, long albumId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<DocGalleryAlbum>($"{ControllerName}/{nameof(GetAlbum)}", new { userId, albumId }, cancellationToken, timeout);

    /// <summary>
    /// Both linked-item arguments are nullable and go into the body unchanged; nothing here
    /// requires them to be set together.
    /// </summary>
    public async Task<DocGalleryAlbum[]> GetAlbums(int userId, DocTagType? linkedItemType, int? linkedItemId) => await Post<DocGalleryAlbum[]>(
        $"{ControllerName}/{nameof(GetAlbums)}",
        new { userId, linkedItemType, linkedItemId }
    );

    public async Task<DocGalleryAlbum[]> GetAlbums(int userId, DocTagType? linkedItemType, int? linkedItemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<DocGalleryAlbum[]>($"{ControllerName}/{nameof(GetAlbums)}", new { userId, linkedItemType, linkedItemId }, cancellationToken, timeout);

    /// <summary>
    /// Unlike most calls here, the album id is sent as the bare body value, so the body is a single
    /// number and not an object with a named member.
    /// </summary>
    public async Task<DocGalleryImage[]> GetPhotos(long albumId) => await Post<DocGalleryImage[]>(
        $"{ControllerName}/{nameof(GetPhotos)}",
        albumId
    );

    /// <summary>
    /// This sends the same request as the overload above, and also passes the token and timeout to
    /// the base Post.
    /// </summary>
    public async Task<DocGalleryImage[]> GetPhotos(long albumId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<DocGalleryImage[]>($"{ControllerName}/{nameof(GetPhotos)}", albumId, cancellationToken, timeout);

    public async Task RequestAccess(long albumId, int albumUserId) => await Post(
        $"{ControllerName}/{nameof(RequestAccess)}",
        new { albumId, albumUserId }
    );

    public async Task RequestAccess(long albumId, int albumUserId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(RequestAccess)}", new { albumId, albumUserId }, cancellationToken, timeout);

    public async Task UpdateAlbum(DocGalleryAlbumEditionModel model) => await Post(
        $"{ControllerName}/{nameof(UpdateAlbum)}",
        model
    );

    public async Task UpdateAlbum(DocGalleryAlbumEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(UpdateAlbum)}", model, cancellationToken, timeout);

    public async Task UpdateImage(DocGalleryImageEditionModel model) => await Post(
        $"{ControllerName}/{nameof(UpdateImage)}",
        model
    );

    public async Task UpdateImage(DocGalleryImageEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(UpdateImage)}", model, cancellationToken, timeout);

    /// <summary>
    /// The image ids travel as one array in a single request, together with the album name and the
    /// album id.
    /// </summary>
    public async Task UpdateImagesAlbum(int userId, long albumId, string albumName, long[] imageIds) => await Post(
        $"{ControllerName}/{nameof(UpdateImagesAlbum)}",
        new { userId, albumId, albumName, imageIds }
    );

    public async Task UpdateImagesAlbum(int userId, long albumId, string albumName, long[] imageIds, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(UpdateImagesAlbum)}", new { userId, albumId, albumName, imageIds }, cancellationToken, timeout);

    /// <summary>
    /// The user id is also sent as the bare body value, with no wrapping object.
    /// </summary>
    public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId) => await Post<AvailabilityStatus>(
        $"{ControllerName}/{nameof(GetAvailabilityStatus)}",
        userId
    );

    public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AvailabilityStatus>($"{ControllerName}/{nameof(GetAvailabilityStatus)}", userId, cancellationToken, timeout);

    /// <summary>
    /// linkedItemId defaults to null only on this overload; the overload below that takes a token
    /// and a timeout requires it as an explicit argument. The result type is nullable, so callers
    /// must handle a response with no album.
    /// </summary>
    public async Task<DocGalleryAlbum?> GetSystemAlbumByType(
        int userId,
        GalleryAlbumTypeUi type,
        int? linkedItemId = null
    ) => await Post<DocGalleryAlbum?>(
        $"{ControllerName}/{nameof(GetSystemAlbumByType)}",
        new { userId, type, linkedItemId }
    );

    public async Task<DocGalleryAlbum?> GetSystemAlbumByType(
        int userId,
        GalleryAlbumTypeUi type,
        int? linkedItemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout
    ) => await Post<DocGalleryAlbum?>(
        $"{ControllerName}/{nameof(GetSystemAlbumByType)}",
        new { userId, type, linkedItemId },
        cancellationToken,
        timeout
    );

    #endregion

    #endregion
}
