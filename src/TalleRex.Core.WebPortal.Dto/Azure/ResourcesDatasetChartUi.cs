/*
 * One chart dataset: decimal values plus colour, label and title arrays, and a parent label.
 */
namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class ResourcesDatasetChartUi
    {
        public decimal[] data { get; set; }
        public string[] backgroundColor { get; set; }
        public string[] Labels { get; set; }
        public string[] Titles { get; set; }
        public string ParentLabel { get; set; }
    }
}
