namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;

    /// <summary>
    /// Actions of the WebPortal server's RdsPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IRdsPoliciesController
    {
        Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> GetRdsCustomDefaultsSettings(int userId);

        Task<SettingsRdsDefaults> GetRdsDefaultsSettings(int userId);

        Task<SettingsRdsPolicy> GetRdsPolicySettings(int userId);

        Task<SettingsRdsProfileDisks> GetRdsProfileDisksSettings(int userId);

        Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> SaveRdsCustomDefaultsSettings(int userId, IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> model);

        Task<SettingsRdsDefaults> SaveRdsDefaultsSettings(int userId, SettingsRdsDefaults model);

        Task<SettingsRdsPolicy> SaveRdsPolicySettings(int userId, SettingsRdsPolicy model);

        Task<SettingsRdsProfileDisks> SaveRdsProfileDisksSettings(int userId, SettingsRdsProfileDisks model);
    }
}
