/*
 * Forwards tagged-item operations to one esTaggedItemsController, built in the constructor from
 * the supplied ITaggedItemsController. Five of the methods run the controller call through
 * Task.Run, and the ancestors-and-peers lookup awaits a task the controller returns. Arguments
 * pass through in the order received.
 */
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.IFilters;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Controllers;
using System;
using System.Threading.Tasks;


namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esTaggedItems
    {
        private readonly esTaggedItemsController _base;

        public esTaggedItems(ITaggedItemsController taggedItemsController)
        {
            _base = new esTaggedItemsController(taggedItemsController);
        }

        /// <summary>
        /// linkedItemType is a plain int here, while the matching lookup below takes the
        /// LinkedItemType enum; this class makes no conversion between them.
        /// </summary>
        public async Task DeleteTaggedItemsByLinkedItemIdAndLinkedItemTypeAsync(int linkedItemId, int linkedItemType)
        {
            await Task.Run(() => _base.DeleteTaggedItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemType));
        }

        /// <summary>
        /// tagType and linkedItemType arrive as ints, unlike the enum-typed
        /// AddTaggedItemIfNotExistsAsync. createdDate comes from the caller and is not generated
        /// here.
        /// </summary>
        public async Task AddTaggedItemAsync(int userId, int tagType, int tagTypeId, int linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
        {
            await Task.Run(() => _base.AddTaggedItem(userId, tagType, tagTypeId, linkedItemType, linkedItemId, createdDate, tagTypeName));
        }

        public async Task<TaggedItem[]> GetTaggedItemsByLinkedItemIdAndLinkedItemTypeAsync(int linkedItemId, LinkedItemType linkedItemType)
        {
            return await Task.Run(() => _base.GetTaggedItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemType));
        }

        public async Task AddTaggedItemIfNotExistsAsync(int userId, TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
        {
            await Task.Run(() => _base.AddTaggedItemIfNotExists(userId, tagType, tagTypeId, linkedItemType, linkedItemId, createdDate, tagTypeName));
        }

        /// <summary>
        /// The argument order is tag type, tag id, linked item type, linked item id. This differs
        /// from the linkedItemId-first order of the delete-by-linked-item method above.
        /// </summary>
        public async Task DeleteTaggedItemsAsync(TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId)
        {
            await Task.Run(() => _base.DeleteTaggedItems(tagType, tagTypeId, linkedItemType, linkedItemId));
        }

        public async Task<TagItemModel[]> GetAncestorsPeersTagsAsync(int userId)
        {
            // This awaits the controller's task directly with no Task.Run, so the controller's
            // work up to handing back that task runs on the caller's thread.
            return await _base.GetAncestorsPeersTags(userId);
        }
    }
}
