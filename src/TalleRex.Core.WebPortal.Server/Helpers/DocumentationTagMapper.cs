/*
 * Converts documentation tags from the server model into portal TagItemModel objects, mapping each
 * tag type to its portal counterpart and keeping that value's number alongside it.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.Core.WebPortal.Server.Helpers
{
	public static class DocumentationTagMapper
	{
		public static TagItemModel[] ToTagItemModels(IEnumerable<DocTag> tags)
		{
			// A null sequence yields an empty array rather than null.
			return tags?.Select(ToTagItemModel).ToArray() ?? [];
		}

		public static TagItemModel ToTagItemModel(DocTag tag)
		{
			// Null names become empty text. TagTypeInt carries the number of the mapped portal
			// type, not of the source type.
			var tagType = MapTagType(tag.Type);
			return new TagItemModel
			{
				Id = tag.Id,
				Text = tag.Name ?? string.Empty,
				TagType = tagType,
				TagTypeInt = (int)tagType
			};
		}

		/// <summary>
		/// Any DocTagType without its own arm falls back to TagType.Location.
		/// </summary>
		private static TagType MapTagType(DocTagType type) => type switch
		{
			DocTagType.OrgUser => TagType.OrgUser,
			DocTagType.Device => TagType.Device,
			DocTagType.Peer => TagType.Peer,
			DocTagType.Assets => TagType.Assets,
			DocTagType.Documents => TagType.Documents,
			DocTagType.Operation => TagType.Operation,
			DocTagType.Application => TagType.Application,
			DocTagType.HardwareType => TagType.HardwareType,
			DocTagType.ProductKey => TagType.ProductKey,
			DocTagType.Manufacturer => TagType.Manufacturer,
			DocTagType.Warranty => TagType.Warranty,
			DocTagType.Environment => TagType.Environment,
			DocTagType.SiteLabel => TagType.SiteLabel,
			_ => TagType.Location
		};
	}
}
