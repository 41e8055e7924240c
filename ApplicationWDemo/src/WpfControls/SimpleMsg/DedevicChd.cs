/*
 * View model for one node of a tree that can be saved to and loaded from XML. Nodes link through
 * Children, which is serialized, and Parent, which is not, so SetParentNode must be run on the
 * root after loading before check changes can reach ancestors. Check state flows both ways:
 * setting IsChecked pushes the value down to every descendant, then asks the parent to recompute
 * its state from its children, and this repeats up the chain. While IsOpen is true, the Lin, Can
 * and IIC channel lists each keep a valid selection. Closing the node clears those selections.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using WpfClassLibrary.DataModel;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Routed event arguments that carry the tree node an event refers to, through CaseDetail.
    /// </summary>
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

    //本类定义为可序列化的，用于保存到xml文件
    public class DedevicChd : ViewModelBase
    {


        //本子节点在父节点的Children集合中的下标(从0开始)
        private byte _index;

        /// <summary>
        /// AddChild sets this to the child count just before the add, so the first child gets 0.
        /// RemoveChild does not renumber the remaining siblings.
        /// </summary>
        [XmlAttribute("Index")]
        public byte Index
        {
            get { return _index; }
            set { _index = value; }
        }

        //本节点类型，目前是三种：根节点、目录节点、测试用例节点
        private TreeNodeType _nodeType;
        [XmlAttribute("NodeType")]
        public TreeNodeType NodeType
        {
            get { return _nodeType; }
            // Only case and bypass nodes switch the icon on. No other value hides it again, so
            // once visible it stays visible. The setter raises no change notification for
            // NodeType, IsRootNode, IsNotRootNode or IsChapterNode.
            set
            {
                _nodeType = value;
                //只有测试用例节点才显示执行结果图标，其他节点不显示
                if (value == TreeNodeType.CaseNode || value == TreeNodeType.BypassNode)
                {
                    IconVisibility = Visibility.Visible;
                }
            }
        }

        //勾选状态
        private bool _isChecked;
        /// <summary>
        /// Stored under the XML attribute name "IsEnable". Every assignment goes through
        /// SetIsChecked with both downward and upward propagation.
        /// </summary>
        [XmlAttribute("IsEnable")]
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }


        private bool _isEnabledd;
        /// <summary>
        /// When this is false, SetIsChecked forces the node to unchecked. Changing this flag does
        /// not alter the current check state by itself.
        /// </summary>
        [XmlAttribute("IsEnabledd")]
        public bool IsEnabledd
        {
            get { return _isEnabledd; }
            set { _isEnabledd = value; RaisePropertyChanged("IsEnabledd"); }
        }

        //树控件的IsExpanded属性不理论你设置为什么初始状态，是否展开完全受用户控制
        //这里的目的：让子节点保存最近的一次IsExpanded状态，以便在测试执行页面的当前测试树的状态能够和此前的状态一致
        private bool _isExpanded;
        [XmlAttribute("IsExpanded")]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Skips the assignment and the notification when the value is unchanged.
                if (value == _isExpanded)
                {
                    return;
                }
                _isExpanded = value;
                this.RaisePropertyChanged("IsExpanded");
            }
        }


        /// <summary>
        /// Returns one of two glyph strings depending on IsOpen. It has no setter; the IsOpen
        /// setter raises its change notification.
        /// </summary>
        public string IsOpenState {
            get {
                if (IsOpen)
                    return "\uEA10";
                else
                    return "\uEA0F";

            }
        }

        //本节点显示的名称，XML序列化可以不额外为此属性显示设置标记
        private String _name;

        [XmlAttribute("Name")]
        public String Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string _icon;

        [XmlIgnore]
        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        private Visibility _iconVisibility;

        //测试用例的执行结果图标的可见性
        [XmlIgnore]
        public Visibility IconVisibility
        {
            get { return _iconVisibility; }
            set
            {
                _iconVisibility = value;
                RaisePropertyChanged("IconVisibility");
            }
        }

        //本节点的孩子节点集，XML序列化可以不额外为此属性显示设置标记
        private ObservableCollection<DedevicChd> _children;

        /// <summary>
        /// Replacing the collection does not set Parent on the new children and raises no
        /// notification. Call SetParentNode afterwards if ancestor updates are needed.
        /// </summary>
        [XmlArray("Children", IsNullable = false)]
        public ObservableCollection<DedevicChd> Children
        {
            get { return _children; }
            set { _children = value; }
        }


        //本节点的父节点，不必保存到xml文件
        private DedevicChd _parent;

        /// <summary>
        /// Not serialized, so every node loaded from XML has a null Parent until SetParentNode runs
        /// on the root.
        /// </summary>
        [XmlIgnore]
        public DedevicChd Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        [XmlIgnore]
        //根节点的工具栏的启停按钮不可用
        public bool IsNotRootNode
        {
            get { return _nodeType != TreeNodeType.RootNode; }
        }

        [XmlIgnore]
        //根节点的工具栏的启停按钮不可用
        public bool IsRootNode
        {
            get { return _nodeType == TreeNodeType.RootNode; }
        }

        [XmlIgnore]
        //章节节点的工具栏的启停按钮可用
        public bool IsChapterNode
        {
            get { return _nodeType == TreeNodeType.ChapterNode; }
        }

        //生成树节点用的tool tip
        [XmlIgnore]
        public string ToolTip
        {
            // Derived from Name, but no change notification is raised for it when Name changes.
            get {return string.Format("{0}", Name); }
        }

        /// <summary>
        /// 是否打开此树节点的对话框  -- Device
        /// </summary>
        private bool _IsOpen;
        /// <summary>
        /// Closing the node resets all three selected channel values to an empty string, not null.
        /// IsOpenState is notified together with IsOpen.
        /// </summary>
        public bool IsOpen
        {
            get { return _IsOpen; }
            set { _IsOpen = value;
                //是否打开此对话框；
                if(value==false)
                {
                    CanChannleDefintionValue = "";
                    LinChannleDefintionValue = "";
                    IICChannleDefintionValue = "";
                }
                RaisePropertyChanged("IsOpen");
                RaisePropertyChanged("IsOpenState");

            }
        }


        /// <summary>
        /// 当前Lin 网络ID
        /// </summary>
        public Common.eNetWorkID CurLinNetWorkID { get; set; }

        /// <summary>
        /// 当前Can 网络ID
        /// </summary>
        public Common.eNetWorkID CurCanNetWorkID { get; set; }

        /// <summary>
        /// 当前的Lin 波特率
        /// </summary>
        public Common.eLinBaudRateTypes CurLinBaudRate { get; set; }

        /// <summary>
        /// 当前的 Can波特率
        /// </summary>
        public Common.eCanBaudRateTypes CurCanBaudRate { get; set; }
        /// <summary>
        /// 当前的CanFD波特率
        /// </summary>
        public Common.eCanBaudRateTypes CurCanFDBaudRate { get; set; }

        /// <summary>
        /// 是否打开Can 服务结点
        /// </summary>
        public bool IsOpenCanRes { get; set; }


        private ObservableCollection<String> _LinChannleDefintionItem;
        public ObservableCollection<String> LinChannleDefintionItem
        {
            get { return _LinChannleDefintionItem; }
            // While the node is open, a missing selection is replaced by the list's last entry. A
            // selection counts as missing if it is null, empty, or not in the new list. For
            // example, selection "B" with new list {"A","C"} becomes "C". An empty list leaves the
            // selection as it was, and a closed node keeps its selection untouched.
            set { _LinChannleDefintionItem = value;
               
                if (IsOpen)
                    if (LinChannleDefintionValue == "" || LinChannleDefintionValue == null || !_LinChannleDefintionItem.Contains(LinChannleDefintionValue))
                    {
                        if (_LinChannleDefintionItem.Count() != 0)
                            LinChannleDefintionValue = _LinChannleDefintionItem.Last();
                    }
                RaisePropertyChanged("LinChannleDefintionItem");
            }
        }

        private String _LinChannleDefintionValue;
        public String LinChannleDefintionValue
        {
            get { return _LinChannleDefintionValue; }
            set
            {
                _LinChannleDefintionValue = value;
                RaisePropertyChanged("LinChannleDefintionValue");
            }
        }





        private ObservableCollection<String> _CanChannleDefintionItem;
        public ObservableCollection<String> CanChannleDefintionItem
        {
            get { return _CanChannleDefintionItem; }
            set
            {
                // Same selection rule as the Lin list: while open, a null, empty or absent value
                // becomes the last entry, and an empty list changes nothing.
                _CanChannleDefintionItem = value;
                
                if (IsOpen)
                    if (CanChannleDefintionValue == "" ||  CanChannleDefintionValue == null || !_CanChannleDefintionItem.Contains(CanChannleDefintionValue))
                    {
                        if (_CanChannleDefintionItem.Count() != 0)
                            CanChannleDefintionValue = _CanChannleDefintionItem.Last();
                    }
                RaisePropertyChanged("CanChannleDefintionItem");
            }
        }

        private String _CanChannleDefintionValue;
        public String CanChannleDefintionValue
        {
            get { return _CanChannleDefintionValue; }
            set
            {
                _CanChannleDefintionValue = value;
                RaisePropertyChanged("CanChannleDefintionValue");
            }
        }

        private ObservableCollection<String> _IICChannleDefintionItem;
        public ObservableCollection<String> IICChannleDefintionItem
        {
            get { return _IICChannleDefintionItem; }
            set
            {
                // Same selection rule as the Lin and Can lists, applied to the IIC channel values.
                _IICChannleDefintionItem = value;

                if (IsOpen)
                    if (IICChannleDefintionValue == "" || IICChannleDefintionValue == null || !_IICChannleDefintionItem.Contains(IICChannleDefintionValue))
                    {
                        if (_IICChannleDefintionItem.Count() != 0)
                            IICChannleDefintionValue = _IICChannleDefintionItem.Last();
                    }
                RaisePropertyChanged("IICChannleDefintionItem");
            }
        }

        private String _IICChannleDefintionValue;
        public String IICChannleDefintionValue
        {
            get { return _IICChannleDefintionValue; }
            set
            {
                _IICChannleDefintionValue = value;
                RaisePropertyChanged("IICChannleDefintionValue");
            }
        }




        //1. 构造函数
        public DedevicChd()
        {
            _index = 0;
            _isCHange = false;
            // Assigned through the property, but a root node does not make the icon visible, and
            // the field is set to Collapsed again below.
            NodeType = TreeNodeType.RootNode;
            _isEnabledd = true;
            _isChecked = false;
            _isExpanded = false;
            _name = "Start";
            _icon = @"/Images/read.png";
            _children = new ObservableCollection<DedevicChd>();
            _iconVisibility = Visibility.Collapsed;
            _parent = null;
            // Going through the IsOpen setter clears the three channel values to empty strings and
            // raises notifications. Channel selections therefore start as "" rather than null.
            IsOpen = false;
        }


        //2. 静态方法：设置根节点的子孙节点的父节点
        public static void SetParentNode(DedevicChd aDetail)
        {
            // Depth-first walk that points each descendant's Parent at its containing node. The
            // root's own Parent is left unchanged.
            if (aDetail._children != null && aDetail._children.Count() > 0)
            {
                foreach (DedevicChd childDetail in aDetail._children)
                {
                    childDetail.Parent = aDetail;
                    SetParentNode(childDetail);
                }
            }
        }


        //3. 工具函数：验证并设置父节点的「勾选状态」
        //   只要发现其子节点有一个勾选了，父节点就应该勾选之
        public void VerifyCheckState()
        {
            // A node with no children, or whose children are all unchecked, ends up unchecked.
            bool checkState = false;
            for (int i = 0; i < Children.Count; ++i)
            {
                bool childChecked = Children[i].IsChecked;
                if (childChecked)
                {
                    checkState = childChecked;
                    break;
                }
            }
            // Does not push the result back down, so siblings of a checked child stay unchecked.
            // It does continue upward, so each ancestor is recomputed in turn. For example,
            // checking one leaf checks its parent, then the grandparent, up to the root.
            SetIsChecked(checkState, false, true);
        }

        public void SetIsChecked(bool aValue, bool aUpdateChild, bool updateParent)
        {
            // An unchanged request stops here, which also ends any downward or upward propagation
            // at this node.
            if (aValue == _isChecked)
            {
                return;
            }

            // A disabled node always ends unchecked, even when asked to check. Its children then
            // receive false as well.
            _isChecked = !_isEnabledd ? false : aValue;
            if (aUpdateChild)
            {
                foreach (var child in Children)
                {
                    // Children are updated without parent verification. The parent is re-verified
                    // once, by the node that started the change, instead of once per child.
                    child.SetIsChecked(_isChecked, true, false);
                }
            }

            if (updateParent && Parent != null)
            {
                _parent.VerifyCheckState();
            }

            RaisePropertyChanged("IsChecked");
        }

        //递归设置所有孙子节点「勾选状态」
        public void SetChildrenChecked(bool isChecked)
        {
            foreach (DedevicChd detail in Children)
            {
                // The setter already cascades to this child's descendants and re-verifies the
                // ancestors. The recursive call then visits each descendant again with the same
                // value.
                detail.IsChecked = isChecked;
                detail.SetChildrenChecked(isChecked);
            }
        }

        //递归设置所有孙子节点「展开状态」
        public void SetChildrenExpanded(bool aIsExpanded)
        {
            foreach (DedevicChd detail in Children)
            {
                // Assigned through the property, so only nodes whose state actually changes raise
                // a notification.
                detail.IsExpanded = aIsExpanded;
                detail.SetChildrenExpanded(aIsExpanded);
            }
        }

        //增加子节点
        public void AddChild(DedevicChd aChild, string aChildName = "")
        {
            // Parent is set before IsChecked below, so if that assignment changes the child's
            // state, this node's check state is recomputed.
            aChild.Parent = this;
            aChild.Index =(byte)Children.Count();
            // An empty name keeps whatever Name the child already has.
            if (aChildName != "")
                aChild.Name = aChildName;
            aChild.IsChecked = false;
            aChild.IsExpanded = true;
            _children.Add(aChild);
        }

        public void RemoveChild(DedevicChd aChild)
        {
            // Only detaches the child from the collection. Its Parent, the siblings' Index values
            // and this node's check state are not updated.
            _children.Remove(aChild);
        }


        /// <summary>
        /// 是否更新(修改过Node子节点配置信息---行为数据回退,当鼠标点击其他Node时使用.)
        /// </summary>
        private bool _isCHange;
        /// <summary>
        /// Serialized flag with no change notification. The constructor starts it at false, and
        /// nothing in this class changes it.
        /// </summary>
        [XmlAttribute("isCHange")]
        public bool isCHange
        {
            get { return _isCHange; }
            set { _isCHange = value; }
        }
        
    }
}
