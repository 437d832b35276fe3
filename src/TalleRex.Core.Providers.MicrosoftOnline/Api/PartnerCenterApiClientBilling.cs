/*
 * Fetches the partner's invoices from Partner Center through the base client's
 * GetObjectByUriAsync, keeps those dated within the last daysBack days, and maps them to the
 * provider-level PartnerInvoice type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Invoices;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Customers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Products;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;
using System.Net.Http;
using ProvidersPartnerCenter = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class PartnerCenterApiClientBilling : PartnerCenterRestApiClientBase
    {
        /// <summary>
        /// The arguments are passed to the base constructor in a different order, with partnerId
        /// moved first, so callers must use this constructor's order.
        /// </summary>
        public PartnerCenterApiClientBilling(string cspApplicationId, string cspApplicationSecret, string partnerId, string refreshToken, IHttpClientFactory httpClientFactory) : base(partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
        }

        public async Task<ProvidersPartnerCenter.PartnerInvoice[]> GetAllInvoicesAsync(int daysBack)
        {
            var items = new List<ProvidersPartnerCenter.PartnerInvoice>();
            // All invoices are fetched in one request with no paging or server-side date filter,
            // so filtering by date happens in memory.
            var invoices = await GetObjectByUriAsync<ResourceCollection<Invoice>>($"invoices");

            // If there are no invoices, an empty array is returned rather than null.
            if (invoices.Items.Any())
            {
                // The cutoff is UtcNow minus daysBack days, read again for each item as the query
                // runs. For example, daysBack 30 keeps invoices dated on or after thirty days
                // before now. With 0, only invoices dated now or later are kept, and a negative
                // value pushes the cutoff into the future.
                var modernInvoices =
                    invoices.Items.Where(i => i.InvoiceDate >= DateTime.UtcNow.AddDays(-daysBack));

                // Each DateTimeOffset takes its offset from the DateTime's Kind. A null
                // PdfDownloadLink stays null rather than becoming a string.
                items.AddRange(modernInvoices.Select(i => new ProvidersPartnerCenter.PartnerInvoice
                {
                    Id = i.Id,
                    InvoiceDate = new DateTimeOffset(i.InvoiceDate),
                    CurrencyCode = i.CurrencyCode,
                    TotalAmount = i.TotalCharges,
                    PaidAmount = i.PaidAmount,
                    BillingPeriodStartDate = new DateTimeOffset(i.BillingPeriodStartDate),
                    BillingPeriodEndDate = new DateTimeOffset(i.BillingPeriodEndDate),
                    PdfDownloadLink = i.PdfDownloadLink?.ToString()
                }));
            }

            return items.ToArray();
        }
    }
}
