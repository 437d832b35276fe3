/*
 * Links an app to one customer, with a numeric status and an admin-consent flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureApplicationCustomerUi
{
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public int Status { get; set; }
    public bool AdminConsented { get; set; }
}
