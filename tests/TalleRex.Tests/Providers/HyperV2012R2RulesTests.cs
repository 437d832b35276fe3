using System.IO.Compression;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Tests.Providers;

#pragma warning disable CA1416 // the provider is marked Windows-only; these tests run no cmdlet

/// <summary>HyperV2012R2's reading of cmdlet/WMI output and its command building, without a host.</summary>
public class HyperV2012R2RulesTests
{
    private sealed class Rules : HyperV2012R2
    {
        public static decimal Metering(PSObject report, PerformanceMetricCounter counter) => ReadMeteringValue(report, counter);
        public static VirtualMachineSnapshot Snapshot(PSObject raw, string current) => CreateSnapshotFromPsObject(raw, current);
        public static KvpExchangeDataItem Parse(string xml) => ParseKvpItem(xml);
        public static string Format(KvpExchangeDataItem item) => FormatKvpItem(item);
        public static string Replication(VmReplication replication) =>
            Text(BuildReplicationCommand("Enable-VMReplication", "web01", "replica.example.com", replication));
        public static string ReplicaServer(string? thumbprint) => Text(BuildReplicaServerCommand(thumbprint, @"D:\Replica"));
        public static ReplicationDetailInfo Info(PSObject raw) => CreateReplicationInfoFromPsObject(raw);

        private static string Text(Command c) =>
            c.CommandText + string.Concat(c.Parameters.Select(p => " -" + p.Name + (p.Value == null ? "" : " " + p.Value)));
    }

    private static PSObject Ps(params (string Name, object? Value)[] properties)
    {
        var o = new PSObject();
        foreach (var (name, value) in properties)
            o.Properties.Add(new PSNoteProperty(name, value));
        return o;
    }

    [Fact]
    public void NetworkMetering_SumsTheTrafficOfOneDirection()
    {
        var report = Ps(("NetworkMeteredTrafficReport", new[]
        {
            Ps(("Direction", "Inbound"), ("TotalTraffic", 10L)),
            Ps(("Direction", "Outbound"), ("TotalTraffic", 7L)),
            Ps(("Direction", "Inbound"), ("TotalTraffic", 5L))
        }));

        Assert.Equal(15m, Rules.Metering(report, PerformanceMetricCounter.NetworkIn));
        Assert.Equal(7m, Rules.Metering(report, PerformanceMetricCounter.NetworkOut));
    }

    [Fact]
    public void Snapshot_TheVmRunsFrom_IsTheCurrentOne()
    {
        var raw = Ps(("Id", "A1B2"), ("Name", "before update"), ("ParentSnapshotId", "0F0F"));

        Assert.True(Rules.Snapshot(raw, "a1b2").IsCurrent);
        Assert.False(Rules.Snapshot(raw, "0F0F").IsCurrent);
    }

    [Fact]
    public void KvpItem_WrittenAsEmbeddedInstance_ReadsBack()
    {
        var xml = Rules.Format(new KvpExchangeDataItem { Name = "Rename", Data = "web<01>" });

        Assert.Contains("CLASSNAME=\"Msvm_KvpExchangeDataItem\"", xml);
        var item = Rules.Parse(xml);
        Assert.Equal(("Rename", "web<01>"), (item.Name, item.Data));
    }

    [Fact]
    public void Replication_WithThumbprint_UsesCertificatesOverHttps_AndVssOnlyWithRecoveryPoints()
    {
        var text = Rules.Replication(new VmReplication
        {
            Thumbprint = "AB12", ReplicaFrequency = ReplicaFrequency.Minutes5, AdditionalRecoveryPoints = 0, VSSSnapshotFrequencyHour = 4
        });

        Assert.Equal("Enable-VMReplication -VMName web01 -ReplicaServerName replica.example.com -ReplicaServerPort 443 " +
                     "-AuthenticationType Certificate -CertificateThumbprint AB12 -ReplicationFrequencySec 300 -RecoveryHistory 0", text);
    }

    [Fact]
    public void ReplicaServer_WithoutThumbprint_UsesKerberosOverHttp()
    {
        var text = Rules.ReplicaServer(null);

        Assert.Contains("-AllowedAuthenticationType Kerberos -KerberosAuthenticationPort 80", text);
        Assert.DoesNotContain("Certificate", text);
    }

    [Fact]
    public void ReplicationInfo_CriticalHealthIsError_SizesInMegabytes()
    {
        var info = Rules.Info(Ps(("ReplicationHealth", "Critical"), ("ReplicationState", "Suspended"),
            ("ReplicationMode", "Primary"), ("AverageReplicationSize", 3L * 1024 * 1024 / 2)));

        Assert.Equal((ReplicationHealth.Error, ReplicationState.Suspended, VmReplicationMode.Primary, "1.5 MB"),
            (info.Health, info.State, info.Mode, info.AverageSize));
    }

    [Fact]
    public void WmiMethodResult_StartedJobIsHandedBack_OtherCodesThrow()
    {
        var started = WmiHelper.ToJobResult(Ps(("ReturnValue", 4096u), ("Job", Ps(("InstanceID", "J-1"), ("JobState", (ushort)4)))), "AddKvpItems");

        Assert.Equal((ReturnCode.JobStarted, "J-1", 4), (started.ReturnValue, started.Job.Id, (int)started.Job.JobState));
        var ex = Assert.Throws<InvalidOperationException>(() => WmiHelper.ToJobResult(Ps(("ReturnValue", 32773u)), "AddKvpItems"));
        Assert.Contains("32773", ex.Message);
    }

    [Fact]
    public void WqlLiteral_EscapesQuotesAndBackslashes()
    {
        Assert.Equal(@"'Microsoft:it\'s\\x'", WmiHelper.WqlLiteral(@"Microsoft:it's\x"));
    }

    [Fact]
    public void Thumbnail_Rgb565PixelsBecomeAnRgbPng()
    {
        // Two pixels: pure red (0xF800) and pure blue (0x001F), little-endian.
        var png = ThumbnailImage.Rgb565ToPng(new byte[] { 0x00, 0xF8, 0x1F, 0x00 }, 2, 1);

        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        var idatLength = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(33));
        using var zlib = new ZLibStream(new MemoryStream(png, 41, idatLength), CompressionMode.Decompress);
        var row = new byte[7];
        zlib.ReadExactly(row);
        Assert.Equal(new byte[] { 0, 255, 0, 0, 0, 0, 255 }, row);
    }

    [Fact]
    public void StandaloneHost_HasNoAvailabilitySets_AndTakesNone()
    {
        var provider = new HyperV2016();

        Assert.Empty(provider.GetAvailabilitySets());
        Assert.Throws<InvalidOperationException>(() => provider.SetAvailabilitySet("web01", ["front"]));
    }
}
