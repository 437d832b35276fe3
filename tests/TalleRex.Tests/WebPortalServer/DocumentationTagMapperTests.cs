using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Documentation tags reach the tag picker with the picker's own type (at the portal's number),
/// any type it has no counterpart for becoming a location tag.
/// </summary>
public class DocumentationTagMapperTests
{
	[Fact]
	public void Tag_types_map_by_name_to_the_pickers_numbers_and_unmapped_ones_become_locations()
	{
		var items = DocumentationTagMapper.ToTagItemModels(
		[
			new DocTag { Id = 1, Name = "Backup", Type = DocTagType.Operation },
			new DocTag { Id = 2, Name = null, Type = DocTagType.Article },
		]);

		// Mapped by name: the picker's type keeps the portal's number.
		Assert.Equal((1, "Backup", TagType.Operation, (int)TagType.Operation), (items[0].Id, items[0].Text, items[0].TagType, items[0].TagTypeInt));
		Assert.Equal((int)DocTagType.Operation, items[0].TagTypeInt);

		// No counterpart: a location tag with an empty text.
		Assert.Equal((TagType.Location, (int)TagType.Location, ""), (items[1].TagType, items[1].TagTypeInt, items[1].Text));
		Assert.Empty(DocumentationTagMapper.ToTagItemModels(null));
	}

	[Fact]
	public void A_password_tagged_with_an_organization_user_keeps_the_user_tag()
	{
		// The tags input of the password and note pages sends the organization's users, devices, peers, assets and documents.
		var items = DocumentationTagMapper.ToTagItemModels(
		[
			new DocTag { Id = 7, Name = "Ann Lee", Type = DocTagType.OrgUser },
			new DocTag { Id = 8, Name = "pc-01", Type = DocTagType.Device },
			new DocTag { Id = 9, Name = "Router", Type = DocTagType.Assets },
		]);

		Assert.Equal(new[] { TagType.OrgUser, TagType.Device, TagType.Assets }, items.Select(i => i.TagType));
	}
}
