/*
 * Lets the user search commands and pick one to select in the command list. Each edit of the text
 * box reruns the result list's search, and SetSource swaps the searched data and searches again.
 * Enter, or a mouse-up while a result is selected, passes the item to Choose, which sends the
 * command's name and closes the window; Escape closes it without choosing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// The command search window of the command list: typing lists the matching commands
    /// (ZwListMenuHelpSearch); choosing one selects it in the command list (CMD_SEARCHTEXT).
    /// </summary>
    public class ZwFrmSearch : Window
    {
        private TextBox m_txtFind = new TextBox();
        private ZwListMenuHelpSearch m_lstResult = new ZwListMenuHelpSearch();

        public ZwFrmSearch()
        {
            Title = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3735").ToString();
            Width = 360;
            Height = 420;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The window is owned by whichever application window is active when it is created,
            // and has no owner when none is.
            Owner = Application.Current == null ? null : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(m_txtFind, Dock.Top);
            m_txtFind.Margin = new Thickness(4);
            panel.Children.Add(m_txtFind);
            m_lstResult.Margin = new Thickness(4, 0, 4, 4);
            panel.Children.Add(m_lstResult);
            Content = panel;
            m_txtFind.TextChanged += (s, e) => m_lstResult.Search(m_txtFind.Text);
            m_txtFind.KeyDown += TxtFind_KeyDown;
            // Registered with handledEventsToo set, so the click still arrives if the list marks
            // the mouse-up handled.
            m_lstResult.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(LstResult_MouseLeftButtonUp), true);
            Loaded += (s, e) => m_txtFind.Focus();
        }

        /// <summary>
        /// 1: the commands of the current CUI file (the main file of ZwUCHelp.G_MainTree);
        /// any other source leaves nothing to search.
        /// </summary>
        public void SetSource(int nSource)
        {
            ZwCUIFile file = null;
            if (nSource == 1 && ZwUCHelp.G_MainTree != null)
                file = ZwUCHelp.G_MainTree.MainCuiFile as ZwCUIFile;
            // Any source other than 1, or a missing main file, leaves a null source.
            m_lstResult.Data = file == null ? null : file.m_MenuGroup;
            // Searches again so text typed before the source was set applies to the new source.
            m_lstResult.Search(m_txtFind.Text);
        }

        private void TxtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // With no selection Enter takes the first result; an empty result list ignores Enter.
            if (e.Key == Key.Return && m_lstResult.Items.Count > 0)
                Choose(m_lstResult.SelectedItem != null ? m_lstResult.SelectedItem : m_lstResult.Items[0]);
            else if (e.Key == Key.Escape)
                Close();
        }

        private void LstResult_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_lstResult.IsItemSelected)
                Choose(m_lstResult.SelectedItem);
        }

        private void Choose(object o)
        {
            // Anything that is not a command leaves the window open.
            ZwMenuMacro m = o as ZwMenuMacro;
            if (m == null)
                return;
            ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.CMD_SEARCHTEXT, m.Macro.Name.sText, null);
            Close();
        }
    }
}
