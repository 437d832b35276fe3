using TalleRex.Core.Providers.Wsus;
using TalleRex.Providers.Base.Wsus;

namespace TalleRex.Tests.Providers;

public class WsusOsGroupServiceTests
{
    [Theory]
    [InlineData("Microsoft Windows Server 2012 R2 Datacenter", WsusOsGroup.Windows2012R2)]
    [InlineData("Windows Server 2012 Standard", WsusOsGroup.Windows2012)]
    [InlineData("WINDOWS 11 Pro", WsusOsGroup.Windows11)]
    [InlineData("Windows 8.1 Enterprise", WsusOsGroup.Windows8)]
    public void GetOsGroup_maps_os_description(string description, WsusOsGroup expected)
    {
        Assert.Equal(expected, new WsusOsGroupService().GetOsGroup(description));
    }

    [Fact]
    public void Unknown_system_has_no_group_and_empty_description_throws()
    {
        var service = new WsusOsGroupService();

        Assert.Null(service.GetOsGroupName("Windows Server 2008 Standard"));
        Assert.Throws<ArgumentNullException>(() => service.GetOsGroup(""));
    }

    [Fact]
    public void Group_names_cover_every_os_group_once()
    {
        var map = new WsusOsGroupService().GetOsGroupNamesMap();

        Assert.Equal(Enum.GetValues<WsusOsGroup>().Length, map.Count);
        Assert.Equal("Windows Server 2012 R2", map[WsusOsGroup.Windows2012R2]);
        Assert.Equal(map.Count, map.Values.Distinct().Count());
    }
}
