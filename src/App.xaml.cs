using System.Windows;

namespace AccountSelector
{
    public sealed partial class App : Application
    {
    }
}
