/*
 * Keyless shape holding only the (Id, UserId) pairs in EcPaidInvoiceItems; EF Core reads it but
 * never saves it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Keyless]
	[Table("EcPaidInvoiceItems")]
	public class EcPaidInvoiceItemsEntity
	{
		public int Id { get; set; }
		public int UserId { get; set; }
	}
}
