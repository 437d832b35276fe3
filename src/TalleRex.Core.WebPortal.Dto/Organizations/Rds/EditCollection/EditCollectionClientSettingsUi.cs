/*
 * Collection client settings keyed by setting code, so each code holds at most one custom setting.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    /// <summary>
    /// Edit RDS collection class.
    /// </summary>
    public class EditCollectionClientSettingsUi 
    {
        public int CollectionId { get; set; }
        public int OrgItemId { get; set; }
        /// <summary>
        /// Adding the same code twice with Add throws; the indexer replaces the value instead.
        /// </summary>
        public IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> CustomSettings { get; set; } = new Dictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>();
    }
}
