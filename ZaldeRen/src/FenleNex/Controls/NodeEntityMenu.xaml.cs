/*
 * Menu content for one node, used both inline and, after SetAsContextMenu, as a right-click popup.
 * The add/remove-label item only raises AddRemoveNodeLabelClicked, so the owning control decides
 * what that click does.
 */
using BusinessLogic;
using BusinessLogic.Interfaces;
using ZaldeRen.UiUtils;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenleNex.Controls
{
    public partial class NodeEntityMenu
    {
        public event EventHandler AddRemoveNodeLabelClicked;
        public NodeEntityMenu()
        {
            InitializeComponent();
        }
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            BusinessLogic.ReportEngineProvider.Instance.IReportEngine.ClearNodes();
        }
        public void SetAsContextMenu()
        {
            Menu.Width = 0;
            Menu.Height = 0;
            Border.Width = 0;
            Border.Height = 0;
        }
        public void ShowMenu()
        {
            // Opens the submenu of the menu's first item; ShowMenu expects that item to be a
            // MenuItem.
            MenuItem rootMenu = Menu.ItemContainerGenerator.Items[0] as MenuItem;

            rootMenu.IsSubmenuOpen = true;


        }
        private void AddRemoveNodeLabelClick(object sender, RoutedEventArgs e)
        {
            // Raised with null event args.
            AddRemoveNodeLabelClicked?.Invoke(this, null);
        }
    }
}
