/*
 * Maps one value of a setting for one collection by joining RDPSettingsEntity to
 * RDSCollectionsEntity. The value is stored as text, in the same way as the setting's
 * DefaultValue.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("RDSCollectionCustomSettings")]
	public class RDSCollectionCustomSettingsEntity
	{
		[Key]
		public int ID { get; set; }

		public int RDPSettingId { get; set; }

		public int RdsCollectionID { get; set; }

		/// <summary>
		/// Unbounded text, the same as DefaultValue on the setting.
		/// </summary>
		public string Value { get; set; }

		[ForeignKey("RDPSettingId")]
		[InverseProperty("RDSCollectionCustomSettings")]
		public virtual RDPSettingsEntity RDPSetting { get; set; }

		[ForeignKey("RdsCollectionID")]
		[InverseProperty("RDSCollectionCustomSettings")]
		public virtual RDSCollectionsEntity RdsCollection { get; set; }
	}
}
