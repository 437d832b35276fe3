/*
 * Wraps a single resource name, which has no default and may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class AzureResourceUi
    {
        public string Name { get; set; }
    }
}
