using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using System;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esTaggedItemsController
    {
        private readonly ITaggedItemsController _taggedItemsController;

        public esTaggedItemsController(ITaggedItemsController taggedItemsController)
        {
            _taggedItemsController = taggedItemsController;
        }

        public void DeleteTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemType)
        {
            _taggedItemsController.DeleteTaggedItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemType);
        }

        public void AddTaggedItem(int userId, int tagType, int tagTypeId, int linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
        {
            _taggedItemsController.AddTaggedItem(userId, tagType, tagTypeId, linkedItemType, linkedItemId, createdDate, tagTypeName);
        }

        public TaggedItem[] GetTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType)
        {
            return _taggedItemsController.GetTaggedItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemType);
        }

        public void AddTaggedItemIfNotExists(int userId, TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
        {
            _taggedItemsController.AddTaggedItemIfNotExists(userId, tagType, tagTypeId, linkedItemType, linkedItemId, createdDate, tagTypeName);
        }

        public void DeleteTaggedItems(TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId)
        {
            _taggedItemsController.DeleteTaggedItems(tagType, tagTypeId, linkedItemType, linkedItemId);
        }

        public Task<TagItemModel[]> GetAncestorsPeersTags(int userId)
        {
            return _taggedItemsController.GetAncestorsPeersTags(userId);
        }
    }
}
