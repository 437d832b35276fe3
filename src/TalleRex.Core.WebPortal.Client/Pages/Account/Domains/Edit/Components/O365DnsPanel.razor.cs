/*
 * Shows a collapsible table that sets each DNS record the domain needs for O365 beside the record
 * returned for the same name and type, with a status icon on each row. SimpleTable is given a
 * loader rather than rows. FetchO365DomainDnsRecordsAsync fetches the required records, then
 * FetchNetDnsRecordsAsync looks each one up and wraps both in O365DnsRecordModel rows that keep
 * the input order. The status column turns green when the two formatted values are equal and
 * non-empty, or when the required name contains "onmicrosoft.com", and red otherwise. All loading
 * reads the Domain parameter, which must be set before the table asks for data.
 */
using System.Linq.Expressions;
using System.Text.RegularExpressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

public class O365DnsPanel : ComponentBase
{
    [Inject]
    protected IStringLocalizer<O365DnsPanel> Loc { get; set; } = null!;

    [Inject]
    protected IDomainDnsController DomainDnsController { get; set; } = null!;

    /// <summary>
    /// ItemId and Id are both passed to the call for required records, and Id alone to each lookup;
    /// without an ItemId the table has no rows.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public DomainUi Domain { get; set; } = null!;

    /// <summary>
    /// With no ItemId it returns an empty array at once and makes no controller call, so the table
    /// shows no rows rather than failing.
    /// </summary>
    private async Task<O365DnsRecordModel[]> FetchO365DomainDnsRecordsAsync()
    {
        if (!Domain.ItemId.HasValue)
        {
            return Array.Empty<O365DnsRecordModel>();
        }

        DnsRecordUi[] o365DnsRecords = await DomainDnsController.GetO365DomainDnsRecords(Domain.ItemId.Value, Domain.Id);

        O365DnsRecordModel[] o365DnsRecordModels = await FetchNetDnsRecordsAsync(o365DnsRecords);

        return o365DnsRecordModels;
    }

    /// <summary>
    /// Records are looked up one at a time, each awaited before the next, so n named records cost
    /// between n and 2n controller calls. The result has the same length and order as the input,
    /// and each model's Index is its position.
    /// </summary>
    private async Task<O365DnsRecordModel[]> FetchNetDnsRecordsAsync(DnsRecordUi[] o365DnsRecords)
    {
        // A required record with no name is not looked up, so its row has no published record.
        O365DnsRecordModel[] netDnsRecords = new O365DnsRecordModel[o365DnsRecords.Length];

        for (int i = 0; i < o365DnsRecords.Length; i++)
        {
            DnsRecordUi o365DnsRecord = o365DnsRecords[i];

            // A lookup needs a name, so an unnamed required record gets a row model without a
            // published record.
            if (string.IsNullOrEmpty(o365DnsRecord.RecordName))
            {
                netDnsRecords[i] = new O365DnsRecordModel { O365DnsRecord = o365DnsRecord, NetDnsRecord = null, Index = i };
                continue;
            }

            // The first lookup uses the required record's full name and type unchanged; the retry
            // below runs only when this returns null.
            DnsRecordUi? netDnsRecord = await DomainDnsController.GetNetDnsRecord(Domain.Id, o365DnsRecord.RecordName, o365DnsRecord.RecordType);

            if (netDnsRecord == null)
            {
                // The domain name is escaped and matched only at the end of the name, and the
                // optional "\.?" also removes the separating dot.
                Regex regex = new Regex("\\.?" + Regex.Escape(Domain.Name) + "$");
                // For Domain.Name "example.com", "autodiscover.example.com" becomes "autodiscover"
                // and "example.com" itself becomes an empty string. The match is case-sensitive,
                // and a name not ending in the domain is left as it is, so the retry then repeats
                // the first lookup.
                string currentName = regex.Replace(o365DnsRecord.RecordName, string.Empty);

                // If this lookup also returns null, the row keeps a null record, so NetValue is
                // null and the value column shows the not-found text.
                netDnsRecord = await DomainDnsController.GetNetDnsRecord(Domain.Id, currentName, o365DnsRecord.RecordType);
            }

            netDnsRecords[i] = new O365DnsRecordModel { O365DnsRecord = o365DnsRecord, NetDnsRecord = netDnsRecord, Index = i };
        }

        return netDnsRecords;
    }

    /// <summary>
    /// Sequence numbers are fixed literals per call site that Blazor's diffing compares across
    /// renders; a new node needs its own unused number, and existing ones should keep theirs.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CollapsedPanel>(0);
        __builder.AddComponentParameter(1, "ThinLayout", default(bool));
        __builder.AddComponentParameter(2, "BodyClass", "de-section-body");
        __builder.AddAttribute(3, "Header", (RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(4, Loc["O365DomainDnsSection"]);
        }
        ));
        __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<SimpleTable<O365DnsRecordModel>>(6);
            // SimpleTable calls this delegate, so the fetch runs when the table asks for data and
            // not while this tree is built; each call repeats every controller request.
            __builder2.AddComponentParameter(7, "Data", (Func<Task<O365DnsRecordModel[]>>)(() => FetchO365DomainDnsRecordsAsync()));
            __builder2.AddComponentParameter(8, "Title", (string)(Loc["O365DomainDnsSection"]));
            __builder2.AddAttribute(9, "Columns", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<SimpleColumn<O365DnsRecordModel>>(10);
                // The status column has an empty title and no For expression, unlike the other
                // columns.
                __builder3.AddComponentParameter(11, "Title", "");
                __builder3.AddAttribute(12, "ChildContent", (RenderFragment<O365DnsRecordModel>)(dnsRecord => (__builder4) =>
                    {
                        // A null record or a null name gives false. Rows whose name contains
                        // "onmicrosoft.com" always show the green check, whatever the looked-up
                        // value is, and the test is case-sensitive.
                        bool isO365DnsRecord = dnsRecord.O365DnsRecord?.RecordName?.Contains("onmicrosoft.com") ?? false;
                        // string.Equals compares ordinally, so case and spacing must match. For
                        // example, MX values "[10], mail.example.com" on both sides match, but
                        // "[20], mail.example.com" against "[10], mail.example.com" does not. A
                        // null or empty NetValue never matches, even against an empty O365Value.
                        bool isDnsRecordMatched = !string.IsNullOrEmpty(dnsRecord.NetValue) && string.Equals(dnsRecord.O365Value, dnsRecord.NetValue);

                        __builder4.OpenElement(13, "span");
                        __builder4.AddAttribute(14, "class", "text-center");

                        if (isDnsRecordMatched || isO365DnsRecord)
                        {
                            __builder4.AddMarkupContent(15, "<i class=\"fas fa-check\" style=\"color: green\"></i>");
                        }
                        else
                        {
                            __builder4.AddMarkupContent(16, "<i class=\"fas fa-exclamation-circle\" style=\"color: red\"></i>");
                        }

                        __builder4.CloseElement();
                    }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(17, "\r\n                ");
                __builder3.OpenComponent<SimpleColumn<O365DnsRecordModel>>(18);
                __builder3.AddComponentParameter(19, "For", (Expression<Func<O365DnsRecordModel, object>>)((i) => (i.O365DnsRecord!.RecordName)));
                __builder3.AddComponentParameter(20, "Title", (string)(Loc["O365DnsRecordName"]));
                __builder3.AddAttribute(21, "ChildContent", (RenderFragment<O365DnsRecordModel>)(dnsRecord => (__builder4) =>
                    {
                        __builder4.OpenElement(22, "span");
                        __builder4.AddContent(23, dnsRecord.O365DnsRecord?.RecordName);
                        __builder4.CloseElement();
                    }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(24, "\r\n                ");
                __builder3.OpenComponent<SimpleColumn<O365DnsRecordModel>>(25);
                __builder3.AddComponentParameter(26, "For", (Expression<Func<O365DnsRecordModel, object>>)((i) => (i.O365DnsRecord!.RecordType)));
                __builder3.AddComponentParameter(27, "Title", (string)(Loc["O365DnsRecordType"]));
                __builder3.AddAttribute(28, "ChildContent", (RenderFragment<O365DnsRecordModel>)(dnsRecord => (__builder4) =>
                    {
                        __builder4.OpenElement(29, "span");
                        __builder4.AddContent(30, (object?)dnsRecord.O365DnsRecord?.RecordType);
                        __builder4.CloseElement();
                    }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(31, "\r\n                ");
                __builder3.OpenComponent<SimpleColumn<O365DnsRecordModel>>(32);
                __builder3.AddComponentParameter(33, "Title", (string)(Loc["O365Value"]));
                __builder3.AddComponentParameter(34, "For", (Expression<Func<O365DnsRecordModel, object>>)((i) => (i.O365Value!)));
                __builder3.AddAttribute(35, "ChildContent", (RenderFragment<O365DnsRecordModel>)(dnsRecord => (__builder4) =>
                    {
                        __builder4.OpenElement(36, "span");
                        __builder4.AddContent(37, dnsRecord.O365Value);
                        __builder4.CloseElement();
                    }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(38, "\r\n                ");
                __builder3.OpenComponent<SimpleColumn<O365DnsRecordModel>>(39);
                __builder3.AddComponentParameter(40, "Title", (string)(Loc["NetValue"]));
                __builder3.AddComponentParameter(41, "For", (Expression<Func<O365DnsRecordModel, object>>)((i) => (i.NetValue!)));
                __builder3.AddAttribute(42, "ChildContent", (RenderFragment<O365DnsRecordModel>)(dnsRecord => (__builder4) =>
                    {
                        // A null or empty value shows the localized not-found text in red instead
                        // of a value. This happens for an unnamed required record or after both
                        // lookups return null.
                        if (string.IsNullOrEmpty(dnsRecord.NetValue))
                        {
                            __builder4.OpenElement(43, "span");
                            __builder4.AddAttribute(44, "style", "color: red");
                            __builder4.AddContent(45, Loc["O365NoRecordsFound"]);
                            __builder4.CloseElement();
                        }
                        else
                        {
                            __builder4.OpenElement(46, "span");
                            __builder4.AddContent(47, dnsRecord.NetValue);
                            __builder4.CloseElement();
                        }
                    }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
