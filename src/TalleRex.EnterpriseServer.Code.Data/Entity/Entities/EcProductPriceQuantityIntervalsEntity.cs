/*
 * Maps quantity ranges for a product price; each row holds a StartingQuantity and an
 * EndingQuantity, either of which may be null, plus a Price and an optional PrivateDomainPrice.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("EcProductPriceQuantityIntervals")]
	public class EcProductPriceQuantityIntervalsEntity
	{
		[Key]
		public int IntervalId { get; set; }
		public int PriceId { get; set; }
		public int? StartingQuantity { get; set; }
		public int? EndingQuantity { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal Price { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal? PrivateDomainPrice { get; set; }

		/// <summary>
		/// Named PriceNavigation because Price is already the decimal column in this class.
		/// </summary>
		[ForeignKey("PriceId")]
		[InverseProperty("EcProductPriceQuantityIntervals")]
		public virtual EcProductPricesEntity PriceNavigation { get; set; }
	}
}
