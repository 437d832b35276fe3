/*
 * Maps the user profile disk configuration of one collection: where the disks live in storage, an
 * optional size cap in gigabytes, and the include and exclude paths for files and folders.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("RDSCollectionProfileDisks")]
	public class RDSCollectionProfileDisksEntity
	{
		[Key]
		public int ID { get; set; }

		public int RdsCollectionID { get; set; }

		public int StorageFolderId { get; set; }

		public int StorageSpaceId { get; set; }

		/// <summary>
		/// The path columns use the non-Unicode text type, so characters outside the database code
		/// page are not stored faithfully.
		/// </summary>
		[Column(TypeName = "text")]
		public string DiskPath { get; set; }

		public int? MaxUserProfileDiskSizeGB { get; set; }

		[Column(TypeName = "text")]
		public string IncludeFilePath { get; set; }

		[Column(TypeName = "text")]
		public string IncludeFolderPath { get; set; }

		[Column(TypeName = "text")]
		public string ExcludeFilePath { get; set; }

		[Column(TypeName = "text")]
		public string ExcludeFolderPath { get; set; }

		[ForeignKey("RdsCollectionID")]
		[InverseProperty("RDSCollectionProfileDisks")]
		public virtual RDSCollectionsEntity RdsCollection { get; set; }
	}
}
