/*
 * Carries one page of Microsoft 365 groups in Data, together with three integer counters that
 * travel back with the page.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class Microsoft365GroupDto
    {
        public Microsoft365GroupUi[] Data { get; set; }

        public int Draw { get; set; }

        public int RecordsFiltered { get; set; }

        public int RecordsTotal { get; set; }
    }
}
