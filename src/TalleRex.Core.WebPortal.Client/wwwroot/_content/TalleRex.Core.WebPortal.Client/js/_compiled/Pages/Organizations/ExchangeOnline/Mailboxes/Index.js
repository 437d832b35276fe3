// Module of the ExchangeOnline mailboxes page (IInnerJS<Index> of Pages.Organizations.ExchangeOnline.Mailboxes imports it from this path).

// openNewEmailTab(url): opens the mail-security view that the ticket's address signs into, in a new tab.
export function openNewEmailTab(url) {
    if (!url) return;
    var tab = window.open(url, "_blank");
    if (tab) tab.opener = null;
}
