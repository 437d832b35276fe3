namespace TalleRex.EnterpriseServer.Code.DocumentIndexing.Interfaces;

/// <summary>
/// Indexing of documents for the bot's search; tells whether it is set up. esBotService's controller passes its calls on to it.
/// </summary>
public interface IDocumentIndexingController
{
    bool IsDocumentIndexingConfigured();
}
