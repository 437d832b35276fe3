/*
 * Stores one named parameter of a background task, tied to its task through the required TaskID
 * foreign key. No key or index stops a task from having several parameters, or two with the same
 * Name.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("BackgroundTaskParameters")]
    public class BackgroundTaskParametersEntity
    {
        [Key]
        public int ParameterID { get; set; }
        
        public int TaskID { get; set; }
        
        [StringLength(255)]
        public string Name { get; set; }
        
        /// <summary>
        /// ntext gives the serialized value no length cap, unlike the 255-character Name and
        /// TypeName.
        /// </summary>
        [Column(TypeName = "ntext")]
        public string SerializerValue { get; set; }
        
        [StringLength(255)]
        public string TypeName { get; set; }
        
        [ForeignKey("TaskID")]
        [InverseProperty("BackgroundTaskParameters")]
        public virtual BackgroundTasksEntity Task { get; set; }
    }
}
