using System.Windows;

namespace AccountSelector
{
    public sealed partial class App : Application
    {
        public App()
        {
            // Code page 1252, which AppRuntime's conversions use, is not built into .NET 10.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }
    }
}
