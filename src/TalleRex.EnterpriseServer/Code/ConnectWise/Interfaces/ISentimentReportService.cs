using TalleRex.EnterpriseServer.Base.ConnectWise;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// The sentiment report of ConnectWise tickets: the widget figures and the negative tickets export.
/// </summary>
public interface ISentimentReportService
{
    Task<SentimentWidgetData> GetSentimentWidgetData(DateTime dateFrom, DateTime dateTo, string company = null);
    Task<SentimentWidgetData> GetSentimentWidgetDataByUserId(int userId, DateTime dateFrom, DateTime dateTo);
    Task<byte[]> ExportNegativeSentimentTicketsToExcel(DateTime dateFrom, DateTime dateTo, string company = null);
}
