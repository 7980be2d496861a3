/*
 * Presents one INode as a hoverable entry with a name, an image, a status line and an editable
 * label, plus an inline menu and a right-click menu that share the same node. When the DataContext
 * changes, the control releases the previous node, wires both menus and subscribes to the new
 * node's PropertyChanged. A ProcessingState change rebuilds the status line on the application
 * dispatcher, and any other property name is re-raised as this control's own PropertyChanged.
 * Hovering sets IsActive and rebuilds the status line, and Dragging keeps the control active when
 * the pointer leaves. The label box records in its Tag whether its text equals StandardLabel, and
 * the add/remove-label menu action reads that tag to decide between editing the label and clearing
 * it.
 */
using BusinessLogic;
using BusinessLogic.Interfaces;
using Localization;
using log4net;
using Sentry;
using Settings.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static log4net.Appender.RollingFileAppender;
using Application = System.Windows.Application;
using ListBox = System.Windows.Controls.ListBox;
using Control = System.Windows.Controls.Control;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using Styles = FenleNexStyles.UIDefines;

namespace FenleNex.Controls
{
    public partial class NodeEntity : INotifyPropertyChanged
    {
        /// <summary>
        /// Logger named after the declaring type, resolved once through reflection.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// True from the moment the label box gains keyboard focus until it loses it.
        /// </summary>
        public bool Editing;
        /// <summary>
        /// Read only by OnMouseLeave here: while true, leaving the control keeps IsActive set.
        /// </summary>
        public bool Dragging;

        private bool m_IsActive;
        private bool m_EllipsisVisible;
        private string m_NodeInfo;
        private string m_NodeName;

        #region Constructor
        public NodeEntity()
        {
            InitializeComponent();

            // NodeName stays null until a DataContext that is an INode arrives through this
            // handler.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(NodeEntity_DataContextChanged);
            IsActive = false;
        }
        /// <summary>
        /// Assumes the new DataContext is an INode that also implements INotifyPropertyChanged;
        /// anything else, such as null or the disconnected item a removed node leaves, is skipped.
        /// The previous node is let go first. Both menus get the same node and route their
        /// add/remove-label clicks to one handler, subscribed once.
        /// </summary>
        protected virtual void NodeEntity_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old node is released before the type check, so a node replaced by null or by a
            // non-node item still stops sending events to this control.
            if (e.OldValue is INotifyPropertyChanged oldNode) oldNode.PropertyChanged -= Node_PropertyChanged;
            if (!(DataContext is INode)) return;

            INode node = this.DataContext as INode;
           
            this.NodeEntityMenu.DataContext = node;
            // Removing before adding keeps exactly one subscription across repeated DataContext
            // changes; removing a handler that was never added does nothing.
            this.NodeEntityMenu.AddRemoveNodeLabelClicked -= NodeEntityMenu_AddRemoveNodeLabelClicked;
            this.NodeEntityMenu.AddRemoveNodeLabelClicked += new EventHandler(NodeEntityMenu_AddRemoveNodeLabelClicked);
            // Handling MouseMove on the menu keeps it from reaching the ordinary MouseMove
            // handlers of this control and its ancestors.
            this.NodeEntityMenu.MouseMove -= this.NodeEntityMenu_MouseMove;
            this.NodeEntityMenu.MouseMove += this.NodeEntityMenu_MouseMove;

            // Collapses the right-click copy's menu and border to zero size, so only its popup
            // submenu shows when ShowMenu opens it.
            NodeEntityMenuRightClick.SetAsContextMenu();
            NodeEntityMenuRightClick.DataContext = node;
            NodeEntityMenuRightClick.AddRemoveNodeLabelClicked -= NodeEntityMenu_AddRemoveNodeLabelClicked;
            NodeEntityMenuRightClick.AddRemoveNodeLabelClicked += new EventHandler(NodeEntityMenu_AddRemoveNodeLabelClicked);
            NodeEntityMenuRightClick.MouseMove -= this.NodeEntityMenu_MouseMove;
            NodeEntityMenuRightClick.MouseMove += this.NodeEntityMenu_MouseMove;


            // Subscribed after the old node was released at the top, so only the current node
            // drives updates.
            node.PropertyChanged += Node_PropertyChanged;
            // The displayed name is the node's StandardLabel, not its Label.
            NodeName = node.StandardLabel;
            SetNodeInfo(IsActive);
        }

        private void NodeEntityMenu_AddRemoveNodeLabelClicked(object sender, EventArgs e)
        {
            // Tag is "Default" when the box text matches StandardLabel. An unset Tag converts to
            // an empty string and falls to the else branch, which clears the label.
            if (Convert.ToString(NodeLabel.Tag) == "Default")
            {
                // Focusing and selecting all lets the user type a custom label straight over the
                // default text.
                NodeLabel.Focus();
                NodeLabel.SelectAll();
            }
            else
            {
                (this.DataContext as INode).Label = string.Empty;
            }
  
        }
        /// <summary>
        /// Marks the menu's mouse moves handled; see the subscriptions in
        /// NodeEntity_DataContextChanged.
        /// </summary>
        private void NodeEntityMenu_MouseMove(object sender, MouseEventArgs e)
        {
             e.Handled = true;
        }

        #endregion

        #region Protected methods
        protected void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == null) return;

            if (e.PropertyName == nameof(INode.ProcessingState))
            {
                // Queued with BeginInvoke on the application dispatcher rather than run inline; if
                // Application.Current is null, the refresh is dropped.
                Application.Current?.Dispatcher.BeginInvoke(new Action(() => { SetNodeInfo(IsActive); }), DispatcherPriority.Normal);
            }
            else
            {
                // Forwards the node's property name unchanged, so a binding on this control
                // refreshes only when the node raises a name that this control also exposes.
                NotifyPropertyChanged(e.PropertyName);
            }

            
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsActive
        {
            get { return m_IsActive; }
            set
            {
                m_IsActive = value;
                NotifyPropertyChanged("IsActive");
            }
        }
        public bool EllipsisVisible
        {
            get { return m_EllipsisVisible; }
            set
            {
                m_EllipsisVisible = value;
                NotifyPropertyChanged("EllipsisVisible");
            }
        }


        public BitmapImage DiskImage
        {
            get
            {
                // DisconnectedSource is the placeholder WPF puts in a container whose item was
                // removed; no image is looked up for it.
                if (DataContext == BindingOperations.DisconnectedSource) return null;

                // Has no backing field, so bindings refresh it only when a "DiskImage"
                // notification is raised, for example when Node_PropertyChanged forwards one from
                // the node.
                return Styles.DetermineNodeImage(DataContext as INode);
            }
        }

        public string NodeInfo
        {
            get { return m_NodeInfo; }
            set
            {
                m_NodeInfo = value;
                NotifyPropertyChanged("NodeInfo");
            }
        }

        public string NodeName
        {
            get { return m_NodeName; }
            set
            {
                m_NodeName = value;
                NotifyPropertyChanged("NodeName");
            }
        }
        #endregion

        /// <summary>
        /// CallerMemberName fills the name only when no argument is given; the setters here pass
        /// explicit names.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Protected Methods
        /// <summary>
        /// Indexing takes priority over clip counts. Counts are summed over every folder, so
        /// folders holding 2 and 3 clips give the multiple-clips text formatted with 5. The
        /// ellipsis shows only while scanning.
        /// </summary>
        protected virtual void SetNodeInfo(bool isActive)
        {
            // Nothing is updated while the DataContext is a removed item's placeholder.
            if (DataContext == BindingOperations.DisconnectedSource) return;

            INode node = this.DataContext as INode;
            if (node.ProcessingState == NodeProcessingState.INDEXING)
            {
                NodeInfo = Zalderen.NodeSearchingClips;
            }           
            else if (node.Report.Folders.Sum(f => f.Media.Count) == 0)
            {
                NodeInfo = Zalderen.NodeNoClipsFound;                
            }
            else if (node.Report.Folders.Sum(f => f.Media.Count) == 1) 
            {
                NodeInfo = Zalderen.NodeOneClipFound;
            }
            else
            {
                NodeInfo = string.Format(Zalderen.NodeMultipleClipsFound, node.Report.Folders.Sum(f => f.Media.Count));
            }

            // Uses the same ProcessingState test as the first branch, so the ellipsis and the
            // searching text appear together.
            EllipsisVisible = (node.ProcessingState == NodeProcessingState.INDEXING);
        }

        #endregion

        #region Events
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Does nothing if a handler earlier in the route already marked the event handled, and
            // marks it handled afterwards.
            if (!e.Handled)
            {
                IsActive = true;
                SetNodeInfo(IsActive);
                e.Handled = true;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // While Dragging is true, the control stays active after the pointer leaves.
            if (!e.Handled && !Dragging)
            {
                IsActive = false;
                SetNodeInfo(IsActive);
                e.Handled = true;
            }
        }

        private void NodeEntity_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double-click calls the node's ShowInExplorer; other buttons do
            // nothing.
            if(e.ChangedButton == MouseButton.Left)
            {
                (this.DataContext as INode).ShowInExplorer();
            }            
        }

        private void NodeLabel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // The first click on an unfocused box only gives it focus and is swallowed, so the
                // select-all done in NodeLabel_GotKeyboardFocus is not undone by caret placement.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        private void NodeLabel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Editing mirrors keyboard focus on the label: it is set here and cleared in
            // NodeLabel_LostKeyboardFocus.
            Editing = true;
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }

        private void NodeLabel_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Editing = false;
        }

        private void NodeLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // A double-click selects the whole label rather than one word.
                textBox.SelectAll();
            }
        }
        private void NodeLabel_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if(DataContext != null)
                {
                    // A label identical to StandardLabel counts as "Default", so typing the
                    // standard text back by hand also restores that state.
                    if (NodeLabel.Text == ((INode)DataContext).StandardLabel)
                    {
                        NodeLabel.Tag = "Default";
                    }
                    else
                    {
                        NodeLabel.Tag = "Custom";
                    }
                }
                
            }
            catch (InvalidCastException)
            {
               
            }
            
        }
        private void NodeLabel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                // Enter ends editing by moving keyboard focus to ClearFocusTextBox, which raises
                // LostKeyboardFocus on the label and clears Editing.
                ClearKeyBoardFocus();
            }
        }
        private void ClearKeyBoardFocus()
        {
            Keyboard.Focus(ClearFocusTextBox);
        }
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // A right-button press opens the collapsed right-click menu's submenu; the base
            // handler is not called.
            NodeEntityMenuRightClick.ShowMenu();
        }

        #endregion
    }
}
