namespace UpdateApp
{
    public partial class App : System.Windows.Application
    {
    }
}
