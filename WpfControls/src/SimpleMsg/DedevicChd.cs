/*
 * Holds one node of a checkable, expandable tree as an MVVM Light view model whose attributes let
 * XmlSerializer save and load it, children included. Checking a node cascades through SetIsChecked
 * down to its children, and VerifyCheckState then recomputes each ancestor from its children.
 * Parent is not serialized, so SetParentNode must be run on the root after loading to relink the
 * tree. Opening a Page node copies the LIN, CAN and IIC channel lists from
 * NewPortWindViewMode.instance and picks a default value from each; closing the node clears those
 * values.
 */
using ExceptionRecords;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using WpfClassLibrary.DataModel;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows.Markup;
using WelreTia;
using WpfControls.Themes;
using System.Windows.Controls.Primitives;
using eNetWorkID = WelreTia.EnumDefine.eNetWorkID;
using eLinBaudRateTypes = WelreTia.EnumDefine.eLinBaudRateTypes;
using eCanBaudRateTypes = WelreTia.EnumDefine.eCanBaudRateTypes;
namespace WpfControls.SimpleMsg
{
    public class DedevicChd : ViewModelBase
    {
        private byte _index;
        private TreeNodeType _nodeType;
        private bool _isChecked;
        private bool _isEnabledd;
        private bool _isExpanded;
        private string _name;
        private string _icon;
        private Visibility _iconVisibility;
        private ObservableCollection<DedevicChd> _children;
        private DedevicChd _parent;
        private bool _IsOpen;

        /// <summary>
        /// NodeType is assigned through its setter, but Root leaves IconVisibility alone, so the
        /// Collapsed value set below stands. IsOpen is also set through its setter, so the three
        /// channel values start as "".
        /// </summary>
        public DedevicChd()
        {
            _index = 0;
            _isCHange = false;
            NodeType = TreeNodeType.Root;
            _isEnabledd = true;
            _isChecked = false;
            _isExpanded = false;
            _name = "Start";
            _icon = "/Images/read.png";
            _children = new ObservableCollection<DedevicChd>();
            _iconVisibility = Visibility.Collapsed;
            _parent = null;
            IsOpen = false;
        }

        /// <summary>
        /// Starts as null and is never assigned by any code in this class.
        /// </summary>
        public WelreTia.CurdDevice _cd { get; set; } = null;
        /// <summary>
        /// Parent is XmlIgnore, so a deserialized tree has null parents until this is called on the
        /// root. It walks the tree depth first and points each child at its owner. A node whose
        /// children are null or empty ends that branch.
        /// </summary>
        public static void SetParentNode(DedevicChd aDetail)
        {
            if ((aDetail._children != null) && (aDetail._children.Count() > 0))
            {
                foreach (var tmpChild in aDetail._children)
                {
                    tmpChild.Parent = aDetail;
                    SetParentNode(tmpChild);
                }
            }
        }

        /// <summary>
        /// Set by AddChild to the child count before insertion, cast to byte; in an unchecked
        /// context a count of 256 becomes 0.
        /// </summary>
        [XmlAttribute("Index")]
        public byte Index
        {
            get { return _index; }
            set { _index = value; }
        }

        [XmlAttribute("NodeType")]
        public TreeNodeType NodeType
        {
            get { return _nodeType; }
            // Only Title and Page switch the icon to Visible. No node type ever sets it back to
            // Collapsed.
            set
            {
                _nodeType = value;
                if ((value == TreeNodeType.Title) || (value == TreeNodeType.Page))
                {
                    IconVisibility = Visibility.Visible;
                }
            }
        }

        [XmlAttribute("IsEnable")]
        public bool IsChecked
        {
            get { return _isChecked; }
            // Routes through SetIsChecked with both directions enabled, so children follow this
            // value and the parent is re-verified.
            set
            {
                SetIsChecked(value, true, true);
            }
        }

        [XmlAttribute("IsEnabledd")]
        public bool IsEnabledd
        {
            get { return _isEnabledd; }
            set
            {
                _isEnabledd = value;
                RaisePropertyChanged("IsEnabledd");
            }
        }

        [XmlAttribute("IsExpanded")]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // An unchanged value returns early, so bindings get no redundant notification.
                if (value == _isExpanded)
                    return;

                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public string IsOpenState
        {
            // Returns one of two fixed strings chosen by IsOpen. IsOpen's setter raises the change
            // for this property, since it has no setter of its own.
            get
            {
                if (IsOpen)
                {
                    return "\uea10";
                }
                else
                {
                    return "\uea0f";
                }
            }
        }


        [XmlAttribute("Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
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

        [XmlArray("Children", IsNullable = false)]
        public ObservableCollection<DedevicChd> Children
        {
            get { return _children; }
            set { _children = value; }
        }
        [XmlIgnore]
        public DedevicChd Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        [XmlIgnore]
        public bool IsNotRootNode
        {
            get
            {
                return (_nodeType != TreeNodeType.Root);
            }
        }
        [XmlIgnore]
        public bool IsRootNode
        {
            get
            {
                return (_nodeType == TreeNodeType.Root);
            }
        }
        [XmlIgnore]
        public bool IsChapterNode
        {
            get
            {
                return (_nodeType == TreeNodeType.Chapter);
            }
        }
        [XmlIgnore]
        public string ToolTip
        {
            get
            {
                return string.Format("{0}", Name);
            }
        }

        public bool IsOpen
        {
            get
            {
                return _IsOpen;
            }
            set
            {
                _IsOpen = value;
                // Closing clears all three selected values. The next time the node opens, each
                // list setter then sees "" and falls back to a default.
                if (!value)
                {
                    CanChannleDefintionValue = "";
                    LinChannleDefintionValue = "";
                    IICChannleDefintionValue = "";
                }
                // The lists are assigned after _IsOpen is already true, so each list setter runs
                // its default-selection step. For example, a Page node closed earlier with LIN
                // items {"A","B"} gets LinChannleDefintionValue "B" on reopening.
                if (_IsOpen && NodeType == TreeNodeType.Page)
                {
                    LinChannleDefintionItem = NewPortWindViewMode.instance.LinChannleDefintionItem;
                    CanChannleDefintionItem= NewPortWindViewMode.instance.CanChannleDefintionItem;
                    IICChannleDefintionItem = NewPortWindViewMode.instance.IICChannleDefintionItem;
                }
                RaisePropertyChanged("IsOpen");
                RaisePropertyChanged("IsOpenState");
            }
        }

        /// <summary>
        /// Plain auto-properties: changes to these raise no PropertyChanged, so bindings do not see
        /// later updates.
        /// </summary>
        public eNetWorkID CurLinNetWorkID { get; set; }
        public eNetWorkID CurCanNetWorkID { get; set; }
        public eLinBaudRateTypes CurLinBaudRate { get; set; }
        public eCanBaudRateTypes CurCanBaudRate { get; set; }
        public eCanBaudRateTypes CurCanFDBaudRate { get; set; }
        public bool IsOpenCanRes { get; set; }

        public bool IsReadOnly { get; set; }
        public eTouchChip TouchChipType { get; set; }
        public eTouchAcquireType TouchAcquireType { get; set; }
        private ObservableCollection<string> _LinChannleDefintionItem;
        public ObservableCollection<string> LinChannleDefintionItem
        {
            get
            {
                return _LinChannleDefintionItem;
            }
            set
            {
                _LinChannleDefintionItem = value;
                // Only an open node chooses a default. If the current value is null, empty or
                // missing from the new list, it takes the list's last item. For example, value "C"
                // and items {"A","B"} give "B". An empty list leaves the value unchanged.
                if (IsOpen)
                {
                    if (LinChannleDefintionValue == "" || LinChannleDefintionValue == null || !_LinChannleDefintionItem.Contains(LinChannleDefintionValue))
                    {
                        if (_LinChannleDefintionItem.Count() !=0)
                        {
                            LinChannleDefintionValue = _LinChannleDefintionItem.Last();
                        }
                    }
                }
                RaisePropertyChanged("LinChannleDefintionItem");
            }
        }
        private string _LinChannleDefintionValue;
        public string LinChannleDefintionValue
        {
            get
            {
                return _LinChannleDefintionValue;
            }
            set
            {
                _LinChannleDefintionValue = value;
                RaisePropertyChanged("LinChannleDefintionValue");
            }
        }
        private ObservableCollection<string> _CanChannleDefintionItem;
        public ObservableCollection<string> CanChannleDefintionItem
        {
            get
            {
                return _CanChannleDefintionItem;
            }
            set
            {
                _CanChannleDefintionItem = value;
                if (IsOpen)
                {
                    // Same default rule as the LIN list, applied to the CAN selection.
                    if (CanChannleDefintionValue == "" || CanChannleDefintionValue == null || !_CanChannleDefintionItem.Contains(CanChannleDefintionValue))
                    {
                        if (_CanChannleDefintionItem.Count() != 0)
                        {
                            CanChannleDefintionValue = _CanChannleDefintionItem.Last();
                        }
                    }
                }
                RaisePropertyChanged("CanChannleDefintionItem");
            }
        }
        private string _CanChannleDefintionValue;
        public string CanChannleDefintionValue
        {
            get
            {
                return _CanChannleDefintionValue;
            }
            set
            {
                _CanChannleDefintionValue = value;
                RaisePropertyChanged("CanChannleDefintionValue");
            }
        }
        private ObservableCollection<string> _IICChannleDefintionItem;
        public ObservableCollection<string> IICChannleDefintionItem
        {
            get
            {
                return _IICChannleDefintionItem;
            }
            set
            {
                _IICChannleDefintionItem = value;
                if (IsOpen)
                {
                    // Same default rule as the LIN list, applied to the IIC selection.
                    if (IICChannleDefintionValue == "" || IICChannleDefintionValue == null || !_IICChannleDefintionItem.Contains(IICChannleDefintionValue))
                    {
                        if (_IICChannleDefintionItem.Count() != 0)
                        {
                            IICChannleDefintionValue = _IICChannleDefintionItem.Last();
                        }
                    }
                }
                RaisePropertyChanged("IICChannleDefintionItem");
            }
        }
        private string _IICChannleDefintionValue;
        public string IICChannleDefintionValue
        {
            get
            {
                return _IICChannleDefintionValue;
            }
            set
            {
                _IICChannleDefintionValue = value;
                RaisePropertyChanged("IICChannleDefintionValue");
            }
        }
        private bool _isCHange;
        /// <summary>
        /// Serialized as an attribute and set false by the constructor; the class itself never
        /// changes it afterwards.
        /// </summary>
        [XmlAttribute("isCHange")]
        public bool isCHange
        {
            get { return _isCHange; }
            set { _isCHange = value; }
        }

        /// <summary>
        /// A parent counts as checked when at least one child is checked. The loop stops at the
        /// first checked child, and with no children the result is false.
        /// </summary>
        public void VerifyCheckState()
        {
            bool state = false;
            for (int i = 0; i < this.Children.Count; i++)
            {
                var current = this.Children[i].IsChecked;
                if (current)
                {
                    state = current;
                    break;
                }
            }
            // aUpdateChild is false so the recomputed state is not pushed back down over the
            // children. updateParent is true so the check continues up through each ancestor.
            this.SetIsChecked(state, false, true);
        }
        public void SetIsChecked(bool aValue, bool aUpdateChild, bool updateParent)
        {
            // An equal value returns at once with no notification. Because this compares the
            // requested value, asking a disabled, unchecked node for true passes this test but
            // still stores false.
            if (aValue == _isChecked)
            {
                return;
            }
            // A node with IsEnabledd false always stores false, whatever value was requested.
            _isChecked = !_isEnabledd ? false : aValue;
            if (aUpdateChild)
            {
                foreach (var child in Children)
                {
                    // Children get updateParent false, so this node is not re-verified once per
                    // child in the middle of the loop. Its own parent is handled once below.
                    child.SetIsChecked(_isChecked, true, false);
                }
            }
            // A root node has no Parent, so the upward re-verification ends there.
            if (updateParent && Parent != null)
            {
                _parent.VerifyCheckState();
            }
            RaisePropertyChanged("IsChecked");
        }
        /// <summary>
        /// Sets each descendant through the IsChecked setter, so each one also cascades to its own
        /// children and re-verifies its parent, which raises IsChecked notifications along the way.
        /// </summary>
        public void SetChildrenChecked(bool isChecked)
        {
            foreach (var child in Children)
            {
                child.IsChecked = isChecked;
                child.SetChildrenChecked(isChecked);
            }
        }
        /// <summary>
        /// Walks every descendant depth first. IsExpanded only notifies the nodes whose value
        /// actually changes.
        /// </summary>
        public void SetChildrenExpanded(bool aIsExpanded)
        {
            foreach (var child in Children)
            {
                child.IsExpanded = aIsExpanded;
                child.SetChildrenExpanded(aIsExpanded);
            }
        }

        /// <summary>
        /// Parent is linked before IsChecked is set, so that setter can re-verify this node if the
        /// child's state changes. An empty aChildName keeps the child's existing Name. The child is
        /// appended last, so it is not in Children during that re-verification.
        /// </summary>
        public void AddChild(DedevicChd aChild, string aChildName = "")
        {
            aChild.Parent = this;
            aChild.Index = (byte)Children.Count();
            if (aChildName != "")
            {
                aChild.Name = aChildName;
            }
            aChild.IsChecked = false;
            aChild.IsExpanded = true;
            _children.Add(aChild);
        }
        /// <summary>
        /// The removed node keeps its Parent reference, and the remaining siblings keep their Index
        /// values. This node's checked state is not recomputed.
        /// </summary>
        public void RemoveChild(DedevicChd aChild)
        {
            _children.Remove(aChild);
        }
    }
}
