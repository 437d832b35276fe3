using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esElraLia sends storage volume calls to the Storage Spaces Direct service and the rest to the ElraLia service.
/// </summary>
public class ElraLiaStorageVolumeTests
{
    [Fact]
    public async Task Storage_volume_comes_from_the_s2d_service_not_the_storage_space_one()
    {
        var volume = new StorageVolume { Id = 4, Name = "vol" };
        var s2d = Recorder<IStorageSpaceDirectController>.Create(volume);
        var spaces = Recorder<IElraLiaController>.Create(null);

        var result = await new esElraLia(s2d, spaces, new SecurityContext()).GetStorageVolumeByIdAsync(4);

        Assert.Same(volume, result);
        Assert.Equal("GetStorageVolumeById", Assert.Single(((Recorder<IStorageSpaceDirectController>)(object)s2d).Calls).Name);
        Assert.Empty(((Recorder<IElraLiaController>)(object)spaces).Calls);
    }
}
