namespace GarvoLor.ViewModel
{
    /// <summary>
    /// The program's view models; made on first use, as no XAML resource declares the locator.
    /// </summary>
    public class ViewModelLocator
    {
        private static MainViewModel _main;

        public static MainViewModel MainStatic
        {
            get { return _main ?? (_main = new MainViewModel()); }
        }
    }
}
