using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Shell;
using AccountSelector;
using SettingsStore = AppRuntime;
using StringResources = StringResolver;
using UserSettings = ChatSettings;


namespace AccountSelector {
    /// <summary>
    /// Options
    /// </summary>
    public sealed class SettingsWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private static readonly int[] FontIds = {
            -2025540200, -2025540204, -2025538951, -2025539007, -2025538987,
            -2025539033, -2025539058, -2025538837, -2025538842, -2025544960
        };
        
        private static readonly int[,] ColorIds = {
            { -2025538868, -2025544930 }, { -2025538856, -2025538900 }, { -2025538886, -2025538934 },
            { -2025538920, -2025538705 }, { -2025538691, -2025538741 }, { -2025538727, -2025538734 },
            { -2025538784, -2025538768 }, { -2025538802, -2025538786 }, { -2025538580, -2025538575 },
            { -2025538609, -2025538607 }, { -2025538641, -2025538626 }, { -2025538676, -2025538669 },
            { -2025539487, -2025539471 }, { -2025539505, -2025539496 }, { -2025539498, -2025539527 },
            { -2025539529, -2025539577 }, { -2025539563, -2025539335 }, { -2025539337, -2025539388 },
            { -2025539374, -2025539424 }, { -2025539394, -2025539455 }, { -2025539425, -2025539222 },
            { -2025539208, -2025539251 }, { -2025539237, -2025539283 }, { -2025539269, -2025539318 },
            { -2025539304, -2025539091 }, { -2025539077, -2025539082 }, { -2025539132, -2025539118 },
            { -2025539168, -2025539138 }, { -2025539188, -2025539173 }, { -2025537943, -2025537945 },
            { -2025537931, -2025537970 }, { -2025537956, -2025538008 }, { -2025538010, -2025537995 },
            { -2025538045, -2025538025 }, { -2025537819, -2025537804 }, { -2025537854, -2025537835 },
            { -2025537885, -2025537870 }, { -2025537920, -2025537904 }, { -2025537682, -2025537665 },
            { -2025537715, -2025537701 }, { -2025537751, -2025537754 }, { -2025537740, -2025537787 },
            { -2025537773, -2025537565 }, { -2025537551, -2025537599 }, { -2025537569, -2025537624 },
            { -2025537626, -2025537655 }, { -2025537657, -2025537642 }, { -2025538460, -2025538441 },
            { -2025538491, -2025538476 }, { -2025538526, -2025538500 }, { -2025538550, -2025538535 },
            { -2025538537, -2025538329 }, { -2025538315, -2025538368 }, { -2025538338, -2025538397 },
            { -2025538383, -2025538417 }, { -2025538403, -2025538197 }, { -2025538183, -2025538232 },
            { -2025538234, -2025538222 }, { -2025538272, -2025538254 }, { -2025538304, -2025538288 },
            { -2025538066, -2025538063 }, { -2025538097, -2025538086 }, { -2025538136, -2025538118 },
            { -2025538168, -2025538169 }, { -2025538155, -2025553311 }, { -2025553281, -2025553336 },
            { -2025553338, -2025553325 }, { -2025553375, -2025553349 }, { -2025553399, -2025553403 },
            { -2025553389, -2025553179 }, { -2025553165, -2025553212 }, { -2025553198, -2025553247 },
            { -2025553217, -2025553265 }, { -2025553251, -2025553044 }, { -2025553030, -2025553073 },
            { -2025553059, -2025553112 }, { -2025553114, -2025553098 }, { -2025553148, -2025553130 },
            { -2025552924, -2025552952 }, { -2025552954, -2025552938 }, { -2025552988, -2025552969 },
            { -2025553019, -2025553004 }, { -2025553822, -2025553803 }, { -2025553853, -2025553834 },
            { -2025553884, -2025553869 }, { -2025553919, -2025553894 }, { -2025553688, -2025553692 },
            { -2025553678, -2025553723 }, { -2025553709, -2025553746 }, { -2025553732, -2025553781 },
            { -2025553767, -2025553555 }, { -2025553541, -2025553585 }, { -2025553571, -2025553617 },
            { -2025553603, -2025553651 }, { -2025553637, -2025553430 }, { -2025553416, -2025553462 },
            { -2025553448, -2025553452 }, { -2025553502, -2025553527 }, { -2025553529, -2025552279 },
            { -2025552281, -2025552265 }, { -2025552315, -2025552297 }, { -2025552347, -2025552330 },
            { -2025552380, -2025552148 }, { -2025552134, -2025552182 }, { -2025552168, -2025552209 },
            { -2025552195, -2025552241 }, { -2025552227, -2025552020 }, { -2025552006, -2025552050 },
            { -2025552036, -2025552093 }, { -2025552079, -2025552126 }, { -2025552112, -2025551903 },
            { -2025551873, -2025551921 }, { -2025551907, -2025551955 }, { -2025551941, -2025551999 },
            { -2025551969, -2025552797 }
        };
        
        private System.Collections.Generic.List<ComboItem> fontItems;
        
        private System.Collections.Generic.List<ComboItem> colorItems;
        
        private bool isDirty;
        
        private MainWindow2 ownerWindow;
        
        internal System.Windows.Controls.GroupBox fontGroupBox;
        
        internal System.Windows.Controls.ComboBox fontFamilyBox;
        
        internal System.Windows.Controls.ComboBox colorBox;
        
        internal System.Windows.Controls.CheckBox boldCheckBox;
        
        internal System.Windows.Controls.CheckBox italicCheckBox;
        
        internal System.Windows.Controls.Label previewLabel;
        
        internal System.Windows.Controls.GroupBox sizeGroupBox;
        
        internal System.Windows.Controls.ComboBox fontSizeBox;
        
        internal System.Windows.Controls.CheckBox customSizeCheckBox;
        
        internal System.Windows.Controls.TextBox customSizeTextBox;
        
        internal System.Windows.Controls.Label sizeLabel;
        
        internal System.Windows.Controls.CheckBox option1CheckBox;
        
        internal System.Windows.Controls.CheckBox option2CheckBox;
        
        internal System.Windows.Controls.CheckBox option3CheckBox;
        
        internal System.Windows.Controls.CheckBox option4CheckBox;
        
        internal System.Windows.Controls.CheckBox option5CheckBox;
        
        internal System.Windows.Controls.CheckBox option6CheckBox;
        
        internal System.Windows.Controls.CheckBox option7CheckBox;
        
        internal System.Windows.Controls.GroupBox displayGroupBox;
        
        internal System.Windows.Controls.CheckBox display1CheckBox;
        
        internal System.Windows.Controls.CheckBox display2CheckBox;
        
        internal System.Windows.Controls.CheckBox display3CheckBox;
        
        internal System.Windows.Controls.CheckBox display4CheckBox;
        
        internal System.Windows.Controls.CheckBox display5CheckBox;
        
        internal System.Windows.Controls.CheckBox display6CheckBox;
        
        internal System.Windows.Controls.CheckBox display7CheckBox;
        
        internal System.Windows.Controls.CheckBox display8CheckBox;
        
        internal System.Windows.Controls.TextBox locationTextBox;
        
        private bool _contentLoaded;
        
        private System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
        
        private UserSettings settings = SettingsStore.GetMessageStyle();
        
        public SettingsWindow() {
            InitializeComponent();
            LoadFontItems();
            LoadColorItems();
            LoadSettings();
            UpdatePreview();
            locationTextBox.Text = !string.IsNullOrEmpty(SettingsStore.DataFolder) ? SettingsStore.DataFolder : StringResources.LookupString(-2025540224);
            isDirty = false;
        }
        
        private void LoadFontItems() {
            fontItems = new System.Collections.Generic.List<ComboItem>();
            foreach (int id in FontIds) {
                fontItems.Add(new ComboItem(StringResources.LookupString(id), StringResources.LookupString(id)));
            }
            fontFamilyBox.ItemsSource = fontItems;
        }
        
        private void LoadColorItems() {
            colorItems = new System.Collections.Generic.List<ComboItem>();
            for (int i = 0; i < ColorIds.GetLength(0); i++) {
                colorItems.Add(new ComboItem(StringResources.LookupString(ColorIds[i, 0]), StringResources.LookupString(ColorIds[i, 1])));
            }
            colorBox.ItemsSource = colorItems;
        }
        
        private void UpdatePreview() {
            previewLabel.FontWeight = boldCheckBox.IsChecked == true ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            previewLabel.FontStyle = italicCheckBox.IsChecked == true ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            try {
                if (fontFamilyBox.SelectedIndex >= 0) {
                    previewLabel.FontFamily = new System.Windows.Media.FontFamily((string)fontFamilyBox.SelectedValue);
                } else {
                    previewLabel.FontFamily = new System.Windows.Media.FontFamily(settings.GetFontFamily());
                }
            } catch {
            }
            try {
                if (colorBox.SelectedIndex >= 0) {
                    previewLabel.Foreground = (System.Windows.Media.Brush)brushConverter.ConvertFromString((string)colorBox.SelectedValue);
                } else {
                    previewLabel.Foreground = (System.Windows.Media.Brush)brushConverter.ConvertFromString(settings.GetColor());
                }
            } catch {
            }
        }
        
        private void fontFamilyBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            isDirty = true;
            UpdatePreview();
        }
        
        private void colorBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            isDirty = true;
            UpdatePreview();
        }
        
        private void boldOrItalicCheck_Checked(object sender, System.Windows.RoutedEventArgs e) {
            isDirty = true;
            UpdatePreview();
        }
        
        private int FindFontSizeIndex(double size) {
            for (int i = 0; i < fontSizeBox.Items.Count; i++) {
                if ((fontSizeBox.Items[i] as System.Windows.Controls.ComboBoxItem).FontSize == size) {
                    return i;
                }
            }
            return -1;
        }
        
        private void LoadSettings() {
            fontFamilyBox.SelectedValue = settings.GetFontFamily();
            colorBox.SelectedValue = settings.GetColor();
            boldCheckBox.IsChecked = settings.Bold;
            italicCheckBox.IsChecked = settings.Italic;
            fontSizeBox.SelectedIndex = FindFontSizeIndex(settings.FontSize);
            customSizeCheckBox.IsChecked = settings.AutoTruncate;
            customSizeTextBox.Text = settings.CPMaxMessages.ToString();
            option1CheckBox.IsChecked = settings.AntialiasCPText;
            option2CheckBox.IsChecked = settings.EmotsOff;
            option3CheckBox.IsChecked = settings.CPTextFormattingOff;
            option4CheckBox.IsChecked = settings.NewWhispsOff;
            option5CheckBox.IsChecked = settings.TimestampOn;
            option6CheckBox.IsChecked = settings.CPHyperlinksOff;
            option7CheckBox.IsChecked = settings.InvitesOff;
            display1CheckBox.IsChecked = settings.ShowJoins;
            display2CheckBox.IsChecked = settings.PlaySoundOnJoin;
            display3CheckBox.IsChecked = settings.ShowAwayAndUserStatusChanges;
            display4CheckBox.IsChecked = settings.PlaySoundOnKick;
            display5CheckBox.IsChecked = settings.ShowDepartures;
            display6CheckBox.IsChecked = settings.PlaySoundOnTaggedUser;
            display7CheckBox.IsChecked = settings.PlaySoundOnInvite;
            display8CheckBox.IsChecked = settings.PlaySoundOnNewWhisp;
            if (fontFamilyBox.SelectedIndex == -1 && !string.IsNullOrEmpty(settings.GetFontFamily())) {
                fontItems.Add(new ComboItem(settings.GetFontFamily(), settings.GetFontFamily()));
                fontFamilyBox.SelectedValue = settings.GetFontFamily();
            }
            if (colorBox.SelectedIndex == -1 && !string.IsNullOrEmpty(settings.GetColor())) {
                colorItems.Add(new ComboItem(settings.GetColor(), settings.GetColor()));
                colorBox.SelectedValue = settings.GetColor();
            }
            if (fontSizeBox.SelectedIndex == -1 && settings.FontSize > 1d) {
                System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
                item.FontSize = settings.FontSize;
                item.Content = string.Format(StringResources.LookupString(-2025552783), System.Math.Round(settings.FontSize * 72d / 96d, 1));
                fontSizeBox.Items.Add(item);
                fontSizeBox.SelectedItem = item;
            }
        }
        
        private void SaveSettings() {
            try {
                settings.SetFontFamily((string)fontFamilyBox.SelectedValue);
            } catch {
            }
            try {
                settings.SetColor((string)colorBox.SelectedValue);
            } catch {
            }
            settings.Bold = boldCheckBox.IsChecked.Value;
            settings.Italic = italicCheckBox.IsChecked.Value;
            SettingsStore.BuildStyleSummary(settings);
            settings.FontSize = (fontSizeBox.SelectedItem as System.Windows.Controls.ComboBoxItem).FontSize;
            settings.AutoTruncate = customSizeCheckBox.IsChecked.Value;
            try {
                settings.CPMaxMessages = System.Convert.ToInt32(customSizeTextBox.Text);
            } catch {
            }
            settings.AntialiasCPText = option1CheckBox.IsChecked.Value;
            settings.EmotsOff = option2CheckBox.IsChecked.Value;
            settings.CPTextFormattingOff = option3CheckBox.IsChecked.Value;
            settings.NewWhispsOff = option4CheckBox.IsChecked.Value;
            settings.TimestampOn = option5CheckBox.IsChecked.Value;
            settings.CPHyperlinksOff = option6CheckBox.IsChecked.Value;
            settings.InvitesOff = option7CheckBox.IsChecked.Value;
            settings.ShowJoins = display1CheckBox.IsChecked.Value;
            settings.PlaySoundOnJoin = display2CheckBox.IsChecked.Value;
            settings.ShowAwayAndUserStatusChanges = display3CheckBox.IsChecked.Value;
            settings.PlaySoundOnKick = display4CheckBox.IsChecked.Value;
            settings.ShowDepartures = display5CheckBox.IsChecked.Value;
            settings.PlaySoundOnTaggedUser = display6CheckBox.IsChecked.Value;
            settings.PlaySoundOnInvite = display7CheckBox.IsChecked.Value;
            settings.PlaySoundOnNewWhisp = display8CheckBox.IsChecked.Value;
            SettingsStore.SaveConfiguration();
            isDirty = false;
            if (ownerWindow != null) {
                ownerWindow.ApplyFontSize();
            }
        }
        
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            ownerWindow = Owner as MainWindow2;
        }
        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (isDirty && System.Windows.MessageBox.Show(StringResources.LookupString(-2025552828), StringResources.LookupString(-2025552883), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes) {
                SaveSettings();
            }
        }
        
        private void Window_Closed(object sender, System.EventArgs e) {
            ownerWindow.OnSettingsWindowClosed();
            ownerWindow = null;
        }
        
        private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e) {
            isDirty = false;
            Close();
        }
        
        private void buttonOk_Click(object sender, System.Windows.RoutedEventArgs e) {
            int customSize = -1;
            if (!customSizeTextBox.IsEnabled) {
                customSizeTextBox.Text = settings.CPMaxMessages.ToString();
            }
            if (SettingsStore.TryParseFailed(customSizeTextBox.Text, out customSize)) {
                System.Windows.MessageBox.Show(StringResources.LookupString(-2025552868), StringResources.LookupString(-2025540127), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }
            if (customSize < 25) {
                System.Windows.MessageBox.Show(StringResources.LookupString(-2025552646), StringResources.LookupString(-2025540127), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }
            if (customSize != settings.CPMaxMessages) {
                isDirty = true;
            }
            if (isDirty) {
                SaveSettings();
            }
            Close();
        }
        
        private void locationButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                SettingsStore.OpenUrl(SettingsStore.DataFolder);
            } catch (System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        private void optionCheckBox_Changed(object sender, System.Windows.RoutedEventArgs e) {
            isDirty = true;
        }
        
        private void displayCheckBox_Changed(object sender, System.Windows.RoutedEventArgs e) {
            isDirty = true;
        }
        
        private void customSizeCheckBox_Changed(object sender, System.Windows.RoutedEventArgs e) {
            isDirty = true;
            customSizeTextBox.IsEnabled = customSizeCheckBox.IsChecked == true;
        }
        
        private void fontSizeBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            isDirty = true;
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/sabertooth;component/windows/options.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((AccountSelector.SettingsWindow)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            ((AccountSelector.SettingsWindow)(target)).Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
            ((AccountSelector.SettingsWindow)(target)).Closed += new System.EventHandler(this.Window_Closed);
            return;
            case 2:
            this.fontGroupBox = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 3:
            this.fontFamilyBox = ((System.Windows.Controls.ComboBox)(target));
            this.fontFamilyBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.fontFamilyBox_SelectionChanged);
            return;
            case 4:
            this.colorBox = ((System.Windows.Controls.ComboBox)(target));
            this.colorBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.colorBox_SelectionChanged);
            return;
            case 5:
            this.boldCheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.boldCheckBox.Checked += new System.Windows.RoutedEventHandler(this.boldOrItalicCheck_Checked);
            this.boldCheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.boldOrItalicCheck_Checked);
            return;
            case 6:
            this.italicCheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.italicCheckBox.Checked += new System.Windows.RoutedEventHandler(this.boldOrItalicCheck_Checked);
            this.italicCheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.boldOrItalicCheck_Checked);
            return;
            case 7:
            this.previewLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 8:
            this.sizeGroupBox = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 9:
            this.fontSizeBox = ((System.Windows.Controls.ComboBox)(target));
            this.fontSizeBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.fontSizeBox_SelectionChanged);
            return;
            case 10:
            this.customSizeCheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.customSizeCheckBox.Checked += new System.Windows.RoutedEventHandler(this.customSizeCheckBox_Changed);
            this.customSizeCheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.customSizeCheckBox_Changed);
            return;
            case 11:
            this.customSizeTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 12:
            this.sizeLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 13:
            this.option1CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option1CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option1CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 14:
            this.option2CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option2CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option2CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 15:
            this.option3CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option3CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option3CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 16:
            this.option4CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option4CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option4CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 17:
            this.option5CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option5CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option5CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 18:
            this.option6CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option6CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option6CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 19:
            this.option7CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.option7CheckBox.Checked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            this.option7CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.optionCheckBox_Changed);
            return;
            case 20:
            this.displayGroupBox = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 21:
            this.display1CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display1CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display1CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 22:
            this.display2CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display2CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display2CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 23:
            this.display3CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display3CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display3CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 24:
            this.display4CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display4CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display4CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 25:
            this.display5CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display5CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display5CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 26:
            this.display6CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display6CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display6CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 27:
            this.display7CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display7CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display7CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 28:
            this.display8CheckBox = ((System.Windows.Controls.CheckBox)(target));
            this.display8CheckBox.Checked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            this.display8CheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.displayCheckBox_Changed);
            return;
            case 29:
            this.locationTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 30:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.locationButton_Click);
            return;
            case 31:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.buttonOk_Click);
            return;
            case 32:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.buttonCancel_Click);
            return;
            }
            this._contentLoaded = true;
        }
    }
}
