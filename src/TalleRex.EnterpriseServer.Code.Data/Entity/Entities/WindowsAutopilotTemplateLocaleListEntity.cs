using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// WindowsAutopilotTemplateLocaleListEntity entity class
    /// </summary>
    [Table("WindowsAutopilotTemplateLocaleList")]
    public class WindowsAutopilotTemplateLocaleListEntity
    {
        /// <summary>
        /// Identifier
        /// </summary>
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [StringLength(128)]
        public string? Name { get; set; }

        /// <summary>
        /// Code
        /// </summary>
        [StringLength(20)]
        public string? Code { get; set; }
    }
}
