/*
 * Carries one asset's value for one property: asset and property ids, the value as a nullable
 * string, and its declared data type.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerAssetPropertyUi
    {
        public int Id { get; set; }

        public int AssetId { get; set; }

        public int PropertyId { get; set; }

        public string? Value { get; set; }

        public AssetManagerDataTypeUi ValueType { get; set; }
    }
}
