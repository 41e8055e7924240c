/*
 * Shows DedevicChd nodes in a tree with checkboxes and a context menu, and reports node clicks to
 * its parent elements through the bubbling PortDeEdit routed event. Setting ItemsSourceData binds
 * the collection to portTree. The menu handlers then change that model (check, expand, add,
 * delete, rename) and use its methods to carry the change to child nodes. The mouse handlers first
 * focus the TreeViewItem under the pointer and then raise PortDeEdit with the selected node in
 * CaseDetail. Each handler passes on a different node type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfControls.Themes;

namespace WpfControls.SimpleMsg
{
	/// <summary>
	/// PortWind_TreeControl.xaml 的交互逻辑
	/// </summary>
	public partial class PortWind_TreeControl : UserControl
	{

		public PortWind_TreeControl()
		{
			InitializeComponent();
		}

		//该项目用到的自定义路由事件
		public static readonly RoutedEvent TestCaseEditRoutedEvent =
				 EventManager.RegisterRoutedEvent("PortDeEdit", RoutingStrategy.Bubble, typeof(EventHandler<PortDeEditRoutedEventArgs>), typeof(PortWind_TreeControl));

		//注册事件处理程序
		public event RoutedEventHandler PortDeEdit
		{
			add { this.AddHandler(TestCaseEditRoutedEvent, value); }
			remove { this.RemoveHandler(TestCaseEditRoutedEvent, value); }
		}

		/// <summary>
		/// Holds the node last sent by the double-click, right-click and left-click handlers;
		/// reflashTreaCaseDetail leaves it unchanged.
		/// </summary>
		DedevicChd tmp = new DedevicChd();
		//itemsource的数据
		private System.Collections.ObjectModel.ObservableCollection<DedevicChd> _itemsSourceData = null;
		public System.Collections.ObjectModel.ObservableCollection<DedevicChd> ItemsSourceData
		{
			get { return _itemsSourceData; }
			// The menu handlers loop over portTree.ItemsSource, so this must be set before they
			// run; with null the loop throws.
			set { _itemsSourceData = value; this.portTree.ItemsSource = _itemsSourceData; }
		}
		//得到所有选中的对象，忽略关系
		public System.Collections.ObjectModel.ObservableCollection<DedevicChd> CheckedItemsIgnoreRelation()
		{
			// ItemsSourceData must be set first, because the recursion loops over the list
			// directly.
			return GetCheckedItemsIgnoreRelation(_itemsSourceData);
		}


		//获得选中的对象，递归获得
		private System.Collections.ObjectModel.ObservableCollection<DedevicChd> GetCheckedItemsIgnoreRelation(System.Collections.ObjectModel.ObservableCollection<DedevicChd> list)
		{
			// Depth-first, each node comes before its descendants. A checked child is collected
			// even when its parent is not; for example, unchecked root, checked A and checked
			// grandchild B give [A, B].
			System.Collections.ObjectModel.ObservableCollection<DedevicChd> checkedItems = new System.Collections.ObjectModel.ObservableCollection<DedevicChd>();
			foreach (var item in list)
			{
				if (item.IsChecked)
				{
					checkedItems.Add(item);
				}
				var childChecked = GetCheckedItemsIgnoreRelation(item.Children);
				foreach (var cItem in childChecked)
				{
					checkedItems.Add(cItem);
				}
			}
			return checkedItems;
		}

		//双击传递给上层主体
		private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double-click raises the event only for device nodes.
			if (this.portTree.SelectedItem != null)
			{
				DedevicChd model = (DedevicChd)this.portTree.SelectedItem;
				if (model.NodeType == WpfClassLibrary.DataModel.TreeNodeType.device)
				{
					tmp = (DedevicChd)this.portTree.SelectedItem;
					PortDeEditRoutedEventArgs args = new PortDeEditRoutedEventArgs(TestCaseEditRoutedEvent, this);
					args.CaseDetail = model;
					this.RaiseEvent(args);
				}
			}
		}

		//刷新数据使用
		public void reflashTreaCaseDetail()
		{
			try
			{
				if (this.portTree.SelectedItem != null)
				{
					DedevicChd model = (DedevicChd)this.portTree.SelectedItem;
					// Raises the event again for the selected Item node without updating tmp; an
					// exception is recorded and then thrown again.
					if (model.NodeType == WpfClassLibrary.DataModel.TreeNodeType.Item)
					{
						PortDeEditRoutedEventArgs args = new PortDeEditRoutedEventArgs(TestCaseEditRoutedEvent, this);
						args.CaseDetail = model;
						this.RaiseEvent(args);
					}
				}
			}
			catch (Exception e)
			{
				ExceptionRecords.ExceptionRecord.RecordException(e);
				throw e;
			}

		}

		// 右键点击选中节点
		private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Focusing a TreeViewItem selects it, so right-clicking first selects the node
				// under the pointer, and SelectedItem below refers to that node.
				TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
				if (treeViewItem != null)
				{
					treeViewItem.Focus();
				}

				if (this.portTree.SelectedItem != null)
				{
					DedevicChd model = (DedevicChd)this.portTree.SelectedItem;
					// Right-click passes on only Item nodes; left-click passes on every node that
					// is not a device.
					if (model.NodeType == WpfClassLibrary.DataModel.TreeNodeType.Item)
					{
						tmp = (DedevicChd)this.portTree.SelectedItem;
						PortDeEditRoutedEventArgs args = new PortDeEditRoutedEventArgs(TestCaseEditRoutedEvent, this);
						args.CaseDetail = model;
						this.RaiseEvent(args);
					}
				}
			}
			catch (Exception ec)
			{
				ExceptionRecords.ExceptionRecord.RecordException(ec);
				throw ec;
			}
		}

		// 左键击选中节点
		private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
				if (treeViewItem != null)
				{
					treeViewItem.Focus();
				}

				if (this.portTree.SelectedItem != null)
				{
					DedevicChd model = (DedevicChd)this.portTree.SelectedItem;
					if (model.NodeType != WpfClassLibrary.DataModel.TreeNodeType.device)
					{
						tmp = (DedevicChd)this.portTree.SelectedItem;
						PortDeEditRoutedEventArgs args = new PortDeEditRoutedEventArgs(TestCaseEditRoutedEvent, this);
						args.CaseDetail = model;
						this.RaiseEvent(args);
					}
				}
			}
			catch (Exception ec)
			{
				ExceptionRecords.ExceptionRecord.RecordException(ec);
				throw ec;
			}
		}


		static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
		{
			// The comparison is on the exact type, so subclasses of T do not match. The result is
			// null when no ancestor matches.
			while (source != null && source.GetType() != typeof(T))
				source = System.Windows.Media.VisualTreeHelper.GetParent(source);

			return source;
		}

		//右击菜单  全选自己和儿子
		private void menuSelectAllChild_Click(object sender, RoutedEventArgs e)
		{
			if (this.portTree.SelectedItem != null)
			{
				DedevicChd model = (DedevicChd)this.portTree.SelectedItem;

				model.IsChecked = true;
				// Checks the selected node and then every descendant through the model.
				model.SetChildrenChecked(true);
			}
		}

		//右击菜单  全部展开
		private void menuExpandAll_Click(object sender, RoutedEventArgs e)
		{
			// Each root is expanded, and SetChildrenExpanded carries the change down to its
			// descendants.
			foreach (var item in this.portTree.ItemsSource)
			{
				DedevicChd model = item as DedevicChd;
				model.IsExpanded = true;
				model.SetChildrenExpanded(true);
			}
		}
		//右击菜单 全部收起
		private void menuUnExpandAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (var item in this.portTree.ItemsSource)
			{
				DedevicChd model = item as DedevicChd;
				model.IsExpanded = false;
				model.SetChildrenExpanded(false);
			}
		}
		//右击菜单 全部选中
		private void menuSelectAll_Click(object sender, RoutedEventArgs e)
		{
			// Checks every root and all of its descendants; the next handler does the reverse.
			foreach (var item in this.portTree.ItemsSource)
			{
				DedevicChd model = item as DedevicChd;
				model.IsChecked = true;
				model.SetChildrenChecked(true);
			}
		}
		//右击菜单 全部取消
		private void menuUnSelectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (var item in this.portTree.ItemsSource)
			{
				DedevicChd model = item as DedevicChd;
				model.IsChecked = false;
				model.SetChildrenChecked(false);
			}
		}

		#region
		private void menuAdd_Click(object sender, RoutedEventArgs e)
		{
			if (this.portTree.SelectedItem != null)
			{
				DedevicChd pModel = (DedevicChd)this.portTree.SelectedItem;
				
				// The new name is compared only with the direct children of the selected node,
				// case-sensitively. Unlike rename, an empty name is not refused here.
				WpfControls.Themes.WindowRename windowRename = new WpfControls.Themes.WindowRename("新增节点");
				if (windowRename.ShowDialog() == true)
				{
					DedevicChd nModel = new DedevicChd();

					bool isRepeat = false;
					//检测是否相同
					foreach (DedevicChd item in pModel.Children)
					{
						if (item.Name == windowRename.NodeName)
						{
							isRepeat = true;
						}
					}
					if (isRepeat == false)
					{
						pModel.AddChild(nModel, windowRename.NodeName);
					}
					else
					{
						WpfControls.Themes.FendarenMessageBox.Instance.Show(this, "新增失败，已存在该节点", "确认框", MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
				}
			}
		}
		private void menuDelete_Click(object sender, RoutedEventArgs e)
		{
			if (this.portTree.SelectedItem != null)
			{
				DedevicChd model = (DedevicChd)this.portTree.SelectedItem;
				// Deletion goes through the parent's collection, so the bound tree updates from
				// the model.
				model.Parent.RemoveChild(model);
			}
		}

		private void menuRename_Click(object sender, RoutedEventArgs e)
		{
			if (this.portTree.SelectedItem != null)
			{
				DedevicChd model = (DedevicChd)this.portTree.SelectedItem;
				WpfControls.Themes.WindowRename windowRename = new WpfControls.Themes.WindowRename();
				// An empty name is ignored; any other name is set on the model.
				if (windowRename.ShowDialog() == true && windowRename.NodeName != "")
				{
					model.Name = windowRename.NodeName;
				}
			}
		}

		private void menuCopyAndPaste_Click(object sender, RoutedEventArgs e)
		{
		}
		#endregion

	}
}
