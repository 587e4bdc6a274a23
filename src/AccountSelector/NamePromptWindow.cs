/*
 * A WPF dialog that asks for a name. Callers seed it with SetEnteredText before showing it, and
 * the text box picks that value up when it loads. OK saves the box's text, after optional checks
 * for empty text and spaces. Cancel saves null, and GetEnteredText reads the outcome after
 * closing.
 */
using System.Windows;

namespace AccountSelector;

public sealed partial class NamePromptWindow : Window {
	private string enteredText;

	/// <summary>
	/// When false, OK accepts empty text or text with spaces.
	/// </summary>
	public bool ValidateInput = true;

	public NamePromptWindow() {
		InitializeComponent();
	}

	public void SetEnteredText(string text) {
		enteredText = text;
	}

	public string GetEnteredText() {
		return enteredText;
	}

	private bool IsInputValid() {
		if (NameTextBox.Text.Length == 0) {
			MessageBox.Show(StringResolver.LookupString(-2025536308), StringResolver.LookupString(-2025536340), MessageBoxButton.OK, MessageBoxImage.Hand);
			return false;
		}
		if (NameTextBox.Text.IndexOf(' ') != -1) {
			MessageBox.Show(StringResolver.LookupString(-2025536375), StringResolver.LookupString(-2025536340), MessageBoxButton.OK, MessageBoxImage.Hand);
			return false;
		}
		return true;
	}

	private void OkButton_Click(object sender, RoutedEventArgs e) {
		if (ValidateInput && !IsInputValid()) {
			return;
		}

		enteredText = NameTextBox.Text;
		Close();
	}

	private void CancelButton_Click(object sender, RoutedEventArgs e) {
		// Null tells callers the dialog was cancelled rather than accepted.
		enteredText = null;
		Close();
	}

	private void NameTextBox_Loaded(object sender, RoutedEventArgs e) {
		NameTextBox.Text = enteredText;
	}
}
