/*
 * Carries a BadRequest inside an exception whose message is the error's Title.
 */
using System;

namespace TalleRex.Core.WebDavPortal.Shared.Exceptions;

public class BadRequestException : Exception
{
    public BadRequestException(BadRequest error) : base(error.Title)
    {
        Error = error;
    }

    /// <summary>
    /// Setting this later leaves Message at the Title given to the constructor.
    /// </summary>
    public BadRequest Error { get; set; }
}
