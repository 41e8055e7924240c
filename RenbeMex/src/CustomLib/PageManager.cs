/*
 * Hosts a page of WPF controls on a Canvas. In edit mode the user can drag the controls around and
 * open a property window for them. The page layout and an attached IronPython script can be saved
 * to and loaded from XML. Controls enter through BindControl, which registers each one under its
 * Name in the canvas name scope. Renaming, the script getters and setters, and the click and check
 * bindings all find controls by that name. The shared _isEditing flag gates everything: mouse
 * handlers act only while it is true, and bound script actions run only while it is false. Scripts
 * run on a worker thread, so the name-based accessors marshal to the dispatcher captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FendarenCommon;
using ObneVan;
using IronPython.Hosting;
using RenbeMex.Controls;
using Microsoft.Scripting.Hosting;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ContentControl = System.Windows.Controls.ContentControl;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;

namespace RenbeMex.CustomLib
{
    public class PageManager:INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced by a new window whenever a right-click finds it hidden, so callers check
        /// IsVisible before asking it to Update.
        /// </summary>
        PropertyWindow _propertyWindow = new PropertyWindow();
        /// <summary>
        /// Captured when the manager is constructed, so the script accessors reach the canvas only
        /// if the manager is built on the thread that owns the canvas.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Desired page size, pushed to the canvas MinHeight and MinWidth by UpdateProperty and
        /// overwritten by ImportProject.
        /// </summary>
        public int PageHeight = 500;
        public int PageWidth = 1000;

        private Canvas _canvas;
        private CustomPageTabItem _tabItem;
        private bool _isEditable;
        private bool _isEditing;
        private CustomPageInfoWindow _pageInfoWindow;

        private string _pageName;
        /// <summary>
        /// Engine and scope are created once and reused, so every script shares the same scope
        /// variables. _script holds the last source set, and _scriptRun is the thread of the latest
        /// run.
        /// </summary>
        private ScriptEngine _engine;
        private ScriptScope _scope;
        private ScriptSource _script;
        private Thread _scriptRun;

        /// <summary>
        /// Drag state: _focusControl is the control being pressed, and _lastX/_lastY hold the
        /// pointer position in canvas coordinates at the previous event.
        /// </summary>
        private bool _isMoving;
        private double _lastX;
        private double _lastY;
        private FrameworkElement _focusControl;

        /// <summary>
        /// Handlers are kept per control name so that binding the same name again detaches the
        /// earlier handler before attaching the new one.
        /// </summary>
        private Dictionary<string, RoutedEventHandler> _buttonClickHandlers =
            new Dictionary<string, RoutedEventHandler>();

        private Dictionary<string, RoutedEventHandler> _checkHandlers =
            new Dictionary<string, RoutedEventHandler>();

        public string PageName
        {
            get { return _pageName; }
            set { _pageName = value; }
        }

        public Visibility IsEditable
        {
            get { return _isEditable ? Visibility.Visible : Visibility.Collapsed; }
            // Any value other than Visible, including Hidden, turns editing permission off.
            set { _isEditable = value == Visibility.Visible; PropertyChange("IsEditable"); }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            // EditHint and EditHintVisibility are derived from this flag, so they are announced as
            // changed as well. Cursors are not touched here; SwitchEditing applies the flag to
            // them.
            set
            {
                _isEditing = value;
                PropertyChange("IsEditing");
                PropertyChange("EditHintVisibility");
                PropertyChange("EditHint");
            }
        }

        public string EditHint
        {
            get { return _isEditing ? "编辑中" : "编辑"; }
        }

        public Visibility EditHintVisibility
        {
            // Hidden rather than Collapsed, so the hint keeps its layout space when not shown.
            get { return _isEditing ? Visibility.Visible : Visibility.Hidden; }
        }

        public CustomPageTabItem TabItem
        {
            get { return _tabItem; }
            set { _tabItem = value; }
        }

        public PageManager(Canvas canvas, string pageName, bool editable)
        {
            _canvas = canvas;
            _pageName = pageName;
            // The tunnelling mouse-move on the canvas lets a drag continue wherever the pointer is
            // over the canvas, not only over the dragged control.
            _canvas.PreviewMouseMove += CanvasMouseMove;
            _isEditable = editable;
        }

        private void CanvasMouseMove(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                // While editing with a pressed control, mouse moves are swallowed so the child
                // controls never see them.
                if (!_isEditing||_focusControl==null) return;
                e.Handled = true;
                if (!_isMoving) return;
                var offsetX = Canvas.GetLeft(_focusControl);
                var offsetY = Canvas.GetTop(_focusControl);
                var pointerX = Mouse.GetPosition(_canvas).X;
                var pointerY = Mouse.GetPosition(_canvas).Y;
                // The bounds test uses the position from before this move, so a control can pass
                // an edge by one step and is clamped on the next event. Example: Left 10, last X
                // 100, pointer X 115 gives Left 25. If Left were -3, it is set to 0 and the drag
                // stops until the next press.
                var flag = false;
                if (offsetX < 0)
                {
                    Canvas.SetLeft(_focusControl, 0);
                    flag = true;
                }
                if (offsetX + _focusControl.ActualWidth>_canvas.ActualWidth)
                {
                    Canvas.SetLeft(_focusControl, _canvas.ActualWidth - _focusControl.ActualWidth);
                    flag = true;
                }
                if (offsetY < 0)
                {
                    Canvas.SetTop(_focusControl, 0);
                    flag = true;
                }
                if (offsetY+_focusControl.ActualHeight>_canvas.ActualHeight)
                {
                    Canvas.SetTop(_focusControl, _canvas.ActualHeight - _focusControl.ActualHeight);
                    flag = true;
                }
                if (!flag)
                {
                    Canvas.SetLeft(_focusControl, offsetX + pointerX - _lastX);
                    Canvas.SetTop(_focusControl, offsetY + pointerY - _lastY);
                }
                else
                {
                    // Clamping ends the drag, and the property window is refreshed to show the
                    // clamped position.
                    _isMoving = false;
                    if (_propertyWindow.IsVisible) _propertyWindow.Update();
                }
                // Updated on every event, even after clamping, so the next delta is measured from
                // here.
                _lastX = pointerX;
                _lastY = pointerY;
            }
        }

        private void ControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!_isEditing) return;
            // Handling the preview event keeps the control itself (for example a Button) from
            // reacting while the layout is being edited.
            e.Handled = true;
            _focusControl = sender as FrameworkElement;
            _lastX = Mouse.GetPosition(_canvas).X;
            _lastY = Mouse.GetPosition(_canvas).Y;
            _isMoving = true;
        }

        private void ControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isEditing) return;
            // A release over a different control than the one pressed is ignored, so the drag
            // stays active.
            if (_focusControl == null || !_focusControl.Equals(sender as FrameworkElement)) return;
            e.Handled = true;
            _isMoving = false;
            var control = (FrameworkElement) sender;
            // Positions are rounded to whole pixels so that saved layouts hold integer
            // coordinates.
            Canvas.SetTop(control, Math.Round(Canvas.GetTop(control)));
            Canvas.SetLeft(control, Math.Round(Canvas.GetLeft(control)));
            _focusControl = null;
            if (_propertyWindow.IsVisible) _propertyWindow.Update();
        }

        private void ControlRightMouseDown(object sender, MouseEventArgs e)
        {
            if (!_isEditing) return;
            e.Handled = true;
            // A closed WPF Window cannot be shown again, so a hidden window is closed and replaced
            // by one for this control. A visible one is retargeted, brought forward and restored.
            if (!_propertyWindow.IsVisible)
            {
                _propertyWindow.Close();
                _propertyWindow = new PropertyWindow(sender as FrameworkElement, this);
                _propertyWindow.Show();
            }
            else
            {
                _propertyWindow.Control = sender as FrameworkElement;
                _propertyWindow.Activate();
                _propertyWindow.WindowState=WindowState.Normal;
            }
        }

        /// <summary>
        /// An unnamed control gets "Control" plus the current child count, counting up past names
        /// already registered; with 3 children and no "Control3" registered it becomes "Control3".
        /// The control is then registered in the canvas name scope, which is
        /// what the script methods look names up in.
        /// </summary>
        public PageManager BindControl(FrameworkElement control, double top, double left)
        {
            if (control.Name.Length == 0)
            {
                var index = _canvas.Children.Count;
                while (_canvas.FindName("Control" + index) != null) index++;
                control.Name = "Control" + index;
            }
            control.PreviewMouseLeftButtonDown += ControlMouseDown;
            control.PreviewMouseLeftButtonUp += ControlMouseUp;
            control.PreviewMouseRightButtonDown += ControlRightMouseDown;
            // The matching right-button release is swallowed while editing as well, so the
            // control's own right-click behaviour does not run.
            control.PreviewMouseRightButtonUp += (sender, args) =>
            {
                if (!_isEditing) return;
                args.Handled = true;
            };
            if (_isEditing) control.Cursor = Cursors.Cross;
            // RegisterName throws on a name already in the scope, so any earlier entry is dropped
            // first. The earlier control then stays on the canvas but can no longer be found by
            // name.
            if (_canvas.FindName(control.Name) != null)
            {
                _canvas.UnregisterName(control.Name);
            }
            _canvas.RegisterName(control.Name, control);
            _canvas.Children.Add(control);
            // Any edge outside the canvas Height/Width sends the control to (0,0). Example: top
            // 480, height 30, canvas height 500 gives 510 > 500, so it resets. If a Height or
            // Width is NaN (unset), the comparison is false and the position is kept.
            if (top < 0||top+control.Height>_canvas.Height||left<0||left+control.Width>_canvas.Width)
            {
                top = 0;
                left = 0;
            }
            Canvas.SetTop(control, top);
            Canvas.SetLeft(control, left);
            return this;
        }

        public PageManager BindControl(FrameworkElement control)
        {
            return BindControl(control, 0, 0);
        }

        public PageManager RemoveControl(FrameworkElement control)
        {
            // Unregisters under the control's current Name, so a RenameControl done earlier is
            // reflected here.
            _canvas.UnregisterName(control.Name);
            _canvas.Children.Remove(control);
            return this;
        }

        /// <summary>
        /// The name-scope entry moves and the control's Name follows it. Throws ArgumentException if
        /// the new name is already registered.
        /// </summary>
        public PageManager RenameControl(string originName, string name)
        {
            if (originName.Equals(name)) return this;
            try
            {
                // Checked before anything changes, so a clash leaves the original registration
                // untouched.
                if (_canvas.FindName(name) != null)
                {
                    throw new ArgumentException();
                }
                var control = _canvas.FindName(originName);
                _canvas.UnregisterName(originName);
                _canvas.RegisterName(name, control);
                ((FrameworkElement)control).Name = name;
            }
            catch (ArgumentException e)
            {
                throw e;
            }
            return this;
        }

        public void ClearControls()
        {
            // The property window may point at a control that is about to go, so it is closed
            // first.
            _propertyWindow.Close();
            var iterator = _canvas.Children.GetEnumerator();
            // Every child's name is released before the clear, so later BindControl calls can
            // reuse the names without colliding.
            while(iterator.MoveNext())
            {
                _canvas.UnregisterName(((FrameworkElement)iterator.Current).Name);
            }
            _canvas.Children.Clear();
        }

        public bool Export2Xml(string path)
        {
            // Any failure is shown in a message box and reported as false rather than thrown.
            try
            {
                var CustomPage = new CustomPage();
                var iterator = _canvas.Children.GetEnumerator();
                while (iterator.MoveNext())
                {
                    var frameworkElement = (FrameworkElement) iterator.Current;
                    CustomPage.addControl(ControlsResolver.frameworkElement2CustomControl(frameworkElement));
                }
                // Page size comes from the canvas minimums, truncated to int.
                CustomPage.PageHeight = (int) _canvas.MinHeight;
                CustomPage.PageWidth = (int) _canvas.MinWidth;
                XmlSerializerHelper.Save<CustomPage>(CustomPage, path, false);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        public bool ImportXml(string path)
        {
            try
            {
                CustomPage customPage;
                XmlSerializerHelper.Load(out customPage, path);
                _canvas.MinHeight = customPage.PageHeight;
                _canvas.MinWidth = customPage.PageWidth;
                // Children are cleared without releasing their names. BindControl unregisters any
                // name it finds already present before registering the new control.
                _canvas.Children.Clear();
                var iterator = customPage.Controls.GetEnumerator();
                while (iterator.MoveNext())
                {
                    var control = (CustomControl) iterator.Current;
                    var frameworkElement = ControlsResolver.resolve(control);
                    // Stored positions go through BindControl's bounds check, so an out-of-range
                    // control lands at (0,0).
                    BindControl(frameworkElement, control.Top, control.Left);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        public bool ImportScript(string path)
        {
            try
            {
                // Same setup as CreateEngine: scripts see this manager as "page", plus "dev" and
                // "devManager".
                if (_engine == null)
                {
                    _engine = Python.CreateEngine();
                    _engine.Runtime.IO.RedirectToConsole();
                    _scope = _engine.CreateScope();
                    _scope.SetVariable("page", this);
                    _scope.SetVariable("dev", new CustomDeviceInterface());
                    _scope.SetVariable("devManager",NeoDeviceManager.instance);
                }
                // Unlike ImportProject, the loaded script starts running at once.
                _script = _engine.CreateScriptSourceFromFile(path);
                RunScript();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        public bool ImportProject(string path)
        {
            try
            {
                CustomProject customProject;
                XmlSerializerHelper.Load(out customProject, path);
                // PageHeight/PageWidth are set as well as the canvas, so a later UpdateProperty
                // keeps the loaded size.
                _pageName = customProject.PageName;
                PageHeight = customProject.Page.PageHeight;
                PageWidth = customProject.Page.PageWidth;
                _canvas.MinHeight = customProject.Page.PageHeight;
                _canvas.MinWidth = customProject.Page.PageWidth;
                _canvas.Children.Clear();
                var iterator = customProject.Page.Controls.GetEnumerator();
                while (iterator.MoveNext())
                {
                    var control = (CustomControl) iterator.Current;
                    var frameworkElement = ControlsResolver.resolve(control);
                    BindControl(frameworkElement, control.Top, control.Left);
                }
                // A project with no script returns here, leaving any previously held script in
                // place. A present script is stored but not run.
                if (customProject.Script == null) return true;
                if (_engine == null) CreateEngine();
                _script = _engine.CreateScriptSourceFromString(customProject.Script);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        public bool ExportProject(string path)
        {
            try
            {
                var CustomPage = new CustomPage();
                var iterator = _canvas.Children.GetEnumerator();
                while (iterator.MoveNext())
                {
                    var frameworkElement = (FrameworkElement) iterator.Current;
                    CustomPage.addControl(ControlsResolver.frameworkElement2CustomControl(frameworkElement));
                }
                CustomPage.PageHeight = (int) _canvas.MinHeight;
                CustomPage.PageWidth = (int) _canvas.MinWidth;
                var CustomProject = new CustomProject();
                CustomProject.PageName = _pageName;
                CustomProject.Page = CustomPage;
                // The script text is stored only when one has been set; ImportProject treats a
                // missing script as none.
                if (_script != null)
                {
                    CustomProject.Script = _script.GetCode();
                }
                XmlSerializerHelper.Save<CustomProject>(CustomProject, path, false);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        public bool SaveScript(string script)
        {
            if (_engine == null)
            {
                CreateEngine();
            }
            // Only wraps the text; nothing is parsed or run here, so the result is always true.
            _script = _engine.CreateScriptSourceFromString(script);
            return true;
        }

        public void RunScript(string script)
        {
            SaveScript(script);
            RunScript();
        }

        public void StopScript()
        {
            if (_scriptRun != null)
            {
                // Thread.Abort is used; the thread is not otherwise told to stop.
                _scriptRun.Abort();
            }
        }

        public void RunScript()
        {
            // Does nothing until both a scope and a script exist. Any running script thread is
            // aborted before a new one is made.
            if (_scope != null && _script != null)
            {
                if (_scriptRun != null)
                {
                    _scriptRun.Abort();
                }
                _scriptRun = new Thread(() =>
                {
                    try
                    {
                        // Runs in the shared scope, so names a previous run defined remain visible
                        // to this one. Errors are shown from the worker thread.
                        _script.Execute(_scope);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "Run Script Error");
                    }
                });
                while (_scriptRun.IsAlive);
                _scriptRun.Start();
            }
        }

        private void CreateEngine()
        {
            _engine = Python.CreateEngine();
            _engine.Runtime.IO.RedirectToConsole();
            _scope = _engine.CreateScope();
            _scope.SetVariable("page", this);
            _scope.SetVariable("dev", new CustomDeviceInterface());
            _scope.SetVariable("devManager", NeoDeviceManager.instance);
        }

        public void SwitchEditing()
        {
            var iterator = _canvas.Children.GetEnumerator();
            while (iterator.MoveNext())
            {
                ((FrameworkElement) iterator.Current).Cursor = _isEditing
                    ? Cursors.Cross
                    : ControlsResolver.DefaultCursorDic[iterator.Current.GetType()];
            }
            _propertyWindow.SwitchEditing(_isEditing);
        }

        public void OpenPageInfoWindow()
        {
            if (_pageInfoWindow == null)
            {
                _pageInfoWindow = new CustomPageInfoWindow(this);
            }
            // Same close-and-recreate pattern as the property window; the fresh window is filled
            // with the current script text and page name.
            if (!_pageInfoWindow.IsVisible)
            {
                _pageInfoWindow.Close();
                _pageInfoWindow=new CustomPageInfoWindow(this);
                if (_script != null)
                {
                    _pageInfoWindow.Script = _script.GetCode();
                }
                _pageInfoWindow.PageName = _pageName;
                _pageInfoWindow.Show();
            }
            else
            {
                _pageInfoWindow.Activate();
                _pageInfoWindow.WindowState=WindowState.Normal;
            }
        }

        public void UpdateProperty()
        {
            // TabItem must be set before this is called.
            TabItem.Header = _pageName;
            _canvas.MinHeight = PageHeight;
            _canvas.MinWidth = PageWidth;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void PropertyChange(string propertyName)
        {
            // Copying to a local keeps a handler removed between the null check and the call from
            // causing a null dereference.
            var handler = PropertyChanged;
            if(handler!=null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void BindClick(string name, Action func)
        {
            // Scripts call this from their worker thread, so the lookup and wiring run on the UI
            // dispatcher. A name that is not a Button is ignored.
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name) as FrameworkElement;
                if (!(control is Button)) return;
                RoutedEventHandler handler=((sender, e) =>
                {
                    e.Handled = true;
                    // Clicks are ignored while editing. Otherwise each click runs func on its own
                    // new thread, so a long script function does not freeze the UI and overlapping
                    // clicks run concurrently.
                    if (!_isEditing)
                    {
                        var thread = new Thread(() =>
                        {
                            try
                            {
                                func();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                            }
                        });
                        thread.Start();
                    }
                });
                // Rebinding a name detaches the earlier handler first, so only the latest func
                // runs per click.
                if (_buttonClickHandlers.ContainsKey(name))
                {
                    (control as Button).Click -= _buttonClickHandlers[name];
                    _buttonClickHandlers[name] = handler;
                }
                else
                {
                    _buttonClickHandlers.Add(name,handler);
                }
                (control as Button).Click += handler;
            }));
        }

        public void BindCheck(string name, Action func)
        {
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name) as FrameworkElement;
                if (!(control is ToggleButton)) return;
                RoutedEventHandler handler=((sender, e) =>
                {
                    e.Handled = true;
                    // On each Checked event a new thread repeats func while the toggle stays
                    // checked, reading IsChecked through the dispatcher. The read comes before the
                    // call, so func runs once more after the read that sees it unchecked.
                    if (!_isEditing)
                    {
                        var thread = new Thread(() =>
                        {
                            try
                            {
                                var isChecked = true;
                                while (isChecked)
                                {
                                    _dispatcher.Invoke(new Action(() =>
                                    {
                                        isChecked = (control as ToggleButton).IsChecked.Value;
                                    }));
                                    func();
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                            }
                        });
                        thread.Start();
                    }
                });
                // As in BindClick, a second binding for the same name replaces the first.
                if (_checkHandlers.ContainsKey(name))
                {
                    (control as ToggleButton).Checked -= _checkHandlers[name];
                    _checkHandlers[name] = handler;
                }
                else
                {
                    _checkHandlers.Add(name, handler);
                }
                (control as ToggleButton).Checked += _checkHandlers[name];
            }));
        }

        public string GetText(string name)
        {
            var text = "";
            // Invoke blocks until the UI thread has read the value. A missing name or a
            // non-TextBox gives an empty string.
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is TextBox)
                {
                    text = (control as TextBox).Text;
                }
            }));
            return text;
        }

        public void SetText(string name, string text)
        {
            // BeginInvoke queues the change and returns before the text is actually set.
            _dispatcher.BeginInvoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is TextBox)
                {
                    (control as TextBox).Text = text;
                }
            }));
        }

        public void SetColor(string name, string color)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is Indicator)
                {
                    try
                    {
                        (control as Indicator).Color = (Color)ColorConverter.ConvertFromString(color);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                    }
                }
            }));
        }

        public string GetSelected(string name)
        {
            var selected = "";
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is ComboBox)
                {
                    // Only ComboBoxItem entries are read; no selection, or an item of another
                    // type, leaves the result empty.
                    var item = (control as ComboBox).SelectedItem as ComboBoxItem;
                    if (item != null) selected = item.Content.ToString();
                }
            }));
            return selected;
        }

        public void SetChecked(string name, bool isChecked)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is ToggleButton)
                {
                    (control as ToggleButton).IsChecked = isChecked;
                }
            }));
        }

        public void SetSelected(string name, string selected)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is ComboBox)
                {
                    var comboBox = control as ComboBox;
                    // Selects the first item whose Content equals the string; with no match the
                    // selection is left as it was.
                    for (int i = 0; i < comboBox.Items.Count; i++)
                    {
                        if ((comboBox.Items[i] as ComboBoxItem).Content.Equals(selected))
                        {
                            comboBox.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }));
        }

        public void SetContent(string name, string content)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                // Indicator is a ContentControl but is excluded, so its content is not replaced by
                // text.
                if (control is ContentControl && !(control is Indicator))
                {
                    (control as ContentControl).Content = content;
                }
            }));
        }

        public bool GetChecked(string name)
        {
            var isChecked = false;
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is ToggleButton)
                {
                    isChecked = (control as ToggleButton).IsChecked.Value;
                }
            }));
            return isChecked;
        }

        public double GetBarValue(string name)
        {
            // -1 is returned when the name is missing or is not a ProgressBar.
            var value = -1.0;
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is ProgressBar)
                {
                    value = (control as ProgressBar).Value;
                }
            }));
            return value;
        }

        public void SetBarValue(string name,double value)
        {
            // Unlike the other setters, this uses Invoke and waits until the value is applied.
            _dispatcher.Invoke(new Action(() =>
            {
                var control = _canvas.FindName(name);
                if (control is ProgressBar)
                {
                    (control as ProgressBar).Value = value;
                }
            }));
        }
    }
}
