using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;

namespace TalleRex.EnterpriseServer.Code.Documentation.Gallery;

/// <summary>
/// Photo albums of a customer's documentation. The picture bytes live in the local vault (DocumentationSecrets) under
/// the image's storage key ("gallery/{customer}/{guid}.{ext}"), so no outside storage is needed; the pages get that key
/// as the portal's own photo link, which comes back to <see cref="DownloadPhoto"/>. An album's tags are rows of
/// LinkedItemType.Album, an image's of LinkedItemType.GalleryAlbum (by image id), as the portal writes them; the
/// grants of a private album are AccessItems of LinkedItemType.GalleryAlbum.
/// </summary>
public class GalleryService : IGalleryService
{
    private const string PhotoLink = "/api/Documentation/DocGallery/Image?path=";
    private const string EditorAlbumName = "Editor images";

    private static readonly Dictionary<string, string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif", [".bmp"] = "image/bmp",
        [".webp"] = "image/webp", [".svg"] = "image/svg+xml", [".tif"] = "image/tiff", [".tiff"] = "image/tiff", [".ico"] = "image/x-icon",
    };

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public GalleryService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>
    /// The customer's albums; with a tag type and item, only those tagged with the item or holding images tagged with it
    /// (their photo count is then of those images).
    /// </summary>
    public GalleryAlbumViewModel[] GetAlbumsByUserId(int userId, string tagType, bool fillUserAccess, int? linkedItemId)
    {
        _security.CheckUserAccess(_db, userId);
        var albums = _db.GalleryAlbum.AsNoTracking().Where(a => a.UserId == userId).OrderBy(a => a.Type).ThenBy(a => a.Name).ToList();
        var albumIds = albums.Select(a => a.Id).ToList();
        var images = _db.GalleryImageInfo.AsNoTracking().Where(i => albumIds.Contains(i.GalleryAlbumId)).ToList();

        if (!string.IsNullOrEmpty(tagType) && linkedItemId > 0 && Enum.TryParse<TagType>(tagType, true, out var kind))
        {
            var taggedAlbums = _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.Album && t.TagType == (int)kind && t.TagTypeId == linkedItemId)
                .Select(t => (long)t.LinkedItemId).ToHashSet();
            var taggedImages = _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.GalleryAlbum && t.TagType == (int)kind && t.TagTypeId == linkedItemId)
                .Select(t => (long)t.LinkedItemId).ToHashSet();
            images = images.Where(i => taggedImages.Contains(i.Id) || taggedAlbums.Contains(i.GalleryAlbumId)).ToList();
            var withImages = images.Select(i => i.GalleryAlbumId).ToHashSet();
            albums = albums.Where(a => taggedAlbums.Contains(a.Id) || withImages.Contains(a.Id)).ToList();
        }

        var ids = albums.Select(a => (int)a.Id).ToList();
        var tags = TaggedItemsController.TagModels(_db, LinkedItemType.Album, ids);
        var grants = _db.AccessItems.AsNoTracking().Where(a => a.LinkedItemType == (int)LinkedItemType.GalleryAlbum && ids.Contains(a.LinkedItemId)).ToList();
        return albums.Select(a =>
        {
            var own = images.Where(i => i.GalleryAlbumId == a.Id).ToList();
            var cover = own.OrderByDescending(i => i.IsMainImage).ThenBy(i => i.Id).FirstOrDefault();
            var shares = grants.Where(g => g.LinkedItemId == a.Id).Select(g => g.AccessUserId).Distinct().ToList();
            var readable = CanRead(a);
            return new GalleryAlbumViewModel
            {
                Id = a.Id,
                UserId = a.UserId,
                Name = a.Name,
                Type = (GalleryAlbumType)a.Type,
                ExternalPath = readable && cover != null ? Link(cover.ExternalPath) : "",
                Photos = own.Count,
                IsPrivate = a.IsPrivate,
                AvailablePeersIds = fillUserAccess ? shares : [],
                IsShared = shares.Count > 0,
                Shares = shares.Count,
                IsOwner = a.CreatedBy == _security.UserId || a.UserId == _security.UserId,
                AllAlbumsCount = albums.Count,
                AllAlbumsCountValue = albums.Count.ToString(CultureInfo.InvariantCulture),
                TagItemModels = tags.GetValueOrDefault((int)a.Id) ?? [],
                CreatedDate = a.CreatedDate,
                UpdatedDate = a.UpdatedDate,
            };
        }).ToArray();
    }

    public Task<int> GetImagesCountByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.GalleryImageInfo.CountAsync(i => i.GalleryAlbum.UserId == userId);
    }

    public GalleryAlbumImageViewModel[] GetAlbumImages(long galleryAlbumId)
    {
        var album = LoadReadable(galleryAlbumId);
        var images = _db.GalleryImageInfo.AsNoTracking().Where(i => i.GalleryAlbumId == album.Id).OrderByDescending(i => i.IsMainImage).ThenBy(i => i.Id).ToList();
        return ToModels(images);
    }

    public GalleryAlbumViewModel GetAlbumWithAvailablePeersById(long id, int userId)
    {
        var album = Load(id);
        return GetAlbumsByUserId(album.UserId, null!, true, null).Single(a => a.Id == id);
    }

    public long AddAlbum(GalleryAlbumViewModel newAlbum)
    {
        ArgumentNullException.ThrowIfNull(newAlbum);
        _security.CheckUserAccess(_db, newAlbum.UserId);
        if (string.IsNullOrWhiteSpace(newAlbum.Name))
            throw new ArgumentException("The Name field is required.", nameof(newAlbum));
        var now = DateTime.UtcNow;
        var entity = new GalleryAlbumEntity
        {
            UserId = newAlbum.UserId,
            Name = newAlbum.Name.Trim(),
            Type = (int)newAlbum.Type,
            IsPrivate = newAlbum.IsPrivate,
            CreatedDate = now,
            UpdatedDate = now,
            CreatedBy = _security.UserId,
            UpdatedBy = _security.UserId,
        };
        _db.GalleryAlbum.Add(entity);
        _db.SaveChanges();
        ReplacePeers(entity, newAlbum.AvailablePeersIds);
        _db.SaveChanges();
        return entity.Id;
    }

    public void DeleteAlbum(long id, int userId)
    {
        var album = LoadWritable(id);
        using var transaction = _db.Database.BeginTransaction();
        RemoveImages(_db.GalleryImageInfo.Where(i => i.GalleryAlbumId == album.Id).ToList());
        _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.Album && t.LinkedItemId == (int)album.Id).ExecuteDelete();
        _db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.GalleryAlbum && a.LinkedItemId == (int)album.Id).ExecuteDelete();
        _db.GalleryAlbum.Remove(album);
        _db.SaveChanges();
        transaction.Commit();
    }

    public void UpdateAlbumName(long id, int userId, string newName)
    {
        if (string.IsNullOrWhiteSpace(newName))
            throw new ArgumentException("The Name field is required.", nameof(newName));
        var album = LoadWritable(id);
        album.Name = newName.Trim();
        Touch(album);
        _db.SaveChanges();
    }

    /// <summary>
    /// Name, kind and privacy; the peers named are given grants (the portal sends its list of authorized users apart).
    /// </summary>
    public void UpdateAlbum(GalleryAlbumViewModel updateAlbum)
    {
        ArgumentNullException.ThrowIfNull(updateAlbum);
        if (string.IsNullOrWhiteSpace(updateAlbum.Name))
            throw new ArgumentException("The Name field is required.", nameof(updateAlbum));
        var album = LoadWritable(updateAlbum.Id);
        album.Name = updateAlbum.Name.Trim();
        album.Type = (int)updateAlbum.Type;
        album.IsPrivate = updateAlbum.IsPrivate;
        Touch(album);
        ReplacePeers(album, updateAlbum.AvailablePeersIds);
        _db.SaveChanges();
    }

    public GalleryAlbumImageViewModel AddImage(long albumId, int userId, string fileName, string base64StringContent, DateTime dateOfCreation, string? tagInfo)
    {
        var album = LoadWritable(albumId);
        if (string.IsNullOrWhiteSpace(fileName))
            throw new ArgumentException("The file name is required.", nameof(fileName));
        var bytes = Decode(base64StringContent);
        var extension = Path.GetExtension(fileName);
        if (!ContentTypes.ContainsKey(extension))
            throw new ArgumentException($"Files of type '{extension}' are not pictures.", nameof(fileName));
        var now = DateTime.UtcNow;
        var image = new GalleryImageInfoEntity
        {
            GalleryAlbumId = album.Id,
            IdDocument = Guid.NewGuid(),
            Name = Path.GetFileName(fileName),
            Title = Path.GetFileNameWithoutExtension(fileName),
            Hashtags = tagInfo ?? "",
            PropertyName = "",
            DateOfCreation = PasswordsController.ValidDate(dateOfCreation),
            IsMainImage = !_db.GalleryImageInfo.Any(i => i.GalleryAlbumId == album.Id),
            CreatedDate = now,
            UpdatedDate = now,
            CreatedBy = _security.UserId,
            UpdatedBy = _security.UserId,
        };
        image.ExternalPath = $"gallery/{album.UserId}/{image.IdDocument:N}{extension.ToLowerInvariant()}";
        PasswordsController.PutSecret(_db, image.ExternalPath, Convert.ToBase64String(bytes));
        _db.GalleryImageInfo.Add(image);
        Touch(album);
        _db.SaveChanges();
        return ToModels([image]).Single();
    }

    public void DeleteImages(long[] ids, int userId)
    {
        var images = LoadImages(ids);
        using var transaction = _db.Database.BeginTransaction();
        RemoveImages(images);
        _db.SaveChanges();
        transaction.Commit();
    }

    public void UpdateImageTitle(long id, int userId, string newTitle)
    {
        var image = LoadImages([id]).Single();
        image.Title = newTitle?.Trim() ?? "";
        TouchImage(image);
        _db.SaveChanges();
    }

    public void UpdateImageDescription(long id, int userId, string newDescription)
    {
        var image = LoadImages([id]).Single();
        image.Hashtags = newDescription?.Trim() ?? "";
        TouchImage(image);
        _db.SaveChanges();
    }

    /// <summary>
    /// An album has one cover: marking an image clears the mark of the others.
    /// </summary>
    public void UpdateImageIsMainFlag(long id, int userId, long albumId, bool isMainImage)
    {
        var image = LoadImages([id]).Single();
        if (isMainImage)
            foreach (var other in _db.GalleryImageInfo.Where(i => i.GalleryAlbumId == image.GalleryAlbumId && i.Id != id && i.IsMainImage).ToList())
                other.IsMainImage = false;
        image.IsMainImage = isMainImage;
        TouchImage(image);
        _db.SaveChanges();
    }

    public void UpdateImagesTags(int userId, ImagesTagsViewModel imagesTagsViewModel)
    {
        ArgumentNullException.ThrowIfNull(imagesTagsViewModel);
        var images = LoadImages(imagesTagsViewModel.ImagesIds.ToArray());
        var tags = TagsOf(imagesTagsViewModel).ToList();
        foreach (var image in images)
        {
            var ownerId = _db.GalleryAlbum.Where(a => a.Id == image.GalleryAlbumId).Select(a => a.UserId).Single();
            TaggedItemsController.ReplaceTags(_db, ownerId, LinkedItemType.GalleryAlbum, (int)image.Id, tags);
            TouchImage(image);
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// The tags the images carry, each tag once.
    /// </summary>
    public ImagesTagsViewModel GetImagesTags(int userId, List<long> imageIds)
    {
        var images = LoadImages((imageIds ?? []).ToArray());
        var ids = images.Select(i => (int)i.Id).ToList();
        var rows = _db.TaggedItems.AsNoTracking().Where(t => t.LinkedItemType == (int)LinkedItemType.GalleryAlbum && ids.Contains(t.LinkedItemId)).ToList()
            .DistinctBy(t => (t.TagType, t.TagTypeId)).ToList();
        return ToTagsModel(images.Select(i => i.Id).ToList(), rows);
    }

    public TaggedImageViewModel[] GetTagsImages(int userId, long albumId, List<ImageTagViewModel> selectedTags)
    {
        var album = LoadReadable(albumId);
        IQueryable<int> ids = _db.GalleryImageInfo.Where(i => i.GalleryAlbumId == album.Id).Select(i => (int)i.Id);
        ids = TaggedItemsController.WithAllTags(_db, ids, LinkedItemType.GalleryAlbum,
            (selectedTags ?? []).Where(t => t != null).Select(t => new TaggedItem { TagType = TagTypeOf(t.TagType, TagType.Device), TagTypeId = (int)t.ItemId }));
        var list = ids.ToList();
        var images = _db.GalleryImageInfo.AsNoTracking().Where(i => list.Contains((int)i.Id)).OrderBy(i => i.Id).ToList();
        return ToModels(images).Select(m => new TaggedImageViewModel
        {
            Id = m.Id, Name = m.Name, AlbumId = m.AlbumId, ExternalPath = m.ExternalPath, DateOfCreation = m.DateOfCreation, Title = m.Title,
            IdDocument = m.IdDocument, Hashtags = m.Hashtags, IsMainImage = m.IsMainImage, ImageTags = m.ImageTags, IndexOfItem = m.IndexOfItem,
        }).ToArray();
    }

    /// <summary>
    /// Moves the images to the first album named and copies them to the others (the copies share the stored picture).
    /// </summary>
    public void UpdateImagesAlbums(List<long> imagesIds, List<long> albumsIds, int userId)
    {
        var targets = (albumsIds ?? []).Distinct().Select(LoadWritable).ToList();
        if (targets.Count == 0)
            return;
        var images = LoadImages((imagesIds ?? []).ToArray());
        foreach (var image in images)
        {
            if (targets.Any(t => t.UserId != _db.GalleryAlbum.Where(a => a.Id == image.GalleryAlbumId).Select(a => a.UserId).Single()))
                throw new InvalidOperationException("Images move only between albums of one customer.");
            foreach (var extra in targets.Skip(1).Where(t => t.Id != image.GalleryAlbumId))
                _db.GalleryImageInfo.Add(new GalleryImageInfoEntity
                {
                    GalleryAlbumId = extra.Id, IdDocument = image.IdDocument, ExternalPath = image.ExternalPath, Name = image.Name, DateOfCreation = image.DateOfCreation,
                    Title = image.Title, Hashtags = image.Hashtags, PropertyName = image.PropertyName, CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow,
                    CreatedBy = _security.UserId, UpdatedBy = _security.UserId,
                });
            if (image.GalleryAlbumId != targets[0].Id)
            {
                image.GalleryAlbumId = targets[0].Id;
                image.IsMainImage = false;
            }
            TouchImage(image);
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// A picture pasted in the HTML editor: kept in the customer's editor album (made on first use) and given back as the
    /// link the editor shows.
    /// </summary>
    public string UploadEditorImage(int userId, int? orgItemId, string imageContent)
    {
        _security.CheckUserAccess(_db, userId);
        var (bytes, extension) = DecodeDataUrl(imageContent);
        var album = _db.GalleryAlbum.FirstOrDefault(a => a.UserId == userId && a.Type == (int)GalleryAlbumType.Custom && a.Name == EditorAlbumName);
        var albumId = album?.Id ?? AddAlbum(new GalleryAlbumViewModel { UserId = userId, Name = EditorAlbumName, Type = GalleryAlbumType.Custom, IsPrivate = false });
        var image = AddImage(albumId, userId, $"editor-{DateTime.UtcNow:yyyyMMddHHmmss}{extension}", Convert.ToBase64String(bytes), DateTime.UtcNow,
            orgItemId > 0 ? $"org:{orgItemId}" : null);
        return image.ExternalPath;
    }

    public PhotoContent DownloadPhoto(int userId, string externalPath)
    {
        var key = StorageKey(externalPath);
        var images = _db.GalleryImageInfo.AsNoTracking().Include(i => i.GalleryAlbum).Where(i => i.ExternalPath == key).ToList();
        if (images.Count == 0)
            throw new KeyNotFoundException("The photo does not exist.");
        if (!images.Any(i => _security.CanAccessUser(_db, i.GalleryAlbum.UserId) && CanRead(i.GalleryAlbum)))
            throw new UnauthorizedAccessException("The photo's album requires authorization.");
        var stored = PasswordsController.CurrentSecret(_db, key) ?? throw new KeyNotFoundException("The photo's content is missing.");
        return new PhotoContent { Content = Convert.FromBase64String(stored), ContentType = ContentTypes.GetValueOrDefault(Path.GetExtension(key)) ?? "application/octet-stream" };
    }

    // ---- private ----

    private GalleryAlbumEntity Load(long id)
    {
        var album = _db.GalleryAlbum.FirstOrDefault(a => a.Id == id) ?? throw new KeyNotFoundException($"Album {id} does not exist.");
        _security.CheckUserAccess(_db, album.UserId);
        return album;
    }

    private GalleryAlbumEntity LoadReadable(long id)
    {
        var album = Load(id);
        if (!CanRead(album))
            throw new UnauthorizedAccessException($"Album {id} requires authorization.");
        return album;
    }

    private GalleryAlbumEntity LoadWritable(long id) => LoadReadable(id);

    /// <summary>
    /// The images, each in an album the signed-in user may read.
    /// </summary>
    private List<GalleryImageInfoEntity> LoadImages(long[] ids)
    {
        var wanted = (ids ?? []).Distinct().ToList();
        var images = _db.GalleryImageInfo.Where(i => wanted.Contains(i.Id)).ToList();
        if (images.Count != wanted.Count)
            throw new KeyNotFoundException("An image does not exist.");
        foreach (var albumId in images.Select(i => i.GalleryAlbumId).Distinct())
            LoadReadable(albumId);
        return images;
    }

    /// <summary>
    /// A private album is read by whoever may read private documentation (creator, administrator, granted user) and by
    /// the members its page authorized.
    /// </summary>
    private bool CanRead(GalleryAlbumEntity album)
    {
        if (PasswordsController.CanReadItem(_db, _security, LinkedItemType.GalleryAlbum, (int)album.Id, album.IsPrivate, album.CreatedBy))
            return true;
        var now = DateTime.UtcNow;
        return _db.AccessItems.AsNoTracking()
            .Where(a => a.LinkedItemType == (int)LinkedItemType.GalleryAlbum && a.LinkedItemId == (int)album.Id && a.AccessUserId == _security.UserId
                        && a.AccessStatus == (int)AccessStatus.MemberAuthorized)
            .AsEnumerable()
            .Any(a => (a.SettedAccessAvailable == null || a.SettedAccessAvailable <= now)
                      && (a.ViewAvaialbleHours == null || a.SettedAccessAvailable == null || a.SettedAccessAvailable.Value.AddHours(a.ViewAvaialbleHours.Value) > now));
    }

    private void ReplacePeers(GalleryAlbumEntity album, List<int>? peers)
    {
        if (peers == null || peers.Count == 0)
            return;
        var now = DateTime.UtcNow;
        var existing = _db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.GalleryAlbum && a.LinkedItemId == (int)album.Id).Select(a => a.AccessUserId).ToHashSet();
        foreach (var peer in peers.Distinct().Where(p => p > 0 && !existing.Contains(p)))
            _db.AccessItems.Add(new AccessItemsEntity
            {
                LinkedItemType = (int)LinkedItemType.GalleryAlbum, LinkedItemId = (int)album.Id, AccessUserId = peer, AccessStatus = (int)AccessStatus.MemberAuthorized,
                CreatedDate = now, UpdatedDate = now, UpdatedBy = _security.UserId,
            });
    }

    private void RemoveImages(List<GalleryImageInfoEntity> images)
    {
        var ids = images.Select(i => (int)i.Id).ToList();
        var paths = images.Select(i => i.ExternalPath).Distinct().ToList();
        var imageIds = images.Select(i => i.Id).ToList();
        _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.GalleryAlbum && ids.Contains(t.LinkedItemId)).ExecuteDelete();
        _db.GalleryImageInfo.RemoveRange(images);
        var shared = _db.GalleryImageInfo.Where(i => paths.Contains(i.ExternalPath) && !imageIds.Contains(i.Id)).Select(i => i.ExternalPath).ToHashSet();
        var unused = paths.Where(p => !shared.Contains(p)).ToList();
        _db.DocumentationSecrets.Where(s => unused.Contains(s.ObjectName)).ExecuteDelete();
    }

    private void Touch(GalleryAlbumEntity album)
    {
        album.UpdatedDate = DateTime.UtcNow;
        album.UpdatedBy = _security.UserId;
    }

    private void TouchImage(GalleryImageInfoEntity image)
    {
        image.UpdatedDate = DateTime.UtcNow;
        image.UpdatedBy = _security.UserId;
    }

    private GalleryAlbumImageViewModel[] ToModels(List<GalleryImageInfoEntity> images)
    {
        var ids = images.Select(i => (int)i.Id).ToList();
        var tags = _db.TaggedItems.AsNoTracking().Where(t => t.LinkedItemType == (int)LinkedItemType.GalleryAlbum && ids.Contains(t.LinkedItemId)).ToList();
        return images.Select((i, index) => new GalleryAlbumImageViewModel
        {
            Id = i.Id,
            Name = i.Name,
            AlbumId = i.GalleryAlbumId,
            ExternalPath = Link(i.ExternalPath),
            DateOfCreation = i.DateOfCreation.ToString("o", CultureInfo.InvariantCulture),
            Title = i.Title,
            IdDocument = i.IdDocument,
            Hashtags = i.Hashtags,
            IsMainImage = i.IsMainImage,
            IndexOfItem = index,
            ImageTags = ToTagsModel([i.Id], tags.Where(t => t.LinkedItemId == (int)i.Id).ToList()),
        }).ToArray();
    }

    private static ImagesTagsViewModel ToTagsModel(List<long> imageIds, List<TaggedItemsEntity> rows)
    {
        ImageTagViewModel Tag(TaggedItemsEntity t) => new() { ItemId = t.TagTypeId, ItemName = t.TagTypeName, TagType = ((TagType)t.TagType).ToString() };
        return new ImagesTagsViewModel
        {
            ImagesIds = imageIds,
            SelectedAssetsTags = rows.Where(t => t.TagType == (int)TagType.Asset).Select(Tag).ToList(),
            SelectedDevicesTags = rows.Where(t => t.TagType == (int)TagType.Device).Select(Tag).ToList(),
            SelectedLocationsTags = rows.Where(t => t.TagType == (int)TagType.Location).Select(Tag).ToList(),
            SelectedUsersTags = rows.Where(t => t.TagType is (int)TagType.OrgUser or (int)TagType.User or (int)TagType.Customer or (int)TagType.Peer or (int)TagType.Users)
                .Select(t => t.TagType == (int)TagType.Peer ? new ImageTagViewModel { ItemId = t.TagTypeId, ItemName = t.TagTypeName, TagType = "PeerAccess" } : Tag(t)).ToList(),
        };
    }

    private static IEnumerable<TagItemModel> TagsOf(ImagesTagsViewModel model)
    {
        IEnumerable<TagItemModel> Of(IEnumerable<ImageTagViewModel>? tags, TagType fallback) =>
            (tags ?? []).Where(t => t != null && t.ItemId > 0).Select(t =>
            {
                var kind = t.TagType == "PeerAccess" ? TagType.Peer : TagTypeOf(t.TagType, fallback);
                return new TagItemModel { Id = (int)t.ItemId, Text = t.ItemName ?? "", TagType = kind, TagTypeInt = (int)kind };
            });
        return Of(model.SelectedAssetsTags, TagType.Asset)
            .Concat(Of(model.SelectedDevicesTags, TagType.Device))
            .Concat(Of(model.SelectedLocationsTags, TagType.Location))
            .Concat(Of(model.SelectedUsersTags, TagType.OrgUser));
    }

    private static TagType TagTypeOf(string? name, TagType fallback) =>
        Enum.TryParse<TagType>(name, true, out var kind) && Enum.IsDefined(kind) ? kind : fallback;

    private static string Link(string storageKey) => string.IsNullOrEmpty(storageKey) ? "" : PhotoLink + Uri.EscapeDataString(storageKey);

    /// <summary>
    /// The storage key of a photo link or of the key itself.
    /// </summary>
    private static string StorageKey(string? path)
    {
        var key = (path ?? "").Trim();
        var at = key.IndexOf("path=", StringComparison.OrdinalIgnoreCase);
        return Uri.UnescapeDataString(at >= 0 ? key[(at + 5)..] : key);
    }

    private static byte[] Decode(string? base64)
    {
        try
        {
            var bytes = Convert.FromBase64String(base64 ?? "");
            return bytes.Length > 0 ? bytes : throw new ArgumentException("The picture is empty.", nameof(base64));
        }
        catch (FormatException e)
        {
            throw new ArgumentException("The picture is not Base64 content.", nameof(base64), e);
        }
    }

    /// <summary>
    /// A data URL ("data:image/png;base64,...") or bare Base64, with the file extension of its type.
    /// </summary>
    private static (byte[] Bytes, string Extension) DecodeDataUrl(string? content)
    {
        var text = (content ?? "").Trim();
        var extension = ".png";
        if (text.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && text.IndexOf(',') is var comma and > 0)
        {
            var type = text[5..comma].Split(';')[0];
            extension = ContentTypes.FirstOrDefault(p => p.Value.Equals(type, StringComparison.OrdinalIgnoreCase)).Key
                        ?? throw new ArgumentException($"'{type}' is not a picture.", nameof(content));
            text = text[(comma + 1)..];
        }
        return (Decode(text), extension);
    }
}
