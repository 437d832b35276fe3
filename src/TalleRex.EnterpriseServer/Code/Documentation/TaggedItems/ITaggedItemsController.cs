using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Code.Documentation.TaggedItems
{
    public interface ITaggedItemsController
    {
        void DeleteTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemType);
        void AddTaggedItem(int userId, int tagType, int tagTypeId, int linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName);
        TaggedItem[] GetTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType);
        void AddTaggedItemIfNotExists(int userId, TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName);
        void DeleteTaggedItems(TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId);
        Task<TagItemModel[]> GetAncestorsPeersTags(int userId);
    }
}
