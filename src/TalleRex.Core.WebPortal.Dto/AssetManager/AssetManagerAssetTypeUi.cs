/*
 * Edit model for an asset type, with its category reference and the list of its property
 * definitions.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerAssetTypeUi
    {
        public int Id { get; set; }

        [LocRequired]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so an unselected category stays null rather than defaulting to 0.
        /// </summary>
        [LocRequired]
        public Int32? CategoryId { get; set; }

        public bool RequireDocumentationUpload { get; set; }

        public AssetManagerCategoryUi? Category { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add properties without a null check.
        /// </summary>
        public List<AssetManagerAssetTypePropertyUi> Properties { get; set; } =
            new List<AssetManagerAssetTypePropertyUi>();
    }
}
