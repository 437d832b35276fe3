namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

    /// <summary>
    /// Actions of the WebPortal server's HyperVPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IHyperVPoliciesController
    {
        Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettings(int userId);

        Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettingsByPackageId(int packageId);

        Task<VirtualPrivateServersPolicyUi> SaveHyperVPolicySettings(int userId, VirtualPrivateServersPolicyUi model);

        Task<DvdLibraryPolicyUi> GetDVDLibraryPolicySettings(int userId);

        Task<DvdLibraryPolicyUi> SaveDVDLibraryPolicySettings(int userId, DvdLibraryPolicyUi model);

        Task<Boolean> IsLibrariesVisible();

        Task<ServiceInfoUi[]> GetServicesWithExtendedDvdSupport();

        Task<ScvmmDvdLibraryPolicyUi> GetScvmmDvdLibraryPolicySettings(int userId, int serviceId);

        Task SaveScvmmDvdLibraryPolicySettings(int userId, ScvmmDvdLibraryPolicyUi model);
    }
}
