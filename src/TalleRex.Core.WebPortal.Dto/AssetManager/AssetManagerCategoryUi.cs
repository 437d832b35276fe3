/*
 * Edit model for an asset category: a required name and section id, active and
 * documentation-upload flags, and the optional loaded section.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerCategoryUi
    {
        public int Id { get; set; }

        [LocRequired]
        public string Name { get; set; }

        [LocRequired]
        public Int32? SectionId { get; set; }

        public bool IsActive { get; set; }

        public bool RequireDocumentationUpload { get; set; }

        public AssetManagerSectionUi? Section { get; set; }
    }
}
