/*
 * Routed event arguments that carry a DedevicChd value alongside the routed event and source
 * passed to the base constructor.
 */
using System.Windows;

namespace WpfControls.SimpleMsg
{
    public class PortDeEditRoutedEventArgs : RoutedEventArgs
    {
        private DedevicChd _caseDetail;

        public PortDeEditRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

        public DedevicChd CaseDetail
        {
            get { return _caseDetail; }
            set { _caseDetail = value; }
        }
    }
}
