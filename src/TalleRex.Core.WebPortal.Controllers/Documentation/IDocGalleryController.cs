namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

    /// <summary>
    /// Actions of the WebPortal server's DocGalleryController, called by the client through its proxy.
    /// </summary>
    public interface IDocGalleryController
    {
        Task<long> AddAlbum(DocGalleryAlbumEditionModel model);

        Task DeleteAlbum(long albumId, int albumUserId);

        Task<DocGalleryAlbum> GetAlbum(int userId, long albumId);

        Task<DocGalleryAlbum[]> GetAlbums(int userId, DocTagType? linkedItemType, int? linkedItemId);

        Task<DocGalleryImage[]> GetPhotos(long albumId);

        Task RequestAccess(long albumId, int albumUserId);

        Task UpdateAlbum(DocGalleryAlbumEditionModel model);

        Task UpdateImage(DocGalleryImageEditionModel model);

        Task UpdateImagesAlbum(int userId, long albumId, string albumName, long[] imageIds);

        Task<AvailabilityStatus> GetAvailabilityStatus(int userId);

        Task<DocGalleryAlbum?> GetSystemAlbumByType(int userId, GalleryAlbumTypeUi type, int? linkedItemId = null);
    }
}
