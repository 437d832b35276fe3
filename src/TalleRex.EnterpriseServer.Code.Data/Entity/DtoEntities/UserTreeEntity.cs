using System.ComponentModel.DataAnnotations;
namespace TalleRex.EnterpriseServer.Code.Data.Entity.DtoEntities
{
    /// <summary>
    /// Represent dto for user tree. 
    /// </summary>
    public class UserTreeEntity
    {
        /// <summary>
        /// User identifer
        /// </summary>
        [Key]
        public int UserID { get; set; }
    }
}
