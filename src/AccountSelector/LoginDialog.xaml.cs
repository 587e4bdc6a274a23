/*
 * A dialog that edits one CredentialItem. If the caller assigns Credentials before the dialog
 * loads, Window_Loaded fills the fields from it and switches the title and the OK caption;
 * otherwise the fields start empty. OK checks the login id through ConfigStorage, writes the
 * fields back into Credentials (creating it if still null) and closes with DialogResult true.
 * Cancel closes without writing anything, so DialogResult is left unset.
 */
using System.Windows;

namespace AccountSelector
{
    /// <summary>
    /// Interaction logic for LoginDialog.xaml
    /// </summary>
    public sealed partial class LoginWindow : Window
    {
        public CredentialItem Credentials;
        
        public LoginWindow()
        {
            this.InitializeComponent();
        }

        private void LoadFields()
        {
            this.LoginIdBox.Text = this.Credentials.LoginID;
            this.PasswordInput.Password = this.Credentials.Pwd;
            this.SavePasswordCheck.IsChecked = this.Credentials.bSavePwd;
            this.MnemonicBox.Text = this.Credentials.Mnemonic;
        }

        private void SaveFields()
        {
            // This covers the new-account case, where the dialog was shown without Credentials.
            if (this.Credentials == null) {
                this.Credentials = new CredentialItem();
            }
            
            this.Credentials.LoginID = this.LoginIdBox.Text;
            this.Credentials.Pwd = this.PasswordInput.Password;
            this.Credentials.bSavePwd = this.SavePasswordCheck.IsChecked.Value;
            this.Credentials.Mnemonic = this.MnemonicBox.Text;
        }

        private bool ValidateInput()
        {
            if (!ConfigStorage.IsUsableLoginId(this.LoginIdBox.Text)) {
                MessageBox.Show(
                    StringResolver.LookupString(-2025540345),
                    StringResolver.LookupString(-2025540127),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                // Returning false keeps the dialog open so the user can correct the id.
                return false;
            }

            return true;
        }
        
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ValidateInput()) {
                this.SaveFields();
                this.DialogResult = true;
                this.Close();
            }
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Credentials != null) {
                this.LoadFields();
                Title = StringResolver.LookupString(-2025540099);
                this.OkButton.Content = StringResolver.LookupString(-2025540146);
            }
        }
        
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
