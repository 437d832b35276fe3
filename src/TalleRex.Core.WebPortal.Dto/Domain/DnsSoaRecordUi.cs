/*
 * Fields of a zone's SOA record: primary name server, responsible person, serial number and the
 * refresh, retry, expire and TTL timings, all stored as unsigned 64-bit numbers.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class DnsSoaRecordUi
{
    public string? PrimaryNsServer { get; set; }
    public string? PrimaryPerson { get; set; }
    public ulong SerialNumber { get; set; }
    public ulong ExpireLimit { get; set; }
    public ulong MinimumTimeToLive { get; set; }
    public ulong RefreshInterval { get; set; }
    public ulong TimeToLive { get; set; }
    public ulong RetryInterval { get; set; }
}
