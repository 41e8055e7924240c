/*
 * Runs a window for choosing a host plant, project and product from a three-level folder tree, on
 * either the local configuration path or a shared network folder. Init scans the tree, fills the
 * three combo boxes and restores the saved choice from an XML settings file. Each selection
 * cascades by listing the chosen item's subfolders into the next box. A search box filters the
 * product-level folders that Init gathered and drives the same cascade. Confirming copies from the
 * share when one is used, saves the settings and reinitializes the configuration. Static flags
 * keep connection state across window instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using WpfControls.Themes;
using System.IO;
using WelreTia.Setting;
using ExceptionRecords;
using FendarenCommon;
using ConfigMode.Common;
using ConfigMode;
using System.Windows.Threading;
using WelreTia;
using System.Security.Principal;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// ConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigWindow : Window
    {
        /// <summary>
        /// The constructor sets these two statics, and the close paths clear them, so other code
        /// can tell whether a window is open and which one it is.
        /// </summary>
        public static bool IsWindow = false;
        public static Window IsHwnd = null;
        private static bool IsonceTryUpdate = false;
        /// <summary>
        /// True once the shared folder has connected. It is static, so a later window reuses the
        /// connection and does not reconnect.
        /// </summary>
        private static bool IsSharedFolders = false;
        /// <summary>
        /// Limits the ping and connect attempt in GeneralInit to once per process, unless
        /// Confbutton_Click resets it.
        /// </summary>
        private static bool IsOnceTryPing = false;
        public ConfigWinModel CWM;
        public ToolSetting _toolSetting;
        public GeneralSetting _generalSetting;
        private MainWindow parentWindow;
        public MainWindow ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }
       
        private List<string>  HostPlantNameFolders;
        private List<string>  ProjectNameFolders;
        private List<string>  ProductNameFolders;
      
        /// <summary>
        /// The root of the three-level tree. It starts as the local configuration path, and
        /// GeneralInit switches it to the share path after a successful connection.
        /// </summary>
        private string  HostPlantNameFilePath ;

        /// <summary>
        /// Init fills this with the product-level directories, three levels below the root. The
        /// search box matches against it.
        /// </summary>
        List<DirectoryInfo> sw = new List<DirectoryInfo>();

        public ConfigWindow()
        {
            InitializeComponent();
            CWM = new ConfigWinModel();
            this.DataContext =CWM;
            IsWindow = true;
            IsHwnd = this;
            HostPlantNameFilePath = ConfigMode.ConfigMain.Config_Path;
        }

        #region
         public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
         private void NotifyPropertyChanged(String info)
         {
             if (PropertyChanged != null)
             {
                 PropertyChanged(this, new PropertyChangedEventArgs(info));
             }
         }
        #endregion

        /// <summary>
        /// This runs after the content has rendered, so the combo boxes exist when Init fills them.
        /// Init records its own errors.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                if (parentWindow != null && !IsonceTryUpdate)
                {
                    IsonceTryUpdate = true;
                }    
                Init();
            } 
            catch (Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
                FendarenMessageBox.Instance.Show(this, ex.Message, "确认框", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }
      
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// After a drag, a maximized window is restored at full work-area height with a 1.3 aspect
        /// ratio, centered. A window already at that ratio is reset to 1048 by 792, centered. For
        /// example, a work area 1040 tall gives a height of 1040 and a width of 1352.
        /// </summary>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
                if (WindowState == WindowState.Maximized)
                {
                    this.Height = SystemParameters.WorkArea.Height;
                    this.Width = this.Height * 1.3;
                    this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                    this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
                    WindowState = WindowState.Normal;
                }
                else
                {
                    if (this.Width == this.Height * 1.3)
                    {
                        this.Height = 792;
                        this.Width = 1048;
                        this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                        this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
                    }
                }

            }
            catch(Exception ex)
            {
                Console.WriteLine(ToString()+":684"+ex);
            }
        }
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void Max_Click(object sender, RoutedEventArgs e)
        {
            // This toggles the window. At full work-area height it shrinks to 95 percent: 1040
            // becomes 988 tall and about 1284 wide. Otherwise it grows to full height and uses the
            // 1.3 width only when that fits and the work area is at least 1600 wide. Otherwise it
            // takes the full width.
            if (this.Height == SystemParameters.WorkArea.Height)
            {
                this.Height = SystemParameters.WorkArea.Height * 0.95;
                this.Width = (this.Height) * 1.3;
                this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
            }
            else
            {
                this.Height = SystemParameters.WorkArea.Height;
                if ((this.Height * 1.3) < SystemParameters.WorkArea.Width && SystemParameters.WorkArea.Width >= 1600)
                {
                    this.Width = (this.Height) * 1.3;
                }
                else
                {
                    this.Width = SystemParameters.WorkArea.Width;
                }
                this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
            }
        }

        private void Shutdown_Click(object sender, RoutedEventArgs e)
        {
            // The static flags are cleared before the animation starts. The window closes only
            // when the closing storyboard completes.
            IsWindow = false;
            IsHwnd = null;
            LoginGrid.OpacityMask = this.Resources["ClosedBrush"] as LinearGradientBrush;
            Storyboard story = this.Resources["ClosedStoryboard"] as Storyboard;
            story.Completed += (param0, param1) => { this.Close(); };
            story.Begin();
        }

        /// <summary>
        /// 参数配置unload事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HardWareConfig_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid HardWareDG = (DataGrid)sender;
            // Commits any pending row edit and leaves edit mode when the grid unloads, so an
            // unfinished edit reaches the bound item.
            HardWareDG.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Walks up the visual tree until a node's exact type is T, so subclasses do not match. It
        /// returns null when no ancestor has that type.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        private void HardWareConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DependencyObject obj = e.OriginalSource as DependencyObject;
            TextBlock textblock = VisualUpwardSearch<TextBlock>(obj) as TextBlock;
        }

        private void HardWareConfig_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //右键事件，自动改变选项
            e.Row.MouseRightButtonDown += (s, a) =>
            {
                // Right-clicking a row selects and focuses it before any context menu opens.
                // Handled stops further processing of the click.
                a.Handled = true;
                (sender as DataGrid).SelectedIndex = (s as DataGridRow).GetIndex();
                (s as DataGridRow).Focus();
            };
        }

        /// <summary>
        /// Collects only the directories exactly count levels below path. A count of 1 adds the
        /// direct children, and a count of 0 adds nothing. With 3 from the root, the result is the
        /// product folders under each host plant and project.
        /// </summary>
        public static void getDirectory(ref List<DirectoryInfo> sw, string path,int count)
        {
            if (count == 0)
            {
                return;
            }
            DirectoryInfo TheFolder = new DirectoryInfo(path);

            //遍历文件夹
            foreach (DirectoryInfo NextFolder in TheFolder.GetDirectories())
            {
                if (count== 1)
                {
                    sw.Add(NextFolder);
                    continue;
                }
                getDirectory(ref sw, NextFolder.FullName, count - 1);
            }
        }

        void Init()
        {
            try
            {
                // The list is rebuilt on every call, because Init runs again whenever the root
                // switches between local and shared.
                sw = new List<DirectoryInfo>();
                getDirectory(ref sw, HostPlantNameFilePath, 3);
                ProductNames.Items.Clear();
                ProjectName.Items.Clear();
                HostPlantName.Items.Clear();
                HostPlantNameFolders = Directory.GetDirectories(HostPlantNameFilePath).ToList();
                // Strips the root prefix so the boxes show bare folder names. For example,
                // "D:\Cfg\A" becomes "A".
                DeleteCatalogue(ref HostPlantNameFolders,HostPlantNameFilePath+ "\\");
                HostPlantNameFolders.ForEach(x => HostPlantName.Items.Add(x));

                List<string> types = new List<string> {
                    "CAEAAT02",
                    "CAEAAT05",
                    "CAEAPW01",
                    "CAEAAT05A",
                    "CAEAPT02",
                    "CAEAHLT01", 
                    "简易测试台"
                };
                types.ForEach(x => cb_KeyOperaMachine.Items.Add(x));

                // The selections are restored in cascade order. Setting the host plant fires its
                // SelectionChanged, which fills the projects. Setting the project then fills the
                // products. A different order would look for items that are not loaded yet.
                XmlSerializerHelper.Load(out _toolSetting, ConfigMode.ConfigMain.FireSetting_Path);
                HostPlantName.SelectedItem = _toolSetting.HostPlantName;
                ProjectName.SelectedItem = _toolSetting.ProjectName;
                ProductNames.SelectedItem = _toolSetting.ProductName;
                cb_KeyOperaMachine.SelectedItem = _toolSetting.KeyOperaMachine;

                // The model values shown in the window come from the loaded settings.
                CWM.DPSKey_ = _toolSetting.DPSKey;
                CWM.UnlockKey_ = _toolSetting.UnlockKey;
                CWM.IsFillMsg_ = _toolSetting.IsFillMsg;
                CWM.FillByte_ = _toolSetting.FillByte;
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        void GeneralInit()
        {
            try
            {
                // Loads the shared-folder address and credentials. It pings the host and connects
                // only when no earlier attempt was made, and a successful connection makes the
                // share path the new root.
                XmlSerializerHelper.Load(
                    out  _generalSetting, 
                    ConfigMode.ConfigMain.GeneralSetting_Path);
                string Ipaddress = _generalSetting.SF_config.Ipaddress;
                string path = _generalSetting.SF_config.Path;
                string Account = _generalSetting.SF_config.Account;
                string Password = _generalSetting.SF_config.Password;
                if (!IsOnceTryPing)
                {
                    if (CmdPing.IsPing(Ipaddress,30))
                    {
                        if (!IsSharedFolders)
                        {
                            IsSharedFolders = ConShardeFolider.connectState(path, Account, Password);
                        }
                    }
                    IsOnceTryPing = true;
                }
                if (IsSharedFolders)
                {
                    HostPlantNameFilePath = path;
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        private void HostPlantName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HostPlantNameChange();
        }

        private void ProjectName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProjectNameChange();
        }
        #region
        private void HostPlantNameChange()
        {
            try
            {
                // Items are added as strings, so the cast works. The check skips the cascade when
                // the selection is cleared, for example during Items.Clear.
                if ((string)HostPlantName.SelectedItem != "" && (string)HostPlantName.SelectedItem != null)
                {
                    ProjectName.Items.Clear();
                    // Lists the projects under root\host. Selecting the first one in turn fires
                    // ProjectNameChange, so the whole chain refreshes down to the product.
                    ProjectNameFolders = Directory.GetDirectories(HostPlantNameFilePath +"\\" + HostPlantName.SelectedItem).ToList();
                    DeleteCatalogue(ref ProjectNameFolders, HostPlantNameFilePath+ "\\" + HostPlantName.SelectedItem+"\\");
                    ProjectNameFolders.ForEach(x => ProjectName.Items.Add(x));
                    if (ProjectNameFolders.Count() != 0) ProjectName.SelectedItem = ProjectNameFolders[0];
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        private void ProjectNameChange()
        {
            try
            {
                if ((string)ProjectName.SelectedItem != "" && (string)ProjectName.SelectedItem != null)
                {
                    ProductNames.Items.Clear();
                    // Lists the products under root\host\project, using the current host
                    // selection. It selects the first product when there is one.
                    ProductNameFolders = Directory.GetDirectories(HostPlantNameFilePath + "\\" + HostPlantName.SelectedItem + "\\" + ProjectName.SelectedItem).ToList();
                    DeleteCatalogue(ref ProductNameFolders, HostPlantNameFilePath+ "\\" + HostPlantName.SelectedItem+"\\"+ ProjectName.SelectedItem + "\\");
                    ProductNameFolders.ForEach(x => ProductNames.Items.Add(x));
                    if (ProductNameFolders.Count() != 0) ProductNames.SelectedItem = ProductNameFolders[0];
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        #endregion
        /// <summary>
        /// Replace removes every occurrence of value from each entry, not only a leading one. The
        /// list is changed in place.
        /// </summary>
        private void DeleteCatalogue(ref List<string> sum, string value) {
            for (int i = 0; i < sum.Count(); i++) {
                sum[i]=sum[i].Replace(value,"");
            }        
        }
        private void findbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (findbox.SelectedItem != null)
                {
                    // The first directory whose name matches is taken. Reversing the split path
                    // puts the product at index 0, the project at 1 and the host plant at 2. For
                    // example, "...\A\P1\X9" gives X9, P1 and A. A name that is not in sw makes
                    // dir null, and the resulting exception is recorded.
                    var dir = sw.FirstOrDefault(x => x.Name == findbox.SelectedItem.ToString());
                    string[] strs = dir.FullName.Split('\\');
                    Array.Reverse(strs);
                    // The handlers are detached while the texts are set, so the assignments do not
                    // start the cascade on their own. Each cascade is then run once, explicitly,
                    // in host-then-project order, and the handlers are reattached afterwards.
                    HostPlantName.SelectionChanged -= new SelectionChangedEventHandler(HostPlantName_SelectionChanged);
                    ProjectName.SelectionChanged -= new SelectionChangedEventHandler(ProjectName_SelectionChanged);
                    HostPlantName.Text = strs[2];
                    HostPlantName_SelectionChanged(sender, e);
                    ProjectName.Text = strs[1];
                    ProjectName_SelectionChanged(sender, e);
                    ProductNames.Text = strs[0];
                    HostPlantName.SelectionChanged += new SelectionChangedEventHandler(HostPlantName_SelectionChanged);
                    ProjectName.SelectionChanged += new SelectionChangedEventHandler(ProjectName_SelectionChanged);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try {
                Button butt = sender as Button;
                switch (butt.Name)
                {
                    case "yesbutt":
                        // All three levels must be chosen before saving. Otherwise a message is
                        // shown and the window stays open.
                        if (HostPlantName.SelectedItem == null || ProjectName.SelectedItem == null || ProductNames.SelectedItem == null)
                        {
                            FendarenMessageBox.Instance.Show(this, "请选择主机厂、项目和产品");
                            break;
                        }
                        // When the root is the share, the chosen product folder is copied into the
                        // same relative path under the local configuration path.
                        if (IsSharedFolders && HostPlantNameFilePath != ConfigMode.ConfigMain.Config_Path)
                        {
                            string sourcePath = HostPlantNameFilePath + "\\" + HostPlantName.SelectedItem+"\\"+ ProjectName.SelectedItem + "\\" + ProductNames.SelectedItem;
                            string targetPath = ConfigMode.ConfigMain.Config_Path+ "\\" + HostPlantName.SelectedItem + "\\" + ProjectName.SelectedItem + "\\" + ProductNames.SelectedItem;
                            ConShardeFolider.CopyDir(sourcePath, targetPath);
                        }
                        // The settings are saved and the configuration is reinitialized before the
                        // window closes. This close skips the animation used by the cancel path.
                        Restooting();
                        XmlSerializerHelper.Save(_toolSetting, ConfigMode.ConfigMain.FireSetting_Path);
                        WelreTia.FireConfigMode.instance.initAll();
                        IsWindow = false;
                        IsHwnd = null;
                        Close();
                        break;
                    case "nobutt":
                        Shutdown_Click(sender, e);
                        break;
                }
            }
            catch(Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        private void findbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string str = findbox.Text;
                // The list is not rebuilt when the text already equals a suggestion, such as right
                // after one was selected. Otherwise it is refilled with a case-insensitive literal
                // substring match; for example, "ab" matches "XAB1". Selecting index 0 then fires
                // findbox_SelectionChanged, which navigates to the first match.
                if (str != "" && !findbox.Items.Contains(str))
                {
                    findbox.Items.Clear();
                    sw.Where(x => Regex.IsMatch(x.Name, "(?i)" + Regex.Escape(str))).ToList().ForEach(x => findbox.Items.Add(x.Name));
                    findbox.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        /// <summary>
        /// Copies the current selections and the machine type into the settings. Of the model
        /// values, only UnlockKey_ is written back, so DPSKey, IsFillMsg and FillByte keep the
        /// values Init loaded.
        /// </summary>
        public void Restooting() {
            _toolSetting.HostPlantName = HostPlantName.SelectedItem.ToString();
            _toolSetting.ProjectName = ProjectName.SelectedItem.ToString();
            _toolSetting.ProductName = ProductNames.SelectedItem.ToString();
            _toolSetting.UnlockKey = CWM.UnlockKey_;
            _toolSetting.KeyOperaMachine = Convert.ToString(cb_KeyOperaMachine.SelectedItem);
        }

        private void Confbutton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecking returns to the local root and rescans it.
                if (!Confbutton.IsChecked.Value)
                {
                    HostPlantNameFilePath = ConfigMode.ConfigMain.Config_Path;
                    Init();
                }
                else
                {
                    // Clearing this flag lets GeneralInit ping again. IsSharedFolders stays true
                    // once a connection has succeeded.
                    IsOnceTryPing = false;
                    GeneralInit();
                    Init();
                        // The toggle is unchecked again when no share is connected, so its state
                        // matches the root in use.
                        if (!IsSharedFolders)
                        {
                            Confbutton.IsChecked = false;
                        }
                        // The connection result toast appears only on the first checked click in
                        // the process, because isb is static and is cleared after that click.
                        if (isb)
                        {
                            if (IsSharedFolders)
                            {
                                WpfControls.Themes.ToastBox.Instance.Show1("服务器连接成功", this, Brushes.White, 800, 15d, 1.3);
                                Confbutton.IsChecked = true;
                            }
                            else
                            {
                                WpfControls.Themes.ToastBox.Instance.Show1("服务器连接失败", this, Brushes.White, 800, 15d, 1.3);
                            }
                            isb = false;
                        }
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        private static bool isb = true;
    }

    public partial class FrieShowWinds : Window
    {
        /// <summary>
        /// Loads the XAML for this window. Its event handlers have empty bodies.
        /// </summary>
        public FrieShowWinds()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Shutdown_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
        }
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
