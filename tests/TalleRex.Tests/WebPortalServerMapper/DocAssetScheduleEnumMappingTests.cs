using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Scheduling;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Documentation tags and linked items, asset dispositions, schedule statuses and task parameter types, and
/// DNS record types reach the other side as the member they mean, where the by-name conversion threw: the
/// Enterprise Server and provider enums carry the portal's members, and the names that only one side
/// spells are mapped to the member of the same meaning.
/// </summary>
public class DocAssetScheduleEnumMappingTests
{
	[Fact]
	public void Tag_types_cross_both_ways()
	{
		// A disposed-asset tag comes back to the page as such.
		var tag = WebMapper.ToDocTag(new TaggedItem { TagType = TagType.Disposed, TagTypeId = 5, TagTypeName = "Old laptop" })!;
		Assert.Equal((DocTagType.Disposed, 5), (tag.Type, tag.Id));

		// An article link from the tags input goes to the Enterprise Server as an article tag.
		Assert.Equal(TagType.Article, WebMapper.ToTagType(DocTagType.Article));

		// The org users and devices linked to an asset are listed as org user and device tags.
		Assert.Equal(DocTagType.OrgUser, WebMapper.ToDocTag(new TaggedItem { TagType = TagType.Users, TagTypeId = 9 })!.Type);
		Assert.Equal(DocTagType.Device, WebMapper.ToDocTag(new TaggedItem { TagType = TagType.Devices, TagTypeId = 4 })!.Type);
	}

	[Fact]
	public void A_password_edited_and_saved_keeps_its_tag_types()
	{
		// The edit form gets each tag with its type, and the update sends it back as the same type, not as a location.
		var password = new TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password
		{
			TagItemModels = [new TagItemModel { Id = 7, Text = "Production", TagType = TagType.Environment }]
		};
		var edited = WebMapper.ToDocPasswordEditionModel(password);

		Assert.Equal((DocTagType.Environment, 7, "Production"), (edited.Tags[0].Type, edited.Tags[0].Id, edited.Tags[0].Name));
		Assert.Equal(TagType.Environment, TalleRex.Core.WebPortal.Server.Helpers.DocumentationTagMapper.ToTagItemModels(edited.Tags)[0].TagType);
	}

	[Fact]
	public void Gallery_albums_and_assets_are_their_documentation_item_types()
	{
		Assert.Equal(DocItemType.Gallery, WebMapper.ToDocItemType(LinkedItemType.GalleryAlbum));
		Assert.Equal(DocItemType.Asset, WebMapper.ToDocItemType(LinkedItemType.AssetManager));
	}

	[Fact]
	public void Asset_disposition_and_its_reason_reach_the_enterprise_server()
	{
		// Setting an asset inactive as discarded threw before the call.
		Assert.Equal(AssetDispositionStatus.Discarded, WebMapper.ToAssetDispositionStatus(AssetDispositionStatusUi.Discarded));

		// A saved asset keeps its disposition, the reason picked for it and the peer it is tagged with.
		var asset = WebMapper.ToAssetManagerAsset(new AssetManagerAssetUi { Name = "Printer", DispositionStatus = AssetDispositionStatusUi.Disposed, DispositionSubStatus = AssetDispositionSubStatusUi.Recycled,
			Tags = [new DocTag { Id = 3, Name = "Hal Desk", Type = DocTagType.Peer }] })!;
		Assert.Equal((AssetDispositionStatus.Disposed, AssetDispositionSubStatus.Recycled), (asset.DispositionStatus, asset.DispositionSubStatus));
		var tag = Assert.Single(asset.Tags);
		Assert.Equal((3, TagType.Peer, "Hal Desk"), (tag.Key, tag.Label, tag.Value));
		// Read back, the tag keeps its id, which the collect page shows again.
		Assert.Equal(3, WebMapper.ToAssetManagerAssetUi(asset)!.Tags.Single().Id);
	}

	[Fact]
	public void A_planned_schedule_shows_as_idle()
	{
		Assert.Equal(ScheduleStatusUi.Idle, WebMapper.ToScheduleStatusUi(ScheduleStatus.Planned));
	}

	[Fact]
	public void Task_parameter_types_the_server_writes_reach_the_page_as_the_portals_types()
	{
		// The archive and report tasks write Bool, Int, Number, Text and DateTypeString parameters.
		ScheduleTaskParameterTypeUi Ui(ScheduleTaskParameterType type) =>
			WebMapper.ToScheduleTaskParameterInfoUi(new ScheduleTaskParameterInfo { ParameterId = "P", DataType = type })!.DataType;

		Assert.Equal(
			[ScheduleTaskParameterTypeUi.Boolean, ScheduleTaskParameterTypeUi.Integer, ScheduleTaskParameterTypeUi.Integer, ScheduleTaskParameterTypeUi.String, ScheduleTaskParameterTypeUi.String],
			new[] { ScheduleTaskParameterType.Bool, ScheduleTaskParameterType.Int, ScheduleTaskParameterType.Number, ScheduleTaskParameterType.Text, ScheduleTaskParameterType.DateTypeString }.Select(Ui));
	}

	[Fact]
	public void An_spf_record_goes_to_the_dns_provider()
	{
		var record = WebMapper.ToDnsRecord(new DnsRecordUi { RecordName = "@", RecordType = DnsRecordType.Spf, RecordData = "v=spf1 -all" });
		Assert.Equal(TalleRex.Providers.Base.DNS.DnsRecordType.Spf, record.RecordType);
	}
}
