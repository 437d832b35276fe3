using System;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;
/// <summary>
/// The exact shape stored inside the Cloudflare-specific DNS record text.
/// </summary>
internal sealed class CloudflareRecordText
{
    /// <summary>
    /// This class is only deserialized from the stored record text. Cloudflare is declared
    /// non-null, but a payload without that object leaves it null.
    /// </summary>
    public int Version { get; set; }
    public CloudflareRecordTextCloudflare Cloudflare { get; set; } = null!;
}
/// <summary>
/// Holds the Cloudflare-specific fields the UI needs.
/// </summary>
internal sealed class CloudflareRecordTextCloudflare
{
    public bool? Proxied { get; set; }
    /// <summary>
    /// Data stays a raw JsonElement, so its shape is interpreted by whoever reads it. Null means
    /// the key was absent or was JSON null.
    /// </summary>
    public JsonElement? Data { get; set; }
}
