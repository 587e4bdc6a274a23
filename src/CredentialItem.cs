/*
 * Acts as a bindable account-list item: plain properties plus a DisplayValue computed from them.
 * The setters raise no change notification, so the UI re-reads only after RefreshDisplay, which
 * raises PropertyChanged once with a name from StringResolver.
 */
using System;
using System.ComponentModel;
using AccountSelector;

public sealed class CredentialItem : INotifyPropertyChanged
{
    private int _id;
    public int ID { get { return _id; } set { _id = value; } }
    private string _loginId;
    public string LoginID { get { return _loginId; } set { _loginId = value; } }
    private string _mnemonic = String.Empty;
    public string Mnemonic { get { return _mnemonic; } set { _mnemonic = value; } }
    private string _pwd = String.Empty;
    public string Pwd { get { return _pwd; } set { _pwd = value; } }
    private AccountListItemKind _itemType;
    public AccountListItemKind ItemType { get { return _itemType; } set { _itemType = value; } }
    private bool _savePwd;
    public bool bSavePwd { get { return _savePwd; } set { _savePwd = value; } }
    private string _key;
    public string Key { get { return _key; } set { _key = value; } }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raise a notification that property has changed.
    /// </summary>
    /// <param name="propName">name of prop that changed</param>
    private void RaisePropertyChanged(string propName)
    {
        // Skips raising the event when there are no subscribers.
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propName));
    }
    public void RefreshDisplay()
    {
        RaisePropertyChanged(StringResolver.LookupString(-2025541736));
    }

    /// <summary>
    /// Account items combine ID, an optional mnemonic wrapped in two fragments, and LoginID. A
    /// blank or whitespace mnemonic contributes nothing. Every other item kind shows just LoginID.
    /// </summary>
    public string DisplayValue
    {
        get
        {
            switch (ItemType)
            {
                case AccountListItemKind.Account:
                    return string.Format(StringResolver.LookupString(-2025542547), ID,
                        string.IsNullOrWhiteSpace(Mnemonic) ? string.Empty : StringResolver.LookupString(-2025542529) + Mnemonic + StringResolver.LookupString(-2025542538),
                        LoginID);
                default:
                    return LoginID;
            }
        }
    }
}
