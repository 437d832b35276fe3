/*
 * Maps EcInvoiceTerms rows, each a named term with a day count and an IsDefault flag; nothing in
 * this class limits how many rows set IsDefault.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("EcInvoiceTerms")]
	public class EcInvoiceTermsEntity
	{
		[Key]
		public int TermID { get; set; }
		[StringLength(100)]
		public string TermName { get; set; }
		public int TermDays { get; set; }
		public bool IsDefault { get; set; }
	}
}
