/*
 * Profile disk store setup: StoreAll (0) or StoreFolders (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

public enum ProfileDiskStoreSetupUi
{
    StoreAll = 0,
    StoreFolders
}
