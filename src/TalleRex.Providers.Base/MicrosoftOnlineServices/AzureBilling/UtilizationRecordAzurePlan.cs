using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// One daily rated usage line of a customer's Azure plan, read from Partner Center's billed/unbilled
/// usage blobs: the meter used (Resource*), the quantity and its billed total in Currency, and the
/// Azure subscription (entitlement) it belongs to.
/// </summary>
public class UtilizationRecordAzurePlan
{
    public string PartnerId { get; set; }
    public string CustomerId { get; set; }
    public string CustomerName { get; set; }
    public DateTime UsageStartTimeUtc { get; set; }
    public DateTime UsageEndTimeUtc { get; set; }
    public int OriginTimeOffset { get; set; }
    public string ResourceId { get; set; }
    public string ResourceName { get; set; }
    public string ResourceCategory { get; set; }
    public string ResourceSubcategory { get; set; }
    public double Quantity { get; set; }
    public string Unit { get; set; }
    public Dictionary<string, string> InfoFields { get; set; }
    public string ResourceUri { get; set; }
    public string Location { get; set; }
    public string PartNumber { get; set; }
    public string OrderNumber { get; set; }
    public Dictionary<string, string> Tags { get; set; }
    public string AttributesObjectType { get; set; }
    public double BillingTotal { get; set; }
    public string SubscriptionId { get; set; }
    public decimal EffectiveUnitPrice { get; set; }
    public string Currency { get; set; }
    public decimal RateOfPartnerEarnedCredit { get; set; }
}
