namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

public class ExchangeOnlineCreateContact
{
}
