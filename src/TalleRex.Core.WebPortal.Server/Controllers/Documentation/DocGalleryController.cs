/*
 * HTTP API for a documentation photo gallery. It lists and fetches albums along with their access
 * items, creates and updates albums and links them to tagged items, and streams image bytes. It
 * also uploads images, converting HEIC to JPEG, and edits, moves and deletes images. Each action
 * forwards to the gallery, access-item, tagged-item or document proxies and uses WebMapper to
 * convert between server models and portal DTOs. Several actions treat a negative album id as "no
 * album yet" and create or reuse one first, then use the resulting id in the calls that follow.
 */
using ImageMagick;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Primitives;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
    /// <inheritdoc />
    [Authorize]
    [ApiController]
    [Route("api/Documentation/[controller]/[action]")]
    public class DocGalleryController : ControllerBaseExt, IDocGalleryController
    {
        /// <summary>
        /// Used only to resolve the display name of a linked item when AddAlbum and UploadImage
        /// create tagged-item links.
        /// </summary>
        private readonly DocService _docService;

        public DocGalleryController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, DocService docService) : base(proxies, authorizedUser)
        {
            _docService = docService;
        }

        [HttpPost]
        public async Task<DocGalleryAlbum> GetAlbum(int userId, long albumId)
        {
            // Loads every album of the user, with no tag-type or linked-item filter, and then
            // picks the requested one locally by id.
            var dataAlbums = await Proxies.Gallery.GetAlbumsByUserIdAsync(userId, null, true, null);
            
            var dataAlbum = dataAlbums.FirstOrDefault(o => o.Id == albumId);
            if (dataAlbum is not null)
            {
                var docAlbum = WebMapper.ToDocGalleryAlbum(dataAlbum);
                // The album is returned only if mapping succeeds and it either needs no
                // authorization or the caller's access is something other than None; every other
                // case falls through to the exception below.
                if (docAlbum is not null && (!docAlbum.IsAuthorizationRequired || docAlbum.Access != DocRowAccessType.None))
                {
                    // Access items are attached only to albums the caller may see, so the client
                    // can show who else has access.
                    var accessItems = await Proxies.AccessItems.GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync((int)albumId,
                        (int)LinkedItemType.GalleryAlbum);


                    docAlbum.AccessItems = WebMapper.ToArray(accessItems, WebMapper.ToDocAccessItem);
                    
                    return docAlbum;
                }
            }
            // A missing album and a denied album both end here, so the caller cannot tell the two
            // apart.
            throw new ForbiddenAccessException($"Can't get album by id {albumId}");
        }

        [HttpPost]
        public async Task<DocGalleryAlbum[]> GetAlbums(int userId, DocTagType? linkedItemType, int? linkedItemId)
        {
            // When no linked item type is given, the tag filter stays null and the proxy receives
            // no tag restriction; otherwise the DocTagType is mapped to a TagType and sent as its
            // name.
            string? tagType = linkedItemType.HasValue ? WebMapper.ToTagType(linkedItemType.Value).ToString() : null;

            var dataAlbums = await Proxies.Gallery.GetAlbumsByUserIdAsync(userId, tagType, true, linkedItemId);

            var docAlbums = WebMapper.ToArray(dataAlbums, WebMapper.ToDocGalleryAlbum);

            foreach (var docAlbum in docAlbums)
            {
                // Album is not authorized, try to find him access items
                
                if (docAlbum.IsAuthorizationRequired && docAlbum.Access == DocRowAccessType.None)
                {
                    // Access items are loaded only for albums the caller cannot open; albums with
                    // access keep whatever AccessItems the mapper produced.
                    var accessItems = await Proxies.AccessItems.GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync((int)docAlbum.Id,
                        (int)LinkedItemType.GalleryAlbum);


                    docAlbum.AccessItems = WebMapper.ToArray(accessItems, WebMapper.ToDocAccessItem);
                }
            }

            return docAlbums;
        }

        [HttpPost]
        public async Task<DocGalleryImage[]> GetPhotos(long albumId)
        {
            var images = await Proxies.Gallery.GetAlbumImagesAsync(albumId);
            // Each gallery image maps to exactly one DocGalleryImage, in the order the proxy
            // returned them.
            return WebMapper.ToArray(images, WebMapper.ToDocGalleryImage);
        }

        [HttpGet]
        public async Task<IActionResult> Image(string path)
        {
            // A null or empty path is rejected with 400 before any user lookup or proxy call.
            if (string.IsNullOrEmpty(path))
            {
                return this.BadRequest();
            }

            var user = await this.AuthorizedUser.GetUser();

            // The download is scoped to the signed-in user's id rather than to a user id taken
            // from the request.
            var photoContent = await Proxies.Gallery.DownloadPhotoAsync(user.UserId, path);
            // A null response and a response with null content both produce 404.
            if (photoContent?.Content == null)
            {
                return this.NotFound();
            }

            // Lets the browser reuse the image for one hour (3600 seconds) while marking it
            // private, so shared caches do not store it.
            Response.Headers.CacheControl = "private, max-age=3600";

            return this.File(photoContent.Content, photoContent.ContentType);
        }

        [HttpPost]
        public async Task<long> AddAlbum(DocGalleryAlbumEditionModel model)
        {
            var user = await this.AuthorizedUser.GetUser();

            TagType? linkedTagType = null;
            string? linkedTagName = null;
            // A tagged-item link is prepared only when a type is present and the id is positive; a
            // null or zero id skips both the name lookup and the tagging below.
            if (model.LinkedItemType.HasValue && model.LinkedItemId is > 0)
            {
                linkedTagType = WebMapper.ToTagType(model.LinkedItemType.Value);
                linkedTagName = await _docService.GetTagName(model.LinkedItemType.Value, model.LinkedItemId.Value);
            }

            // New albums created here are always of User type and start with an empty peer list;
            // only name, owner and privacy come from the model.
            var id = await Proxies.Gallery.AddAlbumAsync(new GalleryAlbumViewModel {
                UserId = model.UserId,
                Name = model.Name,
                Type = GalleryAlbumType.User,
                IsPrivate = model.IsPrivate,
                AvailablePeersIds = []
            });


            // Access items are written only for a private album with at least one entry. Each
            // entry is stamped with the same current UTC time, the signed-in user as updater and
            // MemberAuthorized status, and its Period is converted to hours.
            if (model.IsPrivate && model.AccessItems.Length > 0)
            {
                await Proxies.AccessItems.UpdateAccessItemsAsync(LinkedItemType.GalleryAlbum, (int)id, model.AccessItems.Select(item => new AccessItem
                {
                    AccessUserId = item.UserId,
                    SettedAccessAvailable = item.StartDate,
                    ViewAvaialbleHours = DocumetationHelper.Hours(item.Period),
                    CreatedDate = DateTime.UtcNow,
                    UpdatedDate = DateTime.UtcNow,
                    UpdatedBy = user.Id,
                    AccessStatus = AccessStatus.MemberAuthorized
                }).ToArray());
                
            }
            
            
            // Links the new album id under LinkedItemType.Album to the linked item; because the
            // call is "if not exists", repeating it for the same pair adds no duplicate.
            if (linkedTagType.HasValue && model.LinkedItemId is > 0)
            {
                await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(
                    model.UserId,
                    linkedTagType.Value,
                    model.LinkedItemId.Value,
                    LinkedItemType.Album,
                    (int)id,
                    DateTime.UtcNow,
                    linkedTagName);
            }

            return id;
        }

        [HttpPost]
        public async Task RequestAccess(long albumId, int albumUserId)
        {
            // The requester is the signed-in user, while albumUserId identifies the owner selected
            // in the confirmation link.
            var authorizedUser = await this.AuthorizedUser.GetUser();

            var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            // Builds the relative confirmation URL whose query carries the album id, the
            // GalleryAlbum linked-item type, the requester id and the selected user id.
            var url = UrlInfo.BuildUrl(Control.DocumentationConfirmation_ConfirmRequest, queryParams: new QueryParams
            {
                {QueryParam.DocumentationConfirmation_AccessItemId, $"{albumId}"},
                {QueryParam.DocumentationConfirmation_LinkedItemType, $"{(int)LinkedItemType.GalleryAlbum}"},
                {QueryParam.DocumentationConfirmation_RequestAccessUserId, $"{authorizedUser.UserId}"},
                {QueryParam.DocumentationConfirmation_SelectedUserId, $"{albumUserId}"}
            });
            // The public base URL is joined with the relative URL so that the proxy receives an
            // absolute link to send with the access request.
            await Proxies.AccessItems.AlbumRequestAccessAsync((int)albumId, StringHelper.CombineUrl(baseUrl, url));
        }

        [HttpPost]
        public async Task DeleteAlbum(long albumId, int albumUserId)
        {
            // Deletion is forwarded with the owner's id together with the album id.
            await Proxies.Gallery.DeleteAlbumAsync(albumId, albumUserId);
        }

        [HttpPost]
        public async Task UpdateAlbum(DocGalleryAlbumEditionModel model)
        {
            var user = await this.AuthorizedUser.GetUser();
            // Unlike AddAlbum, the album type is taken from the model and mapped by enum
            // conversion.
            await Proxies.Gallery.UpdateAlbumAsync(new GalleryAlbumViewModel
            {
                Id = model.Id,
                UserId = model.UserId,
                Name = model.Name,
                Type = WebMapper.MapEnum<GalleryAlbumType>(model.Type),
                IsPrivate = model.IsPrivate,
                AvailablePeersIds = []
            });
            
            // For a private album the access list is replaced with the model's items, even when
            // the list is empty. Switching an album to public deletes all of its access items, so
            // earlier grants do not survive a later return to private.
            if (model.IsPrivate)
            {
                await Proxies.AccessItems.UpdateAccessItemsAsync(LinkedItemType.GalleryAlbum, (int)model.Id, model.AccessItems.Select(item => new AccessItem
                {
                    AccessUserId = item.UserId,
                    SettedAccessAvailable = item.StartDate,
                    ViewAvaialbleHours = DocumetationHelper.Hours(item.Period),
                    CreatedDate = DateTime.UtcNow,
                    UpdatedDate = DateTime.UtcNow,
                    UpdatedBy = user.Id,
                    AccessStatus = AccessStatus.MemberAuthorized
                }).ToArray());
            }
            else
            {
                await Proxies.AccessItems.DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync((int)model.Id, LinkedItemType.GalleryAlbum);
            }
        }

        [HttpPost]
        public async Task UpdateImage(DocGalleryImageEditionModel model)
        {
            // If not image album - create new one with file name
            if (model.AlbumId < 0)
            {
                // The new album is public and named after AlbumName. The model's AlbumId is
                // overwritten so that every following call targets the new album.
                var albumId = await Proxies.Gallery.AddAlbumAsync(new GalleryAlbumViewModel {  AvailablePeersIds = [], UserId = model.UserId, IsPrivate = false, Name = model.AlbumName});
                model.AlbumId = albumId;
            }
            
            // Moves the single image into the target album for this user.
            await Proxies.Gallery.UpdateImagesAlbumsAsync([model.Id], [model.AlbumId], model.UserId);

            await Proxies.Gallery.UpdateImageTitleAsync(model.Id,model.UserId, model.Title);
            await Proxies.Gallery.UpdateImageDescriptionAsync(model.Id,model.UserId, model.Description);
            // Title, description and main-image flag are updated in separate calls. The main flag
            // takes the album id, so it must run after any new album has been assigned above.
            await Proxies.Gallery.UpdateImageIsMainFlagAsync(model.Id, model.UserId, model.AlbumId, model.IsMainImage);
            
            // Tags are split by type into four lists, with User and Customer both going to the
            // users list. Tags of any other type are not sent, and each tag keeps its enum name as
            // TagType.
            await Proxies.Gallery.UpdateImagesTagsAsync(model.UserId, new ImagesTagsViewModel
            {
                ImagesIds = [model.Id],
                SelectedAssetsTags = model.Tags.Where(o => o.Type == DocTagType.Assets).Select(tag => new ImageTagViewModel {
                    ItemId = tag.Id,
                    ItemName = tag.Name,
                    TagType = tag.Type.ToString()
                }).ToList(),
                SelectedDevicesTags = model.Tags.Where(o => o.Type == DocTagType.Device).Select(tag => new ImageTagViewModel {
                    ItemId = tag.Id,
                    ItemName = tag.Name,
                    TagType = tag.Type.ToString()
                }).ToList(),
                SelectedLocationsTags = model.Tags.Where(o => o.Type == DocTagType.Location).Select(tag => new ImageTagViewModel {
                    ItemId = tag.Id,
                    ItemName = tag.Name,
                    TagType = tag.Type.ToString()
                }).ToList(),
                SelectedUsersTags = model.Tags.Where(o => o.Type is DocTagType.User or DocTagType.Customer).Select(tag => new ImageTagViewModel {
                    ItemId = tag.Id,
                    ItemName = tag.Name,
                    TagType = tag.Type.ToString()
                }).ToList()
            });
        }
        
        [HttpPost]
        public async Task UpdateImagesAlbum(int userId, long albumId, string albumName, [FromBody] long[] imageIds)
        {
            // If not image album - create new one with file name
            if (albumId < 0)
            {
                // Follows the same negative-id convention as UpdateImage, but here the new album
                // id is kept only in the local parameter.
                albumId = await Proxies.Gallery.AddAlbumAsync(new GalleryAlbumViewModel { AvailablePeersIds = [], UserId = userId, IsPrivate = false, Name = albumName });
            }
            // Every image in the body moves into this one album; an empty array still results in a
            // proxy call.
            await Proxies.Gallery.UpdateImagesAlbumsAsync(imageIds, [albumId], userId);
        }

        /// <summary>
        /// Creates or updates an album and uploads provided images (single or multiple).
        /// When <paramref name="albumId"/> is less than 0, an existing system album of the given type is used or a new album is created.
        /// </summary>
        /// <param name="userId">User id</param>
        /// <param name="albumId">Album id, or a negative value if no album</param>
        /// <param name="albumType">The album type</param>
        /// <param name="albumName">Album name</param>
        /// <param name="linkedItemType">Linked type to create tagged items - system type</param>
        /// <param name="linkedItemId">Linked id to create tagged items</param>
        /// <returns>The album id and the ids of the uploaded images.</returns>
        [HttpPost]
        public async Task<ImageUploadResult> UploadImage(int userId, long albumId, GalleryAlbumTypeUi albumType, string albumName, 
            DocTagType? linkedItemType, int? linkedItemId )
        {
            // Collects the id of each stored image in the order the form files arrive.
            var imgesId = new List<long>();

            // Determine linked tag to create
            TagType? linkedTagType = null;
            string? linkedTagName = null;
            // Resolves the linked tag once, before the loop, so each uploaded image reuses the
            // same type and name.
            if (linkedItemType.HasValue && linkedItemId is > 0)
            {
                linkedTagType = WebMapper.ToTagType(linkedItemType.Value);
                linkedTagName = await _docService.GetTagName(linkedItemType.Value, linkedItemId.Value);
            }


            // If not image album - create new one with file name
            if (albumId < 0)
            {
                // For User type a new album is always created. For other types the first existing
                // album with a positive id and the same numeric type is reused. For example, if an
                // album of the requested type has id 12, albumId becomes 12 and nothing is
                // created.
                var album = albumType == GalleryAlbumTypeUi.User
                    ? null
                    : (await Proxies.Gallery.GetAlbumsByUserIdAsync(userId, null, false, null)).FirstOrDefault(album =>
                        album.Id > 0 && album.Type == (GalleryAlbumType)albumType);
                
                if (album is not null)
                {
                    albumId = album.Id;
                }
                else
                {
                    // Reached when no reusable album exists; the new album is public, named
                    // albumName and given the mapped type.
                    albumId = await Proxies.Gallery.AddAlbumAsync(new GalleryAlbumViewModel
                    {
                        AvailablePeersIds = [], UserId = userId, IsPrivate = false, Name = albumName,
                        Type = WebMapper.MapEnum<GalleryAlbumType>(albumType)
                    });
                }
            }
            
            // Files come from the multipart form rather than from action parameters. With no
            // files, the method returns the album id and an empty id array, though an album may
            // already have been created above.
            foreach (var file in Request.Form.Files)
            {
                byte[] imageBytes;

                var fileName = file.FileName;
                var imageExtension = Path.GetExtension(fileName);
                using (var memoryStream = new MemoryStream())
                {
                    await file.CopyToAsync(memoryStream);
                    imageBytes = memoryStream.ToArray();
                    // The extension is compared case-insensitively after stripping the dot. For
                    // example, "IMG_1.HEIC" matches, is re-encoded as JPEG with Magick.NET and
                    // stored as "IMG_1.jpeg"; other formats pass through unchanged.
                    if (imageExtension.TrimStart('.').EqualsIgnoreCase("heic"))
                    {
                        using var image = new MagickImage(imageBytes);

                        image.Format = MagickFormat.Jpeg;
                        using var outputStream = new MemoryStream();
                        image.Write(outputStream);

                        outputStream.Position = 0;
                        imageBytes = outputStream.ToArray();
                        fileName = $"{Path.GetFileNameWithoutExtension(fileName)}.jpeg";
                    }
                }
                
                // The proxy takes image content as a Base64 string, so the bytes, converted or
                // not, are encoded here.
                var imageBase64 = Convert.ToBase64String(imageBytes);
                // Each image gets the current UTC time as its date, and the returned result's Id
                // is what the client later receives.
                var result = await Proxies.Gallery.AddImageAsync(albumId, userId, fileName, imageBase64, DateTime.UtcNow,null);
                imgesId.Add(result.Id);

                // Add to linked table if required
                if (linkedTagType.HasValue && linkedItemId is > 0)
                {
                    // Each image id is linked under LinkedItemType.GalleryAlbum to the linked
                    // item, one call per file; the "if not exists" call keeps repeated uploads
                    // from duplicating the link.
                    await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(
                        userId,
                        linkedTagType.Value,
                        linkedItemId.Value,
                        LinkedItemType.GalleryAlbum,
                        (int)result.Id,
                        DateTime.UtcNow,
                        linkedTagName);
                }
            }
            // Returns the album actually used, which may be new or reused, together with the
            // uploaded image ids.
            return new ImageUploadResult {AlbumId = albumId, ImegeIds = imgesId.ToArray()}; 
        }
        
        [HttpPost]
        public async Task DeleteImage(int userId, [FromBody] ImageUploadResult payload)
        {
            // Reuses the upload result shape as the request body, so the client can delete exactly
            // the ids an upload returned.
            await Proxies.Gallery.DeleteImagesAsync(payload.ImegeIds, userId);
        }

        [HttpPost]
        public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
        {
            // Availability follows only the PhotoGallery flag; the message is empty when the
            // gallery is enabled and a localized text when it is disabled.
            var availability = await Proxies.Documents.DocumentationEnabledAsync(userId);
            return new AvailabilityStatus
            {
                IsAvailable = availability.PhotoGallery,
                Message = availability.PhotoGallery
                    ? ""
                    : LocalizationHelper.Localize<DocGalleryController>(this, "Message_Availability_PhotosDisabled")
            };
        }


        
        /// <summary>
        /// Gets the system album by ui album type.
        /// </summary>
        /// <param name="userId">User id</param>
        /// <param name="type">Album type</param>
        /// <param name="linkedItemId">Linked system id</param>
        /// <exception cref="ApiException">Cannot get system album</exception>
        [HttpPost]
        public async Task<DocGalleryAlbum> GetSystemAlbumByType(int userId, GalleryAlbumTypeUi type, int? linkedItemId = default)
        {
            // The first album whose numeric type equals the requested UI type is the default
            // answer.
            var albums = await Proxies.Gallery.GetAlbumsByUserIdAsync(userId, null, false, null);
            var assetsAlbum = Array.Find(albums, x => (int)x.Type == (int)type);
            
            // If type is unique item, than need to find records by item id
            if (type is GalleryAlbumTypeUi.Unique && linkedItemId is > 0)
            {
                // A finer search runs only when more than one Unique album with a positive id
                // exists. It then asks for albums tagged with the linked item and takes the first
                // Unique one that has photos, falling back to the default. For example, with three
                // Unique albums and a tagged result holding 5 photos, that album wins; if every
                // tagged album has 0 photos, the first match stays.
                var uniqueAlbumsCount = albums.Count(x => x.Type == GalleryAlbumType.Unique && x.Id > 0);

                if (uniqueAlbumsCount > 1)
                {
                    var albumsWithTag = await Proxies.Gallery.GetAlbumsByUserIdAsync(userId, TagType.Unique.ToString(), false, linkedItemId);

                    assetsAlbum = Array.Find(albumsWithTag, x => x.Type == GalleryAlbumType.Unique && x.Photos > 0) ?? assetsAlbum;
                }
            }

            if (assetsAlbum is not null)
            {
                // The DTO is built by hand with an empty ExternalPath, and its Type is the
                // requested UI type rather than a mapped value.
                return new DocGalleryAlbum
                {
                    ExternalPath = "",
                    Name = assetsAlbum.Name,
                    Id = assetsAlbum.Id,
                    Photos = assetsAlbum.Photos,
                    UserId = assetsAlbum.UserId,
                    Type = type
                };
            }
            // Thrown when the user has no album of the requested type at all.
            throw new ApiException("Cannot get assets system album");
            
        }
    }
}
