/*
 * MVVM Light view model that serializes Name, SetCCValue, IsState and IsSkip as XML attributes,
 * with the last three raising change notifications. It also exposes a command that, when run with
 * a Grid, makes that grid swallow the Enter key.
 */
using GalaSoft.MvvmLight;
using System.Windows.Controls;
using System.Xml.Serialization;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace WpfControls.ModelView
{
    [XmlRoot("SwTdControlVModel")]
    public class SwTdControlVModel : ViewModelBase
    {
        public SwTdControlVModel()
        {
            // A new instance starts with IsState 0, which also raises its change notification.
            IsState = 0;
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }


        private string _SetCCValue;
        [XmlAttribute("SetCCValue")]
        public string SetCCValue
        {
            get { return _SetCCValue; }
            set
            {
                _SetCCValue = value;
                RaisePropertyChanged("SetCCValue");
            }
        }



        private int _IsState;
        [XmlAttribute("IsState")]
        public int IsState
        {
            get { return _IsState; }
            set
            {
                _IsState = value;
                RaisePropertyChanged("IsState");
            }
        }

        private bool _IsSkip;
        [XmlAttribute("IsSkip")]
        public bool IsSkip
        {
            get { return _IsSkip; }
            set
            {
                _IsSkip = value;
                RaisePropertyChanged("IsSkip");
            }
        }




        /// <summary>
        /// Each get builds a new RelayCommand, and each execution attaches one more PreviewKeyDown
        /// handler to the given grid.
        /// </summary>
        public ICommand MaminGrid_PreviewKeyDown
        {
            get
            {
                return new RelayCommand<Grid>((Grid MaminGrid) =>
                {
                    MaminGrid.PreviewKeyDown += new System.Windows.Input.KeyEventHandler((sender, e) =>
                    {
                        if (e.Key == Key.Return)
                        {
                            // Handling Enter in the preview phase keeps it from reaching the
                            // controls inside the grid.
                            e.Handled = true;
                        }
                    });
                });
            }
        }





    }
}
