namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// What every resources chart holds: the dimension it is drawn by and its items.
/// </summary>
public class ResourcesDataChartBase
{
    // Slice colours, taken in turn by index within a layer.
    private static readonly string[] Palette =
    [
        "#0078D4", "#FFB900", "#107C10", "#D83B01", "#5C2D91",
        "#008272", "#E81123", "#00BCF2", "#B4009E", "#7FBA00"
    ];

    public string Dimension { get; set; }
    public List<ResourcesItemChart> Items { get; set; }

    /// <summary>
    /// The chart's layers. Layer 0 holds the top-level items (categories). When nested is true, each
    /// next layer holds the children of the first item of the layer above that has any (a group under
    /// the selected category, then the resources under the selected group), with ParentLabel naming
    /// that item. No items give no layers.
    /// </summary>
    public IEnumerable<ResourcesDatasetChart> GetDatasets(bool nested)
    {
        var level = Items ?? new List<ResourcesItemChart>();
        string parentLabel = null;
        for (int depth = 0; level.Count > 0; depth++)
        {
            var labels = level.Select(i => Label(i, depth)).ToArray();
            yield return new ResourcesDatasetChart
            {
                data = level.Select(i => i.Value).ToArray(),
                backgroundColor = level.Select((_, index) => Palette[index % Palette.Length]).ToArray(),
                Labels = labels,
                Titles = labels,
                ParentLabel = parentLabel
            };

            var open = nested ? level.FirstOrDefault(i => i.Items?.Count > 0) : null;
            if (open == null)
            {
                yield break;
            }
            parentLabel = Label(open, depth);
            level = open.Items;
        }
    }

    // Category at the top, then group, then resource; an item without the name of its level shows its resource.
    private static string Label(ResourcesItemChart item, int depth) => depth switch
    {
        0 => item.ResourceCategory ?? item.Resource,
        1 => item.ResourceGroup ?? item.Resource,
        _ => item.Resource
    };
}
