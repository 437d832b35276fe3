namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    /// <summary>
    /// Get or set settings for Edit RemoteApp page.
    /// </summary>
    public class EditCollectionRemoteAppSettingsUi 
    {
        /// <summary>
        /// Carries the single application being edited on the RemoteApp page, with the collection
        /// and organization it belongs to.
        /// </summary>
        public int CollectionId { get; set; }
        public int OrgItemId { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until the page or back end fills it.
        /// </summary>
        public RemoteApplicationUi RemoteApplication { get; set; }
    }
}
