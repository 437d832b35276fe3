namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

    /// <summary>
    /// Actions of the WebPortal server's SystemSettingsSecurityController, called by the client through its proxy.
    /// </summary>
    public interface ISystemSettingsSecurityController
    {
        Task<SecurityImprovementModel> GetSecurityImprovementModel();

        Task SaltAllPasswords();

        Task<SecurityImprovementModel> CreateMasterKey(string passwordString);

        Task<bool> AreAllPasswordsSalted();

        Task ConvertEncryption();

        Task<SecurityImprovementModel> EncryptMoreFields();
    }
}
