/*
 * Requires the certificate request details only when the certificate is neither installed nor
 * supplied as certificate text; otherwise nothing is checked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class SslCertificateValidator : AbstractValidator<SslCertificateUi>
{
    public SslCertificateValidator()
    {
        When(cert => !cert.Installed && string.IsNullOrWhiteSpace(cert.Certificate), () =>
        {
            RuleFor(cert => cert.Hostname).NotNull().NotEmpty();
            RuleFor(cert => cert.Organization).NotNull().NotEmpty();
            RuleFor(cert => cert.OrganizationUnit).NotNull().NotEmpty();
            RuleFor(cert => cert.Country).NotNull().NotEmpty();
            // NotEmpty alone also fails on null, so State is held to the same rule as the other
            // fields.
            RuleFor(cert => cert.State).NotEmpty();
            RuleFor(cert => cert.City).NotNull().NotEmpty();
        });
    }
}
