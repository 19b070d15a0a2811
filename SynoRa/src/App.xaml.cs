using System.Windows;

namespace SynoRa
{
    public partial class App : Application
    {
    }
}
