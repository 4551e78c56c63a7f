using System.Windows;

namespace Excel.Net_Demo
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
