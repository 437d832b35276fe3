using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    /// <summary>
    /// User Profile Disk data
    /// </summary>
    public class EditRdsCollectionProfileDiskUi
    {
        public int Id { get; set; }

        public int OrgItemId { get; set; }  // id of organization item where root profile disk is to be created

        public bool Enabled { get; set; }

        /// <summary>
        /// Defaults to 1 so a new object never carries a zero size limit.
        /// </summary>
        public int MaxUserProfileDiskSizeGB { get; set; } = 1;  // profile disk size restriction

        /// <summary>
        /// Not initialized, so it stays null unless the caller supplies it.
        /// </summary>
        public ProfileDiskStoreSetupUi StoreSetup { get; set; }   // will be used to create the root share

        public int RdsCollectionId { get; set; }

        public int StorageSpaceId { get; set; }  // root folder where root share resides

        public int StorageFolderId { get; set; } // root share reference

        public string DiskPath { get; set; }    // path inside the root share

        /// <summary>
        /// Both folder lists start empty rather than null.
        /// </summary>
        public List<ProfileDiskItemUi> ExcludedItems { get; set; } = new List<ProfileDiskItemUi>();  // Excluded folders list

        public List<ProfileDiskItemUi> IncludedItems { get; set; } = new List<ProfileDiskItemUi>();  // Includes folders list

        /// <summary>
        /// Defaults to All for new objects. It is meant to agree with the two item lists above.
        /// </summary>
        public PredefinedProfileDiskItemUi PredefinedSelection { get; set; } = PredefinedProfileDiskItemUi.All;  // Corresponding to the both top lists
    }
}
