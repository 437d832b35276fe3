using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailBoxCustomAttributes
{
    public List<string> CustomAttributes { get; set; }
}
