/*
 * Maps a certificate stored for a service, with its content, hash, file name and validity window.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("RDSCertificates")]
	public class RDSCertificatesEntity
	{
		[Key]
		public int ID { get; set; }

		public int ServiceId { get; set; }

		[Column(TypeName = "ntext")]
		public string Content { get; set; }

		[StringLength(255)]
		public string Hash { get; set; }

		[StringLength(255)]
		public string FileName { get; set; }

		/// <summary>
		/// Both validity dates are nullable datetime columns, so a row can exist without a known
		/// validity window.
		/// </summary>
		[Column(TypeName = "datetime")]
		public DateTime? ValidFrom { get; set; }

		[Column(TypeName = "datetime")]
		public DateTime? ExpiryDate { get; set; }
	}
}
