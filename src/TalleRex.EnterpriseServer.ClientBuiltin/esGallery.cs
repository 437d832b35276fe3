using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.Documentation.Gallery;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with Gallery
    /// </summary>
    public class esGallery
    {
        private readonly esGalleryController _base;

        /// <summary>
        /// esGallery constructor
        /// </summary>
        public esGallery(IGalleryService galleryService, IDbContextFactory dbContextFactory,
            SecurityContext securityContext)
        {
            // Each wrapper builds its own controller from the injected gallery service, database
            // context factory and security context. The controller therefore works with exactly
            // these dependencies for the lifetime of this object.
            _base = new esGalleryController(
                galleryService,
                dbContextFactory,
                securityContext
                );
        }

        /// <summary>
        /// Gets all albums by user id
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="tagType">Type of the tag.</param>
        /// <param name="fillUserAccess">if set to <c>true</c> [fill user access].</param>
        /// <param name="linkedItemId">The linked item id.</param>
        public async Task<GalleryAlbumViewModel[]> GetAlbumsByUserIdAsync(
            int userId, string tagType = null, bool fillUserAccess = false, int? linkedItemId = null)
        {
            // The optional arguments default to null, false and null, and are forwarded as they
            // are. Callers that omit them get whatever the controller does for those defaults.
            return await Task.Run
                (
                    () => _base.GetAlbumsByUserId
                    (
                        userId, tagType, fillUserAccess, linkedItemId
                    )
                );
        }

        /// <summary>
        /// Gets the count of images by user id.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>Count of used images by user id</returns>
        public async Task<int> GetImagesCountByUserIdAsync(int userId)
        {
            // This call is awaited directly, without Task.Run, because the controller already
            // returns an awaitable count.
            return await _base.GetImagesCountByUserId(userId);
        }

        /// <summary>
        /// Gets the album images.
        /// </summary>
        /// <param name="galleryAlbumId">The gallery album id.</param>
        public async Task<GalleryAlbumImageViewModel[]> GetAlbumImagesAsync(long galleryAlbumId)
        {
            return await Task.Run
                (
                    () => _base.GetAlbumImages
                    (
                        galleryAlbumId
                    )
                );
        }

        /// <summary>
        /// Gets the album with available peers by id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user id.</param>
        public async Task<GalleryAlbumViewModel> GetAlbumWithAvailablePeersByIdAsync(long id, int userId)
        {
            return await Task.Run
                (
                    () => _base.GetAlbumWithAvailablePeersById
                    (
                        id, userId
                    )
                );
        }

        /// <summary>
        /// Adds the album.
        /// </summary>
        /// <param name="newAlbum">The new album.</param>
        /// <returns>
        /// Id of newly inserted album
        /// </returns>
        public async Task<long> AddAlbumAsync(GalleryAlbumViewModel newAlbum)
        {
            return await Task.Run
                (
                    () => _base.AddAlbum
                    (
                        newAlbum
                    )
                );
        }

        /// <summary>
        /// Deletes the album.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        public async Task DeleteAlbumAsync(long id, int userId)
        {
            // Methods with no result use a block-bodied lambda, so Task.Run receives an Action.
            // The returned Task completes when the controller call ends, and any exception thrown
            // inside is rethrown at the caller's await.
            await Task.Run(() => { _base.DeleteAlbum(id, userId); });
        }

        /// <summary>
        /// Updates the name of the album.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="newName">The new name.</param>
        public async Task UpdateAlbumNameAsync(long id, int userId, string newName)
        {
            await Task.Run(() => { _base.UpdateAlbumName(id, userId, newName); });
        }

        /// <summary>
        /// Updates the album.
        /// </summary>
        /// <param name="updateAlbum">The update album.</param>
        public async Task UpdateAlbumAsync(GalleryAlbumViewModel updateAlbum)
        {
            await Task.Run(() => { _base.UpdateAlbum(updateAlbum); });
        }

        /// <summary>
        /// Adds the image.
        /// </summary>
        /// <param name="albumId">The album identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="base64StringContent">Content of the image file from client (base64string)</param>
        /// <param name="dateOfCreation">Date of creation of image</param>
        /// <param name="tagInfo">Info about the tag in case of tag album</param>
        public async Task<GalleryAlbumImageViewModel> AddImageAsync(long albumId, int userId, string fileName,
            string base64StringContent, DateTime dateOfCreation, string? tagInfo = null)
        {
            // The image arrives as a base64 string and this wrapper hands it on without decoding
            // it. A large upload is therefore held in memory as one string for the whole call.
            return await Task.Run
                (
                    () => _base.AddImage
                    (
                        albumId, userId, fileName, base64StringContent, dateOfCreation, tagInfo
                    )
                );
        }

        /// <summary>
        /// Deletes the image.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <param name="userId">The user identifier.</param>
        public async Task DeleteImagesAsync(long[] ids, int userId)
        {
            await Task.Run(() => { _base.DeleteImages(ids, userId); });
        }

        /// <summary>
        /// Updates the image title.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="newTitle">The new title.</param>
        public async Task UpdateImageTitleAsync(long id, int userId, string newTitle)
        {
            await Task.Run(() => { _base.UpdateImageTitle(id, userId, newTitle); });
        }

        /// <summary>
        /// Updates the image description.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="newDescription">The new description.</param>
        public async Task UpdateImageDescriptionAsync(long id, int userId, string newDescription)
        {
            await Task.Run(() => { _base.UpdateImageDescription(id, userId, newDescription); });
        }

        /// <summary>
        /// Updates the is Main flag for image inside of album
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="albumId">The album id</param>
        /// <param name="isMainImage">Whether the image is the main image of the album.</param>
        public async Task UpdateImageIsMainFlagAsync(long id, int userId, long albumId, bool isMainImage)
        {
            await Task.Run(() => { _base.UpdateImageIsMainFlag(id, userId, albumId, isMainImage); });
        }

        /// <summary>
        /// Updates the images tags.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="imagesTagsViewModel">List of images and corresponding tags</param>
        public async Task UpdateImagesTagsAsync(int userId, ImagesTagsViewModel imagesTagsViewModel)
        {
            await Task.Run(() => { _base.UpdateImagesTags(userId, imagesTagsViewModel); });
        }

        /// <summary>
        /// Gets lit of all imagess with its tags
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="imageIds">The image ids.</param>
        public async Task<ImagesTagsViewModel> GetImagesTagsAsync(int userId, long[] imageIds)
        {
            // ToList runs inside the lambda. A null imageIds therefore surfaces as an
            // ArgumentNullException from the awaited task, not before the task starts. The list is
            // a copy, so changes to the caller's array after the call begins do not reach the
            // controller.
            return await Task.Run(() => _base.GetImagesTags(userId, imageIds.ToList()));
        }

        /// <summary>
        /// Gets lit of all tags and images for passed images and albums
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="albumId">Tag album id</param>
        /// <param name="selectedTags">The tag ids.</param>
        public async Task<TaggedImageViewModel[]> GetTagsImagesAsync(int userId, long albumId, ImageTagViewModel[] selectedTags)
        {
            // selectedTags is copied the same way inside the lambda, and a null array fails at the
            // await.
            return await Task.Run(() => _base.GetTagsImages(userId, albumId, selectedTags.ToList()));
        }

        /// <summary>
        /// Updates the images albums.
        /// </summary>
        /// <param name="imagesIds">The images ids.</param>
        /// <param name="albumsIds">The albums ids.</param>
        /// <param name="userId">The user identifier.</param>
        public async Task UpdateImagesAlbumsAsync(long[] imagesIds, long[] albumsIds, int userId)
        {
            // Both id arrays are copied to lists inside the lambda. If either is null, the awaited
            // task faults before the controller is called.
            await Task.Run(() => { _base.UpdateImagesAlbums(imagesIds.ToList(), albumsIds.ToList(), userId); });
        }

        /// <summary>
        /// Uploads the editor image.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="orgItemId">The organization item identifier.</param>
        /// <param name="imageContent">Content of the image.</param>
        public async Task<string> UploadEditorImageAsync(int userId, int? orgItemId, string imageContent)
        {
            return await Task.Run(() =>
            {
                // The string produced by the controller for the uploaded editor image is returned
                // unchanged.
                return _base.UploadEditorImage(userId, orgItemId, imageContent);
            });
        }

        /// <summary>
        /// Download photo
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="externalPath">External path of the photo.</param>
        /// <returns>photo in bytearray</returns>
        public async Task<PhotoContent> DownloadPhotoAsync(int userId, string externalPath)
        {
            return await Task.Run(() =>
            {
                // The PhotoContent built by the controller is returned as is. Any failure while
                // reading the photo reaches the caller through the await.
                return _base.DownloadPhoto(userId, externalPath);
            });
        }
    }
}
