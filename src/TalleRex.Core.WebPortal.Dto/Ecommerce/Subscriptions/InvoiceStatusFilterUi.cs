/*
 * Invoice list filter: All is 0 and the default, and OpenInvoices is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public enum InvoiceStatusFilterUi
{
    All = 0,
    OpenInvoices = 1
}
