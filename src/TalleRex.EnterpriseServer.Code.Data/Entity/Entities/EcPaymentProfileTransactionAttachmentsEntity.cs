/*
 * Links stored files to payment profile transactions, keyed per user by (UserId, Id).
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[PrimaryKey("UserId", "Id")]
	[Table("EcPaymentProfileTransactionAttachments")]
	public class EcPaymentProfileTransactionAttachmentsEntity
	{
		[Key]
		public int Id { get; set; }
		[Key]
		public int UserId { get; set; }
		public int TransactionId { get; set; }
		public int FileId { get; set; }

		/// <summary>
		/// The transaction is found through (UserId, TransactionId), so an attachment with UserId 5
		/// and TransactionId 12 reaches transaction (5, 12); FileId alone selects the file.
		/// </summary>
		[ForeignKey("UserId, TransactionId")]
		[InverseProperty("EcPaymentProfileTransactionAttachments")]
		public virtual EcPaymentProfileTransactionsEntity EcPaymentProfileTransactions { get; set; }
		[ForeignKey("FileId")]
		[InverseProperty("EcPaymentProfileTransactionAttachments")]
		public virtual FilesEntity File { get; set; }
	}
}
