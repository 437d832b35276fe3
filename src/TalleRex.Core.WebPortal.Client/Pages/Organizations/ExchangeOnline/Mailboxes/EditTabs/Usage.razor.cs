/*
 * Fetches one mailbox's usage details and turns them into an ordered list of cards, each with an
 * icon, a localized title and a value. PrepareData requests the data by OrgItemId and Name, stores
 * it in _model and then calls BuildCards, which must run after that assignment because it reads
 * _model.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

public readonly record struct UsageCard(IconUi Icon, string Title, string Value);

public partial class Usage : EditBase
{
    private ExchangeOnlineMailboxUsageUi? _model;
    /// <summary>
    /// The same list is reused on every load, so BuildCards clears it first to keep cards from
    /// piling up.
    /// </summary>
    private readonly List<UsageCard> _cards = new();

    protected override Tabs? Tab => Tabs.Usage;

    protected override async Task PrepareData()
    {
        // A null Name is sent as an empty string.
        var data = await ExchangeOnlineMailboxController.GetMailboxUsage(OrgItemId, Name ?? string.Empty);
        _model = data;

        BuildCards();
    }

    private void BuildCards()
    {
        _cards.Clear();
        // With no model, the list stays empty.
        if (_model is null) return;

        _cards.Add(new(IconUi.Activity, this.Localize("LitigationHoldDuration"), _model.LitigationHoldDuration));
        // A blank or whitespace-only policy shows the localized "none" text instead.
        _cards.Add(new(IconUi.Activity, this.Localize("RetentionPolicy"), string.IsNullOrWhiteSpace(_model.RetentionPolicy) ? this.Localize("RetentionPolicyNone") : _model.RetentionPolicy));
        _cards.Add(new(IconUi.Activity, this.Localize("RecoverableItemsQuota"), _model.RecoverableItemsQuota));
        _cards.Add(new(IconUi.Activity, this.Localize("LitigationHoldTotalSize"), _model.LitigationHoldTotalSize));
        _cards.Add(new(IconUi.Activity, this.Localize("StorageQuotaSize"), _model.StorageQuotaSize));
        _cards.Add(new(IconUi.Activity, this.Localize("StorageUsageSize"), _model.StorageUsageSize));
        _cards.Add(new(IconUi.Activity, this.Localize("MaxReceiveSize"), _model.MaxReceiveSize));
        _cards.Add(new(IconUi.Activity, this.Localize("MaxSendSize"), _model.MaxSendSize));
        _cards.Add(new(IconUi.Calendar, this.Localize("WhenCreated"), _model.WhenCreated));
        _cards.Add(new(IconUi.Calendar, this.Localize("WhenChanged"), _model.WhenChanged));

        // The two archive cards appear only when the status matches "Active" exactly, since string
        // equality here is case-sensitive.
        if (_model.ArchiveStatus == "Active")
        {
            _cards.Add(new(IconUi.Activity, this.Localize("ArchiveQuota"), _model.ArchiveQuota));
            _cards.Add(new(IconUi.Activity, this.Localize("ArchivingTotalSize"), _model.ArchivingTotalSize));
        }
    }
}
