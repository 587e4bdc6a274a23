namespace AccountSelector
{
/// <summary>
/// Cancel is the first member, so a default-initialized result reads as Cancel.
/// </summary>
public enum ServerDialogResult
{
	Cancel,
	OK
}
}
