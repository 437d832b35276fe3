/*
 * Accepts a smart host name only as a dotted hostname of 4 to 253 characters whose labels do not
 * start or end with a hyphen; a null name passes the pattern check.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer
{
    public  class SmartHostValidator : AbstractValidator<JournalingRuleSmartHost>
    {
        public SmartHostValidator()
        {
            RuleFor(s => s.Name)
                .Matches(@"(?=^.{4,253}$)(^((?!-)[a-zA-Z0-9-]{1,63}(?<!-)\.)+[a-zA-Z]{2,63}$)");
        }
    }
}
