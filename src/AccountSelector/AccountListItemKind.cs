/*
 * Enumerates the three kinds of entry an account list can show.
 */
namespace AccountSelector
{
public enum AccountListItemKind
{
	Account,
	Separator,
	AddNewAccountLabel
}
}
