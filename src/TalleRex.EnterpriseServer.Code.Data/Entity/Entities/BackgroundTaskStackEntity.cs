/*
 * Holds rows that each reference one background task through the required TaskID foreign key,
 * under their own TaskStackID key. No unique index is declared, so a task may appear in several
 * rows.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("BackgroundTaskStack")]
    public class BackgroundTaskStackEntity
    {
        [Key]
        public int TaskStackID { get; set; }

        public int TaskID { get; set; }
        
        [ForeignKey("TaskID")]
        [InverseProperty("BackgroundTaskStack")]
        public virtual BackgroundTasksEntity Task { get; set; }
    }
}
