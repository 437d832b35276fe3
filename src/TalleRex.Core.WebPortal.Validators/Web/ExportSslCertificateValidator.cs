/*
 * Requires an export password that passes the shared password validator and a confirmation equal
 * to it. The equality check runs only when at least one of the two fields is non-empty, and its
 * message is a fixed English string.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class ExportSslCertificateValidator : AbstractValidator<SslCertificateExportSettings>
{
    public ExportSslCertificateValidator(PasswordValidator passwordValidator)
    {
        RuleFor(cert => cert.CertPassword).NotNull().NotEmpty()
            .SetValidator(passwordValidator);

        RuleFor(cert => cert.CertConfirmPassword)
            .Equal(cert => cert.CertPassword)
            .When(cert => !string.IsNullOrEmpty(cert.CertPassword) || !string.IsNullOrEmpty(cert.CertConfirmPassword))
            .WithMessage("Both passwords should be identical");
    }
}
