/*
 * Records feedback on a diagnostic analysis: a byte verdict, actual and judged cause text, the
 * model and prompt version involved, and the user and time. AnalysisId and BundleId are nullable,
 * so feedback can be stored without either of them. Of the id columns, only DeviceId is required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("AnalysisId", Name = "IDX_DeviceDiagnosticAnalysisFeedback_AnalysisId")]
    [Index("PromptVersion", "CreatedAtUtc", Name = "IDX_DeviceDiagnosticAnalysisFeedback_PromptVersion_CreatedAtUtc")]
    [Table("DeviceDiagnosticAnalysisFeedback")]
    public class DeviceDiagnosticAnalysisFeedbackEntity
    {
        [Key]
        public int Id { get; set; }
        public int? AnalysisId { get; set; }
        public int? BundleId { get; set; }
        public int DeviceId { get; set; }
        public int? OrgItemId { get; set; }
        public byte Verdict { get; set; }
        public string ActualCause { get; set; }
        public string JudgedCause { get; set; }
        /// <summary>
        /// These lengths match ModelName and PromptVersion on DeviceDiagnosticAnalysesEntity, so
        /// values taken from an analysis fit.
        /// </summary>
        [StringLength(200)]
        public string ModelName { get; set; }
        [StringLength(64)]
        public string PromptVersion { get; set; }
        public int? UserId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedAtUtc { get; set; }
    }
}
