/*
 * Maps product categories owned by a user. Each has an optional image file, an optional ParentId
 * and a collection of products that name it as their Category.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("EcProductCategories")]
	public class EcProductCategoriesEntity
	{
		/// <summary>
		/// Unlike the Ec tables keyed by (UserId, Id), this key is Id alone, so category ids are
		/// unique across users.
		/// </summary>
		[Key]
		public int Id { get; set; }
		public int UserId { get; set; }
		public int? ImageId { get; set; }
		[StringLength(256)]
		public string Name { get; set; }
		[StringLength(512)]
		public string Description { get; set; }
		public int? ParentId { get; set; }

		[ForeignKey("ImageId")]
		[InverseProperty("EcProductCategories")]
		public virtual FilesEntity Image { get; set; }
		[ForeignKey("UserId")]
		[InverseProperty("EcProductCategories")]
		public virtual UsersEntity User { get; set; }
		[InverseProperty("Category")]
		public virtual ICollection<EcProductsEntity> EcProducts { get; set; } = new List<EcProductsEntity>();
	}
}
