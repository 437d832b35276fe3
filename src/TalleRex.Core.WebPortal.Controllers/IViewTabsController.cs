namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

    /// <summary>
    /// Actions of the WebPortal server's ViewTabsController, called by the client through its proxy.
    /// </summary>
    public interface IViewTabsController
    {
        Task<List<AssetViewTab>> GetAssetViewTabs(int packageId);

        Task<List<PasswordViewTab>> GetPasswordViewTabs(int packageId);

        Task<List<LocationViewTabs>> GetLocationViewTabs(int? id, int packageId);

        Task<List<DeviceViewTabs>> GetDeviceViewTabs(int packageId);

        Task<List<NoteViewTab>> GetNoteViewTabs(int packageId);
    }
}
