/*
 * Edit model for an asset section: id, required name, optional description and active flag.
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerSectionUi
    {
        public Int32 Id { get; set; }

        [LocRequired]
        public string Name { get; set; }
        
        public string? Description { get; set; }
        /// <summary>
        /// Defaults to false, so a new section is inactive unless it is set.
        /// </summary>
        public bool IsActive { get; set; } 
    }
}
