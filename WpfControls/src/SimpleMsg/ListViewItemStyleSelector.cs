/*
 * Gives ListView rows alternating backgrounds by building a new style for each container as it is
 * styled: even positions get AliceBlue and odd positions get White.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WpfControls.SimpleMsg
{
    public class ListViewItemStyleSelector : StyleSelector
    {
        //索引高亮
        Dictionary<ListViewItem, List<Storyboard>> storyboards = new Dictionary<ListViewItem, List<Storyboard>>();
        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            System.Windows.Style style = new System.Windows.Style();
            style.TargetType = typeof(ListViewItem);
            System.Windows.Setter setter = new System.Windows.Setter();
            setter.Property = ListViewItem.BackgroundProperty;

            ListView lv = ItemsControl.ItemsControlFromItemContainer(container) as ListView;
            // The index is the container's position in its owning ListView, so index 0 is
            // AliceBlue and index 1 is White; the container must belong to a ListView.
            int index = lv.ItemContainerGenerator.IndexFromContainer(container);
            if (index % 2 == 0)
                setter.Value = Brushes.AliceBlue;
            else
                setter.Value = Brushes.White;
            style.Setters.Add(setter);

            return style;
        }
    }
}
