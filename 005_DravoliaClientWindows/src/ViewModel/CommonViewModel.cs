/*
 * Gives derived MVVM Light view models a ConnectionManager resolved from the default SimpleIoc
 * container at construction, so that interface must be registered before any subclass is created.
 */
using Dravolia.Client.Windows.Connection;

namespace Dravolia.Client.Windows.ViewModel
{
    public class CommonViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public CommonViewModel()
        {
            ConnectionManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IConnectionManager>();
        }

        protected IConnectionManager ConnectionManager { get; }
    }
}
