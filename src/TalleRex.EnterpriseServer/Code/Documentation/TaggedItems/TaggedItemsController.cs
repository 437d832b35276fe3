using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Documentation.TaggedItems
{
    /// <summary>
    /// The tags of documentation items. A row links the item (LinkedItemType, LinkedItemId) to the thing it is tagged with
    /// (TagType, TagTypeId); linking a note to a password is such a row too, so relations are read in both directions.
    /// The static helpers are the one place the other documentation services read and write tags.
    /// </summary>
    public class TaggedItemsController : ITaggedItemsController
    {
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public TaggedItemsController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public void DeleteTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemType) =>
            _db.TaggedItems.Where(t => t.LinkedItemId == linkedItemId && t.LinkedItemType == linkedItemType).ExecuteDelete();

        public void AddTaggedItem(int userId, int tagType, int tagTypeId, int linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
        {
            _security.CheckUserAccess(_db, userId);
            _db.TaggedItems.Add(NewRow(userId, tagType, tagTypeId, linkedItemType, linkedItemId, createdDate, tagTypeName));
            _db.SaveChanges();
        }

        public TaggedItem[] GetTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType) =>
            _db.TaggedItems.AsNoTracking()
                .Where(t => t.LinkedItemId == linkedItemId && t.LinkedItemType == (int)linkedItemType)
                .OrderBy(t => t.ID)
                .AsEnumerable()
                .Select(t => new TaggedItem { TagType = (TagType)t.TagType, TagTypeId = t.TagTypeId, TagTypeName = t.TagTypeName })
                .ToArray();

        public void AddTaggedItemIfNotExists(int userId, TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
        {
            _security.CheckUserAccess(_db, userId);
            if (_db.TaggedItems.Any(t => t.TagType == (int)tagType && t.TagTypeId == tagTypeId
                                         && t.LinkedItemType == (int)linkedItemType && t.LinkedItemId == linkedItemId))
                return;
            _db.TaggedItems.Add(NewRow(userId, (int)tagType, tagTypeId, (int)linkedItemType, linkedItemId, createdDate, tagTypeName));
            _db.SaveChanges();
        }

        public void DeleteTaggedItems(TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId) =>
            _db.TaggedItems.Where(t => t.TagType == (int)tagType && t.TagTypeId == tagTypeId
                                       && t.LinkedItemType == (int)linkedItemType && t.LinkedItemId == linkedItemId).ExecuteDelete();

        /// <summary>
        /// The peers of the user and of each account above it, offered as Peer tags: a customer's items may be tagged with
        /// its own staff and with its reseller's.
        /// </summary>
        public Task<TagItemModel[]> GetAncestorsPeersTags(int userId)
        {
            _security.CheckUserAccess(_db, userId);
            var chain = new List<int>();
            int? current = userId;
            while (current.HasValue && chain.Count < 64 && !chain.Contains(current.Value))
            {
                chain.Add(current.Value);
                current = _db.Users.Where(u => u.UserID == current.Value).Select(u => u.OwnerID).FirstOrDefault();
            }

            var owners = _db.Users.AsNoTracking().Where(u => chain.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
            var tags = _db.Users.AsNoTracking()
                .Where(u => u.IsPeer && u.OwnerID != null && chain.Contains(u.OwnerID.Value))
                .OrderBy(u => u.Username)
                .AsEnumerable()
                .Select(u => new TagItemModel
                {
                    Id = u.UserID,
                    Text = string.IsNullOrWhiteSpace($"{u.FirstName} {u.LastName}") ? u.Username : $"{u.FirstName} {u.LastName}".Trim(),
                    TagType = TagType.Peer,
                    TagTypeInt = (int)TagType.Peer,
                    GroupValue = TagType.Peer.ToString(),
                    OwnerName = owners.GetValueOrDefault(u.OwnerID!.Value),
                })
                .ToArray();
            return Task.FromResult(tags);
        }

        internal static TaggedItemsEntity NewRow(int userId, int tagType, int tagTypeId, int linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName) => new()
        {
            UserId = userId,
            TagType = tagType,
            TagTypeId = tagTypeId,
            LinkedItemType = linkedItemType,
            LinkedItemId = linkedItemId,
            CreatedDate = createdDate.Year < 1753 ? DateTime.UtcNow : createdDate,
            TagTypeName = tagTypeName,
        };

        /// <summary>
        /// Replaces the tags of an item with the selected ones (a tag named twice is kept once).
        /// </summary>
        internal static void ReplaceTags(EnterpriseServerContext db, int userId, LinkedItemType linkedItemType, int linkedItemId, IEnumerable<TagItemModel>? tags)
        {
            db.TaggedItems.RemoveRange(db.TaggedItems.Where(t => t.LinkedItemType == (int)linkedItemType && t.LinkedItemId == linkedItemId));
            foreach (var tag in (tags ?? []).Where(t => t != null).DistinctBy(t => (TagTypeOf(t), t.Id)))
                db.TaggedItems.Add(NewRow(userId, TagTypeOf(tag), tag.Id, (int)linkedItemType, linkedItemId, DateTime.UtcNow, tag.Text));
        }

        /// <summary>
        /// The tags of many items at once, as the models the pages show.
        /// </summary>
        internal static Dictionary<int, TagItemModel[]> TagModels(EnterpriseServerContext db, LinkedItemType linkedItemType, IReadOnlyCollection<int> ids) =>
            db.TaggedItems.AsNoTracking()
                .Where(t => t.LinkedItemType == (int)linkedItemType && ids.Contains(t.LinkedItemId))
                .OrderBy(t => t.ID)
                .AsEnumerable()
                .GroupBy(t => t.LinkedItemId)
                .ToDictionary(g => g.Key, g => g.Select(t => new TagItemModel
                {
                    Id = t.TagTypeId,
                    Text = t.TagTypeName,
                    Selected = true,
                    TagType = (TagType)t.TagType,
                    TagTypeInt = t.TagType,
                    GroupValue = ((TagType)t.TagType).ToString(),
                }).ToArray());

        /// <summary>
        /// Narrows items to those that carry every one of the given tags.
        /// </summary>
        internal static IQueryable<int> WithAllTags(EnterpriseServerContext db, IQueryable<int> ids, LinkedItemType linkedItemType, IEnumerable<TaggedItem>? tags)
        {
            foreach (var tag in (tags ?? []).Where(t => t != null))
            {
                var type = (int)tag.TagType;
                var id = tag.TagTypeId;
                ids = ids.Where(i => db.TaggedItems.Any(t => t.LinkedItemType == (int)linkedItemType && t.LinkedItemId == i && t.TagType == type && t.TagTypeId == id));
            }
            return ids;
        }

        /// <summary>
        /// The ids of the items of one kind related to another item: tagged with it, or named among its own tags.
        /// </summary>
        internal static List<int> RelatedIds(EnterpriseServerContext db, LinkedItemType itemKind, TagType itemTagType, int tagType, int tagTypeId, int linkedItemId, int linkedItemType)
        {
            var tagged = db.TaggedItems.Where(t => t.LinkedItemType == (int)itemKind && t.TagType == tagType && t.TagTypeId == tagTypeId).Select(t => t.LinkedItemId);
            var named = db.TaggedItems.Where(t => t.LinkedItemType == linkedItemType && t.LinkedItemId == linkedItemId && t.TagType == (int)itemTagType).Select(t => t.TagTypeId);
            return tagged.Union(named).ToList();
        }

        /// <summary>
        /// Removes the link between an item and another in both directions.
        /// </summary>
        internal static void Unlink(EnterpriseServerContext db, LinkedItemType itemKind, TagType itemTagType, int itemId, int linkedItemId, TagType linkedTagType, LinkedItemType linkedKind)
        {
            db.TaggedItems.Where(t => t.LinkedItemType == (int)itemKind && t.LinkedItemId == itemId && t.TagType == (int)linkedTagType && t.TagTypeId == linkedItemId).ExecuteDelete();
            db.TaggedItems.Where(t => t.LinkedItemType == (int)linkedKind && t.LinkedItemId == linkedItemId && t.TagType == (int)itemTagType && t.TagTypeId == itemId).ExecuteDelete();
        }

        /// <summary>
        /// Drops an item's own tags and the tags that name it on other items.
        /// </summary>
        internal static void DeleteAllFor(EnterpriseServerContext db, LinkedItemType itemKind, TagType itemTagType, int itemId)
        {
            db.TaggedItems.Where(t => t.LinkedItemType == (int)itemKind && t.LinkedItemId == itemId).ExecuteDelete();
            db.TaggedItems.Where(t => t.TagType == (int)itemTagType && t.TagTypeId == itemId).ExecuteDelete();
        }

        private static int TagTypeOf(TagItemModel tag) => tag.TagTypeInt != 0 ? tag.TagTypeInt : (int)tag.TagType;
    }
}
