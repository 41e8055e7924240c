/*
 * Lets the user pick a host plant, project and product by walking three levels of folders under
 * the application's config directory, then saves the three choices to setting.xml. The window is
 * its own binding source, so the three collections and three selected strings are the state shared
 * between the handlers. Each selection handler lists the folders one level down, built from the
 * selections above it, and picks the first entry as the default. The button writes the selections
 * and closes the window with a true dialog result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CustomCtrlLib.window;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using GarvoLor.ViewModel;
using System.Text.RegularExpressions;
using FendarenCommon;
using WelreTia.Setting;

namespace GarvoLor
{
    public partial class StartWin : CustomWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// These public fields back the properties below, so writing a field directly skips the
        /// change notification.
        /// </summary>
        public ObservableCollection<string> _hostPlantNameFolders = new ObservableCollection<string>();
        public ObservableCollection<string> _projectNameFolders = new ObservableCollection<string>();
        public ObservableCollection<string> _productNameFolders = new ObservableCollection<string>();
        public string _hostPlantSelected = "";
        public string _projectSelected = "";
        public string _productSelected = "";

        public StartWin()
        {
            this.InitializeComponent();
            // Pointing DataContext at the window itself makes bindings resolve to this class's
            // properties.
            this.DataContext = this;
            //找到所有的HostPlantName
            foreach (string folderName in System.IO.Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory + "config"))
            {
                // Splitting on backslash and keeping the last piece gives the bare folder name,
                // e.g. ...\config\PlantA yields PlantA.
                var folder = Regex.Split(folderName, @"\\");
                HostPlantNameFolders.Add(folder[folder.Length - 1]);
            }
            // An empty config directory makes index 0 invalid and throws here, and GetDirectories
            // throws if config is absent.
            HostPlantSelected = HostPlantNameFolders[0];
        }
        #region 接口实现
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is raised only when a listener is attached, so setters may run before
        /// any binding exists.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
        #region Properties

        public ObservableCollection<string> HostPlantNameFolders
        {
            get
            {
                return this._hostPlantNameFolders;
            }
            set
            {
                this._hostPlantNameFolders = value;
                NotifyPropertyChanged("HostPlantNameFolders");
            }
        }
        public ObservableCollection<string> ProjectNameFolders
        {
            get
            {
                return this._projectNameFolders;
            }
            set
            {
                this._projectNameFolders = value;
                NotifyPropertyChanged("ProjectNameFolders");
            }
        }
        public ObservableCollection<string> ProductNameFolders
        {
            get
            {
                return this._productNameFolders;
            }
            set
            {
                this._productNameFolders = value;
                NotifyPropertyChanged("ProductNameFolders");
            }
        }
        public string HostPlantSelected
        {
            get
            {
                return this._hostPlantSelected;
            }
            set
            {
                this._hostPlantSelected = value;
                NotifyPropertyChanged("HostPlantSelected");
            }
        }
        public string ProjectSelected
        {
            get
            {
                return this._projectSelected;
            }
            set
            {
                this._projectSelected = value;
                NotifyPropertyChanged("ProjectSelected");
            }
        }
        public string ProductSelected
        {
            get
            {
                return this._productSelected;
            }
            set
            {
                this._productSelected = value;
                NotifyPropertyChanged("ProductSelected");
            }
        }

        #endregion

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (HostPlantSelected != "")//触发两次，第一次时为空，忽略空时间，i.e.  第二次触发的才考虑
            {

                //，选择HostPlantName时，生成对应的项目
                ProjectNameFolders.Clear();
                // The path adds the chosen plant, e.g. config\PlantA, so each project listed
                // belongs to that plant.
                foreach (string folderName in System.IO.Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory + "config\\" + HostPlantSelected))
                {
                    var folder = Regex.Split(folderName, @"\\");
                    ProjectNameFolders.Add(folder[folder.Length - 1]);
                }
                // When the plant has no project folders, ProjectSelected keeps whatever value it
                // held before.
                if (ProjectNameFolders.Count() != 0)
                {
                    ProjectSelected = ProjectNameFolders[0];
                }
            }
        }

        private void ComboBox_1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ProjectSelected != "")//触发两次，第一次时为空，忽略空时间，i.e.  第二次触发的才考虑
            {
                //选择项目时，生成对应的产品名
                ProductNameFolders.Clear();
                // Both selected names form the path, e.g. config\PlantA\Proj1, so the project must
                // be a folder under the selected plant or GetDirectories throws.
                foreach (string folderName in System.IO.Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory + "config\\" + HostPlantSelected + "\\" + ProjectSelected))
                {
                    var folder = Regex.Split(folderName, @"\\");
                    ProductNameFolders.Add(folder[folder.Length - 1]);
                }
                if (ProductNameFolders.Count() != 0)
                {
                    ProductSelected = ProductNameFolders[0];
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Empty selections are saved as they are, e.g. ProductSelected stays "" when no
            // product folder was ever listed.
            ToolSetting toolsetting = new ToolSetting();
            toolsetting.HostPlantName = HostPlantSelected;
            toolsetting.ProjectName = ProjectSelected;
            toolsetting.ProductName = ProductSelected;
            XmlSerializerHelper.Save(toolsetting, AppDomain.CurrentDomain.BaseDirectory + "setting.xml", false);//保证一直是最新的
            // A true DialogResult lets a ShowDialog caller tell that the selection was confirmed
            // rather than cancelled.
            DialogResult = true;
            Close();
        }
    }
}
