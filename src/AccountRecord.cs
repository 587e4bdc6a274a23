/// <summary>
/// One stored account of a network; Pwd is kept in the credentials file only when Storepass is
/// set.
/// </summary>
public sealed class AccountRecord
{
    public int Id { get; set; }

    public string Lid { get; set; }

    public string Pwd { get; set; }

    public bool Storepass { get; set; }

    public string Mnemonic { get; set; }

    /// <summary>
    /// Newtonsoft.Json asks this before writing Pwd.
    /// </summary>
    public bool ShouldSerializePwd()
    {
        return this.Storepass;
    }
}
