using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.TaggedItems
{
    /// <summary>
    /// A tag attached to a linked item: the tagged object's type, id and display name.
    /// </summary>
    public class TaggedItem
    {
        public TagType TagType { get; set; }
        public int TagTypeId { get; set; }
        public string TagTypeName { get; set; }
    }
}
