namespace TalleRex.Providers.Base.DNS
{
    /// <summary>
    /// Record types. The numbers are shared with the portal's DnsRecordType, which is cast to and
    /// from this enum, so they stay fixed.
    /// </summary>
    public enum DnsRecordType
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
        Spf = 32
    }
}
