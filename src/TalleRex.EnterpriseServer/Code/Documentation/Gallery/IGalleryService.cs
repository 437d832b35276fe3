using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

namespace TalleRex.EnterpriseServer.Code.Documentation.Gallery;

/// <summary>
/// Service that esGalleryController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IGalleryService
{
    GalleryAlbumViewModel[] GetAlbumsByUserId(int userId, string tagType, bool fillUserAccess, int? linkedItemId);

    Task<int> GetImagesCountByUserId(int userId);

    GalleryAlbumImageViewModel[] GetAlbumImages(long galleryAlbumId);

    GalleryAlbumViewModel GetAlbumWithAvailablePeersById(long id, int userId);

    long AddAlbum(GalleryAlbumViewModel newAlbum);

    void DeleteAlbum(long id, int userId);

    void UpdateAlbumName(long id, int userId, string newName);

    void UpdateAlbum(GalleryAlbumViewModel updateAlbum);

    GalleryAlbumImageViewModel AddImage(long albumId, int userId, string fileName, string base64StringContent, DateTime dateOfCreation, string? tagInfo);

    void DeleteImages(long[] ids, int userId);

    void UpdateImageTitle(long id, int userId, string newTitle);

    void UpdateImageDescription(long id, int userId, string newDescription);

    void UpdateImageIsMainFlag(long id, int userId, long albumId, bool isMainImage);

    void UpdateImagesTags(int userId, ImagesTagsViewModel imagesTagsViewModel);

    ImagesTagsViewModel GetImagesTags(int userId, List<long> imageIds);

    TaggedImageViewModel[] GetTagsImages(int userId, long albumId, List<ImageTagViewModel> selectedTags);

    void UpdateImagesAlbums(List<long> imagesIds, List<long> albumsIds, int userId);

    string UploadEditorImage(int userId, int? orgItemId, string imageContent);

    PhotoContent DownloadPhoto(int userId, string externalPath);
}
