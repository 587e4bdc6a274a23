/*
 * The main window hosts chat tabs, and every tab close goes through CloseTabHandler, which the
 * owner must set first. Window_Closing refuses the window close itself and closes tabs through the
 * handler instead: a single tab closes directly, while several need a Yes answer first. RefreshTab
 * and CloseTabOnUi move onto the dispatcher before acting, so they can be called from other
 * threads. SetTabUnread highlights a tab header in bold green and flashes the window only while
 * the window is inactive; ResetTabStyle undoes the highlight.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AccountSelector
{
    public sealed partial class MainWindow : Window
    {
        public TabItemHandler CloseTabHandler;
        /// <summary>
        /// Native handle captured in Window_Loaded for FlashHandle; it stays zero until the window
        /// has loaded.
        /// </summary>
        IntPtr windowHandle = IntPtr.Zero;
        
        public MainWindow()
        {
            this.InitializeComponent();
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            TabItem tab = (sender as Button).CommandParameter as TabItem;
            this.CloseTabHandler(tab);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancel is set on every path; with zero tabs the close request is simply refused.
            e.Cancel = true;
            if (this.Tabs.Items.Count == 1) {
                this.CloseTabHandler((TabItem) Tabs.Items[0]);
            }
            else if (this.Tabs.Items.Count > 1) {
                if (MessageBox.Show(
                        StringResolver.LookupString(-2025552768),
                        StringResolver.LookupString(-2025552513),
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question,
                        MessageBoxResult.No
                    ) == MessageBoxResult.No) {
                    return;
                }
                // Tabs are copied into an array first because the handler can remove items from
                // Tabs.Items while the loop runs.
                TabItem[] tabItems = new TabItem[Tabs.Items.Count];
                for (int i = 0; i < this.Tabs.Items.Count; i++) {
                    tabItems[i] = (TabItem) Tabs.Items[i];
                }
                for (int i = 0; i < tabItems.Length; i++) {
                    this.CloseTabHandler(tabItems[i]);
                }
            }
        }

        private void Window_Loaded(object render, RoutedEventArgs e)
        {
            windowHandle = AppRuntime.GetWindowHandle(this);
        }

        public void SetTabUnread(TabItem item, bool eventActive)
        {
            // The highlight applies only when the window is inactive, and it needs the tab header
            // to be a TextBlock.
            if (!IsActive) {
                TextBlock tempBlock = item.Header as TextBlock;
                tempBlock.Foreground = System.Windows.Media.Brushes.Green;
                tempBlock.FontWeight = System.Windows.FontWeights.Bold;
                AppRuntime.FlashHandle(windowHandle);
                if (eventActive) {
                    AppRuntime.PlayAlertSound();
                }
            }
        }

        public void CloseTabOnUi(TabItem item)
        {
            TabItem tabI = item;
            Dispatcher.Invoke((Action)
                (() =>
                {
                    MainWindow owner = this;
                    owner.CloseTab(tabI);
                }
                )
            );
        }

        public void CloseTab(TabItem item)
        {
            this.CloseTabHandler(item);
        }

        public void RefreshTab(TabItem item)
        {
            TabItem tabI = item;
            Dispatcher.Invoke((Action)
                (() =>
                {
                    MainWindow owner = this;
                    owner.SetTabUnread(tabI, true);
                })
            );
        }

        public void OnTabCloseRequest(object sender, RoutedEventArgs e)
        {
            this.CloseTab((TabItem) sender);
        }

        public void ResetTabStyle(object sender, RoutedEventArgs e)
        {
            TextBlock activeBlock = ((sender as TabItem).Header as TextBlock);
                activeBlock.Foreground = System.Windows.Media.Brushes.Black;
            activeBlock.FontWeight = System.Windows.FontWeights.Normal;
        }
    }
}
