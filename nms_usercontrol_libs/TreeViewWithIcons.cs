/*
 * A WPF tree node whose header is a horizontal panel with an icon followed by a text label. The
 * Icon and HeaderText properties write straight into those two inner controls. It also carries
 * four plain integer values for callers and a typed Children list. That list is separate from the
 * ItemsControl Items collection, so adding to it alone adds no visible child nodes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace nms_usercontrol_libs
{
    public class TreeViewWithIcons : TreeViewItem
    {
        /// <summary>
        /// The image is kept here as well as on the Image control, so the selection handlers can
        /// reapply it.
        /// </summary>
        private ImageSource iconSource;
        /// <summary>
        /// Both controls are created once in the constructor. Icon, HeaderText and the selection
        /// overrides rely on them being non-null from then on.
        /// </summary>
        private TextBlock textBlock = null;
        private Image icon = null;

        /// <summary>
        /// These four values have no validation or change notification and default to 0 until set.
        /// </summary>
        private int id;
        private int nodeType;
        private int nodeId;
        private int nodeStatus;
        public TreeViewWithIcons() : base()
        {
            // A horizontal panel holding the icon and the text.
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            this.Header = panel;

            // Create and add the image.
            icon = new Image();
            icon.VerticalAlignment = VerticalAlignment.Center;
            icon.Margin = new Thickness(0, 0, 4, 0);
            // iconSource is still null at this point, so the icon stays empty until Icon is
            // assigned.
            icon.Source = iconSource;
            panel.Children.Add(icon);

            // Create and add the text.
            textBlock = new TextBlock();
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            panel.Children.Add(textBlock);

            // Create a list to contain children.
            this.Children = new List<TreeViewWithIcons>();
        }

        /// <summary>
        /// The constructor starts this list empty, but the public setter lets callers replace it,
        /// including with null.
        /// </summary>
        public List<TreeViewWithIcons> Children { get; set; }

        public ImageSource Icon
        {
            get
            {
                return (iconSource);
            }

            set
            {
                iconSource = value;

                // Refresh the image.
                icon.Source = iconSource;
            }
        }

        /// <summary>
        /// There is no backing field, so the text exists only inside the TextBlock.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return (textBlock.Text);
            }

            set
            {
                textBlock.Text = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int NodeType
        {
            get
            {
                return nodeType;
            }
            set
            {
                nodeType = value;
            }
        }

        public int NodeId
        {
            get
            {
                return nodeId;
            }
            set
            {
                nodeId = value;
            }
        }

        public int NodeStatus
        {
            get
            {
                return nodeStatus;
            }
            set
            {
                nodeStatus = value;
            }
        }
        protected override void OnUnselected(RoutedEventArgs args)
        {
            base.OnUnselected(args);
            // Preserve the correct image even on unselect.
            icon.Source = iconSource;
        }

        protected override void OnSelected(RoutedEventArgs args)
        {
            // The base handler runs first, then the stored image is reassigned over the icon.
            base.OnSelected(args);
            // Preserve the correct image even on select.
            icon.Source = iconSource;
        }
    }
}
