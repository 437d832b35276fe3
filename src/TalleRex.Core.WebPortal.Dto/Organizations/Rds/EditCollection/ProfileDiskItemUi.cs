namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    /// <summary>
    /// Holds information for existing predefined profile disk item
    /// </summary>
    public class ProfileDiskItemUi
    {
        /// <summary>
        /// One included or excluded profile disk entry. Type tells how Path is to be read.
        /// </summary>
        public string Path { get; set; }
        public ProfileDiskTypeUi Type { get; set; }
    }
}
