/*
 * Maps one setting definition, with its numeric code, a one-character type marker, a default value
 * and a flag that hides it. Per-collection values refer back to it through
 * RDSCollectionCustomSettings.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("RDPSettings")]
	public class RDPSettingsEntity
	{
		/// <summary>
		/// Lists every collection-specific value stored for this setting.
		/// </summary>
		[InverseProperty("RDPSetting")]
		public virtual ICollection<RDSCollectionCustomSettingsEntity> RDSCollectionCustomSettings { get; set; } = new List<RDSCollectionCustomSettingsEntity>();

		[Key]
		public int ID { get; set; }

		[StringLength(255)]
		public string Name { get; set; }

		public int Code { get; set; }

		[StringLength(1)]
		[Unicode(false)]
		public string Type { get; set; }

		public string DefaultValue { get; set; }

		public string Description { get; set; }

		public bool HideSetting { get; set; }
	}
}
