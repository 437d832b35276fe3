namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// One password of a public passwords list; Value stays null while IsVisible is false.
/// </summary>
public class PasswordsAccessTokenViewDbModel
{
    public int Id { get; set; }
    public string PasswordDescription { get; set; }
    public string Value { get; set; }
    public bool IsVisible { get; set; }
}
