/*
 * Pairs a list of organizations with one selected organization; neither has an initializer, so
 * both start null.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class PartnerOrgSettingsModel
    {
        public List<OrgUi> Organizations { get; set; }

        public OrgUi SelectedOrganization { get; set; }
    }
}
