namespace Dravolia.Client.Windows.Onboarding
{
    /// <summary>
    /// Interaction logic for JoinNetworkWindow.xaml
    /// </summary>
    public partial class JoinNetworkWindow : CommonWindow
    {
        public JoinNetworkWindow()
        {
            InitializeComponent();
        }
    }
}
