using System;

namespace TalleRex.Core.WebPortal.Dto.Domain;

/// <summary>
/// Each member is one record type with its own number; keep the numbers fixed.
/// </summary>
[Flags]
public enum DnsRecordType : int
{
    A = 0,
    AAAA = 1,
    NS = 2,
    MX = 3,
    CNAME = 4,
    SOA = 5,
    TXT = 6,
    SRV = 7,
    CAA = 8,
    Other = 9,
    PTR = 10,
    CERT = 11,
    DNSKEY = 12,
    DS = 13,
    HTTP = 14,
    LOC = 15,
    NAPTR = 16,
    OPENPGPKEY = 17,
    SMIMEA = 18,
    SSHFP = 19,
    SVCB = 20,
    HTTPS = 21,
    TLSA = 22,
    URI = 23,
    RRSIG = 24,
    NSEC = 25,
    NSEC3 = 26,
    NSEC3PARAM = 27,
    CDS = 28,
    CDNSKEY = 29,
    DNAME = 30,
    HINFO = 31,
    Spf,
    /// <summary>Types the portal's pages name that no provider holds (the type selectors leave them out or offer them for Cloudflare only).</summary>
    SaveAbleTxt,
    Nothing,
    Url,
    Csync,
    Sspfp,
    SystemReserved,
    CloudflareSpf
}
