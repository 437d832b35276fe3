/*
 * One resource group's overusage line, naming its type and giving used and allowed amounts.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public class ResourceOverusageRowUi
{
    public string OverusageType { get; set; }
    public string ResourceGroupName { get; set; }
    public long Used { get; set; }
    public long Allowed { get; set; }
}
