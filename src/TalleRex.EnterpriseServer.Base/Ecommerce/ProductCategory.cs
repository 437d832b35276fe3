namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A category of store products; categories nest under ParentId.
/// </summary>
public class ProductCategory
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int? ImageId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int? ParentId { get; set; }
}
