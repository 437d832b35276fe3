using TalleRex.EnterpriseServer.Base.ResourcesChart;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>ResourcesDataChartBase.GetDatasets: one layer per drill-down level, labels by level, parent label of the opened slice.</summary>
public class ResourcesChartDatasetsTests
{
    private static AzureResourcesDataChart Chart() => new()
    {
        Items =
        [
            new ResourcesItemChart { ResourceCategory = "Compute", Value = 12.5m, Items =
            [
                new ResourcesItemChart { ResourceGroup = "rg-web", Value = 10m, Items =
                [
                    new ResourcesItemChart { Resource = "vm1", Value = 10m, Items = [] }
                ] },
                new ResourcesItemChart { ResourceGroup = "rg-db", Value = 2.5m, Items = [] }
            ] },
            new ResourcesItemChart { ResourceCategory = "Storage", Value = 3.25m, Items = [] }
        ]
    };

    [Fact]
    public void Nested_datasets_follow_the_opened_category_and_group()
    {
        var layers = Chart().GetDatasets(true).ToList();

        Assert.Equal(3, layers.Count);
        Assert.Equal(["Compute", "Storage"], layers[0].Labels);
        Assert.Equal([12.5m, 3.25m], layers[0].data);
        Assert.Null(layers[0].ParentLabel);
        Assert.Equal(["rg-web", "rg-db"], layers[1].Labels);
        Assert.Equal("Compute", layers[1].ParentLabel);
        Assert.Equal(["vm1"], layers[2].Labels);
        Assert.Equal("rg-web", layers[2].ParentLabel);
        Assert.All(layers, l => Assert.Equal(l.Labels.Length, l.backgroundColor.Length));
    }

    [Fact]
    public void Without_nesting_only_the_top_layer_and_without_items_none()
    {
        Assert.Single(Chart().GetDatasets(false));
        Assert.Empty(new CloudFoldersResourcesDataChart().GetDatasets(true));
    }
}
