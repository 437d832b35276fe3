using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.Documentation.Gallery;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esGallery: holds the services that esGallery hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esGalleryController
{
    private readonly IGalleryService _galleryService;
    private readonly IDbContextFactory _dbContextFactory;
    private readonly SecurityContext _securityContext;

    public esGalleryController(IGalleryService galleryService, IDbContextFactory dbContextFactory, SecurityContext securityContext)
    {
        _galleryService = galleryService;
        _dbContextFactory = dbContextFactory;
        _securityContext = securityContext;
    }

    public GalleryAlbumViewModel[] GetAlbumsByUserId(int userId, string tagType, bool fillUserAccess, int? linkedItemId) => _galleryService.GetAlbumsByUserId(userId, tagType, fillUserAccess, linkedItemId);

    public Task<int> GetImagesCountByUserId(int userId) => _galleryService.GetImagesCountByUserId(userId);

    public GalleryAlbumImageViewModel[] GetAlbumImages(long galleryAlbumId) => _galleryService.GetAlbumImages(galleryAlbumId);

    public GalleryAlbumViewModel GetAlbumWithAvailablePeersById(long id, int userId) => _galleryService.GetAlbumWithAvailablePeersById(id, userId);

    public long AddAlbum(GalleryAlbumViewModel newAlbum) => _galleryService.AddAlbum(newAlbum);

    public void DeleteAlbum(long id, int userId) => _galleryService.DeleteAlbum(id, userId);

    public void UpdateAlbumName(long id, int userId, string newName) => _galleryService.UpdateAlbumName(id, userId, newName);

    public void UpdateAlbum(GalleryAlbumViewModel updateAlbum) => _galleryService.UpdateAlbum(updateAlbum);

    public GalleryAlbumImageViewModel AddImage(long albumId, int userId, string fileName, string base64StringContent, DateTime dateOfCreation, string? tagInfo) => _galleryService.AddImage(albumId, userId, fileName, base64StringContent, dateOfCreation, tagInfo);

    public void DeleteImages(long[] ids, int userId) => _galleryService.DeleteImages(ids, userId);

    public void UpdateImageTitle(long id, int userId, string newTitle) => _galleryService.UpdateImageTitle(id, userId, newTitle);

    public void UpdateImageDescription(long id, int userId, string newDescription) => _galleryService.UpdateImageDescription(id, userId, newDescription);

    public void UpdateImageIsMainFlag(long id, int userId, long albumId, bool isMainImage) => _galleryService.UpdateImageIsMainFlag(id, userId, albumId, isMainImage);

    public void UpdateImagesTags(int userId, ImagesTagsViewModel imagesTagsViewModel) => _galleryService.UpdateImagesTags(userId, imagesTagsViewModel);

    public ImagesTagsViewModel GetImagesTags(int userId, List<long> imageIds) => _galleryService.GetImagesTags(userId, imageIds);

    public TaggedImageViewModel[] GetTagsImages(int userId, long albumId, List<ImageTagViewModel> selectedTags) => _galleryService.GetTagsImages(userId, albumId, selectedTags);

    public void UpdateImagesAlbums(List<long> imagesIds, List<long> albumsIds, int userId) => _galleryService.UpdateImagesAlbums(imagesIds, albumsIds, userId);

    public string UploadEditorImage(int userId, int? orgItemId, string imageContent) => _galleryService.UploadEditorImage(userId, orgItemId, imageContent);

    public PhotoContent DownloadPhoto(int userId, string externalPath) => _galleryService.DownloadPhoto(userId, externalPath);
}
