using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// A context-menu (or key) action on one item of the command list UCCommand: New, Copy,
    /// Rename and Delete. Insert has no effect the code names, so it cannot execute.
    /// </summary>
    public class ZwListCommandContextMenuCommand : ICommand
    {
        private EnumContextMenu m_eSource;
        private ListBoxItem m_Item;

        public ZwListCommandContextMenuCommand(EnumContextMenu eSource, ListBoxItem item)
        {
            m_eSource = eSource;
            m_Item = item;
        }

        /// <summary>
        /// The menu caption.
        /// </summary>
        public string CommandText { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Insert never runs, nor Copy on a control entry ("CustomControl" macro), which is no
        /// command to duplicate.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            ZwMenuMacro macro = m_Item == null ? null : m_Item.Content as ZwMenuMacro;
            if (m_eSource == EnumContextMenu.eCopyCommands)
                return macro != null && string.Compare(macro.Macro.type, "CustomControl", true) != 0;
            return m_eSource != EnumContextMenu.eInsertCommands;
        }

        /// <summary>
        /// parameter is the UCCommand (the "+" button, the Delete key) or the ListBoxItem (menu).
        /// </summary>
        public void Execute(object parameter)
        {
            UCCommand uc = parameter as UCCommand;
            if (uc == null && m_Item != null)
                uc = ZwWpfHelp.FindVisualParent<UCCommand>(m_Item);
            ZwMenuMacro macro = m_Item == null ? null : m_Item.Content as ZwMenuMacro;
            switch (m_eSource)
            {
                case EnumContextMenu.eAddCommands:
                    AddCommand(uc, null);
                    break;
                case EnumContextMenu.eCopyCommands:
                    if (CanExecute(parameter))
                        AddCommand(uc, macro);
                    break;
                case EnumContextMenu.eRenameCommands:
                    if (m_Item != null)
                        ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.INSERT_SINGLECOMMANDINFO, m_Item, null);
                    break;
                case EnumContextMenu.eDelCommands:
                    DeleteCommand(uc, macro);
                    break;
            }
        }

        /// <summary>
        /// Creates a custom command (a copy of source when given) in the current file's first
        /// macro group; INSERT_COMMAND makes UCCommand name, list and select it, then its
        /// name is opened for editing.
        /// </summary>
        private void AddCommand(UCCommand uc, ZwMenuMacro source)
        {
            ZwCUIFile file = uc == null ? null : uc.CurrentCuiFile;
            if (file == null || file.m_MenuGroup == null)
                return;
            if (file.m_MenuGroup.MacroGroup == null)
                file.m_MenuGroup.MacroGroup = new List<ZwMacroGroup>();
            if (file.m_MenuGroup.MacroGroup.Count == 0)
                file.m_MenuGroup.MacroGroup.Add(new ZwMacroGroup() { Name = file.m_MenuGroup.Name, Macros = new List<ZwMenuMacro>() });
            ZwMacroGroup group = file.m_MenuGroup.MacroGroup[0];
            if (group.Macros == null)
                group.Macros = new List<ZwMenuMacro>();

            ZwMenuMacro mm = new ZwMenuMacro();
            mm.UID = "MMU_" + Guid.NewGuid().ToString("N").ToUpper();
            mm.m_pCuiFile = file;
            mm.Macro = new ZwMacro();
            mm.Macro.type = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3448").ToString();
            mm.Macro.Name = new LocalTextX() { sText = string.Empty };
            mm.Macro.HelpString = new LocalTextX() { sText = source == null ? string.Empty : source.Macro.HelpString.sText };
            mm.Macro.Command = source == null ? "^C^C" : source.Macro.Command;
            mm.Macro.sSmallImage = source == null ? string.Empty : source.Macro.sSmallImage;
            mm.Macro.sLargeImage = source == null ? string.Empty : source.Macro.sLargeImage;
            group.Macros.Add(mm);
            file.SetModified();
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.INSERT_COMMAND, mm, null);

            // The new item's container exists only after layout; then its name goes into edit.
            ListBox lst = uc.LstCommand;
            lst.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                ListBoxItem item = lst.ItemContainerGenerator.ContainerFromItem(mm) as ListBoxItem;
                if (item != null)
                    ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.INSERT_SINGLECOMMANDINFO, item, null);
            }));
        }

        /// <summary>
        /// Removes a custom command from its macro group, then CMD_RENAME takes it off the list.
        /// </summary>
        private void DeleteCommand(UCCommand uc, ZwMenuMacro macro)
        {
            if (uc == null || macro == null)
                return;
            bool bRemoved = false;
            foreach (List<ZwMacroGroup> list in uc.CommandsGroup)
            {
                foreach (ZwMacroGroup group in list)
                {
                    if (group.Macros != null && group.Macros.Remove(macro))
                        bRemoved = true;
                }
            }
            if (!bRemoved)
                return;
            ZwCUIFile file = macro.m_pCuiFile != null ? macro.m_pCuiFile : uc.CurrentCuiFile;
            if (file != null)
                file.SetModified();
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.CMD_RENAME, macro, null);
        }
    }
}
