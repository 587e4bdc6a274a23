/*
 * A small tool window with three buttons acting on two text boxes. One converts the input from
 * UTF-8 to code page 1252 into the output, one decodes the output back into the input, and one
 * shows whether the input passes IsValidName. When it closes, it notifies an owning MainWindow2.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace AccountSelector
{
    /// <summary>
    /// Interaction logic for UnicodeDlg.xaml
    /// </summary>
    public sealed partial class DiagnosticsWindow : Window
    {
        public DiagnosticsWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The name needs at least three characters. The first two are not checked; from index 2
        /// on, a comma, a control character below 32 or DEL (127) fails it. Example: "ab," fails on
        /// the comma at index 2.
        /// </summary>
        public static bool IsValidName(string value)
        {
            if (value.Length < 3) {
                return false;
            }

            for (int i = 2; i < value.Length; ++i) {
                char c = value[i];

                if (c == ',') {
                    return false;
                }

                if (value[i] <= 31 || value[i] == 127) {
                    return false;
                }
            }

            return true;
        }
        
        private void ConvertButton_Click(object sender, RoutedEventArgs e)
        {
            this.OutputBox.Text = AppRuntime.Utf8ToCp1252(this.InputText.Text);
        }
        
        private void ValidateButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(IsValidName(this.InputText.Text).ToString());
        }
        
        private void DecodeButton_Click(object sender, RoutedEventArgs e)
        {
            this.InputText.Text = AppRuntime.Cp1252ToUtf8(this.OutputBox.Text);
        }
        
        private void Window_Closed(object sender, EventArgs e)
        {
            if(Owner != null)
                (Owner as MainWindow2).OnDiagnosticsWindowClosed();
        }
    }
}
