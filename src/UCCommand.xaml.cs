/*
 * Lists the ribbon commands of loaded CUI files, lets the user narrow them by a category combo and
 * a search box, create, rename and delete them, and drag them onto ribbon panels, rows or the
 * quick access toolbar. The list is gathered from m_cmds (each main file's macro groups),
 * m_OtherCommands (macros of extra files tagged with their menu file name) and m_Controls (fixed
 * control entries) into m_dicMenuItem, keyed by UID, and then added to LstCommand sorted by name.
 * Which of those sources a combo entry draws on depends on m_CmdDspType, which the INIT_RIBBON
 * message sets. Other parts of the editor drive the control through the shared message center,
 * which it joins in Init and leaves in UnInit. The flags m_bChangeNode and m_bInCustom stop
 * selections made for those parts from being raised again as SelectedNode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZwRibbonBase;
using Microsoft.Win32;
using System.Windows.Input;
using ZwRibbonSupport;
using System.Windows.Media;
using ZwRibbonControls.CUIControls;

namespace ZwRibbonControls
{
    /// <summary>
    /// UCCommand.xaml 的交互逻辑
    /// </summary>
    public partial class UCCommand : ZwUCBase, IZwWpfMsg
    {
        /// <summary>
        /// Shared message center taken from ZwWpfHelp. The control subscribes to it in Init and
        /// sends through it from its handlers and from SendMessage/PostMessage.
        /// </summary>
        private ZwRibbonBase.CWpfMessageCenter m_MsgCenter = ZwWpfHelp.m_MsgCenter;
        private const string STRING_COMMANDLIST = "Command List:";
        private const string STRING_COMMANDALL = "All Commands";
        private const string STRING_COMMANDCONTROAL = "All Commands and Controls";

        private const string STRING_COMMANDLISTCONTRIL = "Ribbon Control Elements";
        private const string STRING_COMMANDLISTCUSTOMCOMMANDS = "Custom Commands";

        private const string STRING_COMMANDS = "COMMANDS";
        /// <summary>
        /// Category values stored in m_DicCmdType. When a fixed category entry of the combo is
        /// chosen, they are compared with ZwMacro.type, ignoring case.
        /// </summary>
        private const string STRING_FILE = "FILE";
        private const string STRING_EDIT = "EDIT";
        private const string STRING_VIEW = "VIEW";
        private const string STRING_INSERT = "INSERT";
        private const string STRING_FORMAT = "FORMAT";
        private const string STRING_TOOLS = "TOOLS";
        private const string STRING_DRAW = "DRAW";
        private const string STRING_DIMENSION = "DIMENSION";
        private const string STRING_MODIFY = "MODIFY";
        private const string STRING_WINDOW = "WINDOW";
        private const string STRING_HELP = "HELP";
        private const string STRING_EXPRESS = "EXPRESS";
        /// <summary>
        /// Backing value of SelectedNode, which is the item last raised to listeners.
        /// </summary>
        private object m_ObjNode;
        /// <summary>
        /// Item templates that are swapped onto a ListBoxItem's ContentTemplate: one for normal
        /// display, one for editing with the name text box. Item_PreviewMouseMove compares against
        /// the edit one to refuse dragging.
        /// </summary>
        private DataTemplate LstItemNormal;
        private DataTemplate LstItemEdit;
        /// <summary>
        /// True while an item shows the edit template. UCCommand_KeyUp ignores Delete then, so the
        /// key edits the text instead of deleting the command.
        /// </summary>
        private bool m_bInRename;
        /// <summary>
        /// Display mode set by INIT_RIBBON, which decides the collections CmbCmd_SelectionChanged
        /// draws from. It stays at its default, eAll, until that message arrives.
        /// </summary>
        private EnumCmdDspType m_CmdDspType;
        /// <summary>
        /// File chosen by INIT_RIBBON. In eCustom mode, entries 0 and 1 of the combo list only the
        /// m_OtherCommands macros tagged with this file's menu file name.
        /// </summary>
        private ICUIFile m_pCurFile;
        /// <summary>
        /// Set and cleared by RIBBON_SELECTED_INCUSTOM and RIBBON_NOSELECTED_INCUSTOM. While it is
        /// true, list selection and repeated clicks do not update SelectedNode.
        /// </summary>
        private bool m_bInCustom;
        /// <summary>
        /// Maps the localized caption of each fixed category combo entry to the category constant
        /// that macros carry in their type.
        /// </summary>
        Dictionary<string, string> m_DicCmdType = new Dictionary<string, string>();
        /// <summary>
        /// Distinct macro types seen by SetCUIFiles, cleared and refilled on each call.
        /// </summary>
        private List<string> m_controlType = new List<string>();
        /// <summary>
        /// Files passed to SetCUIFiles. They are held by reference rather than copied, so the
        /// caller's dictionary and this field are the same object.
        /// </summary>
        Dictionary<ICUIFile, string> m_Files = new Dictionary<ICUIFile, string>();
        /// <summary>
        /// One entry per main file, holding that file's MacroGroup list object itself, so changes
        /// made to those groups elsewhere appear at the next rebuild.
        /// </summary>
        List<List<ZwMacroGroup>> m_cmds = new List<List<ZwMacroGroup>>();
        /// <summary>
        /// Fixed control entries, built once in Init by AddCustomControlCommand.
        /// </summary>
        private List<ZwMenuMacro> m_Controls = new List<ZwMenuMacro>();
        /// <summary>
        /// Macros of extra files added by AddCuiFileMacros. Each is retagged with its file's
        /// MenuFileName so that filters can pick out one file's set.
        /// </summary>
        private List<ZwMenuMacro> m_OtherCommands = new List<ZwMenuMacro>();
        /// <summary>
        /// False while OnMessage selects a list item on behalf of the ribbon or the tree, so that
        /// LstCommand_SelectionChanged does not send the selection back as SelectedNode.
        /// </summary>
        private bool m_bChangeNode = true;
        /// <summary>
        /// Maps UID to macro for the entries the current combo choice gathered, before the search
        /// filter is applied. It is the lookup used when syncing selection from the ribbon or the
        /// tree. When a UID repeats, the first macro met is kept.
        /// </summary>
        private Dictionary<string, ZwMenuMacro> m_dicMenuItem = new Dictionary<string, ZwMenuMacro>();

        /// <summary>
        /// Dependency property registered under the name IsRename, with ListBoxItem as owner type
        /// and false as its default.
        /// </summary>
        public static DependencyProperty IsRenameProperty = DependencyProperty.Register("IsRename", typeof(bool), typeof(ListBoxItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Source modes read by CmbCmd_SelectionChanged. eMain and eAll read the main files' groups
        /// in m_cmds and the fixed controls, while eCustom and eAll read m_OtherCommands. Each case
        /// there decides which of these a combo entry actually uses.
        /// </summary>
        private enum EnumCmdDspType
        {
            eAll = 0,
            eMain = 1,
            eCustom = 2,
        }

        /// <summary>
        /// Raised from the SelectedNode setter, with the new value wrapped in ZwWpfEventArgs.
        /// </summary>
        public delegate void SelectedNodeChangeHandle(object sender, ZwWpfEventArgs e);
        public event SelectedNodeChangeHandle SelectedNodeChangeEvent;
        public object SelectedNode
        {
            get { return m_ObjNode; }
            // Raises the event on every assignment, even when the value is unchanged. This lets a
            // second click on the same item, routed through Item_PreviewMouseLeftButtonDown, still
            // notify listeners.
            set 
            { 
                m_ObjNode = value;
                ZwWpfEventArgs args = new ZwWpfEventArgs(value);
                if (SelectedNodeChangeEvent != null)
                    SelectedNodeChangeEvent(this, args);
            }
        }
        /// <summary>
        /// InitializeComponent must run first so that grid exists. Both templates are read before
        /// Init, because later handlers swap them onto items.
        /// </summary>
        public UCCommand()
        {
            InitializeComponent();
            LstItemNormal = grid.Resources["LstCmdNormal"] as DataTemplate;
            LstItemEdit = grid.Resources["LstCmdEdit"] as DataTemplate;
            Init();
        }
        /// <summary>
        /// Fills m_DicCmdType from localized captions. Dictionary.Add throws on a caption that is
        /// already present, and the empty catch then ends the filling, so only the entries added
        /// before a duplicate or a failing lookup are kept.
        /// </summary>
        void InitCmdType()
        {
            try
            {
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3558").ToString(), STRING_FILE);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3762").ToString(), STRING_EDIT);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3285").ToString(), STRING_VIEW);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3580").ToString(), STRING_INSERT);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3576").ToString(), STRING_FORMAT);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3577").ToString(), STRING_TOOLS);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3578").ToString(), STRING_DRAW);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3574").ToString(), STRING_DIMENSION);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3575").ToString(), STRING_MODIFY);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3276").ToString(), STRING_WINDOW);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3579").ToString(), STRING_HELP);
                m_DicCmdType.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2257").ToString(), STRING_EXPRESS);
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Wires up the control: captions and tooltips from resources, single selection, event
        /// handlers, subscriptions to fourteen message types (UnInit removes the same set), the
        /// search hint, and then the fixed controls and combo entries. CmbCmd's handler is attached
        /// before InitCmbInfo, but filling the items selects none, so no list is built yet.
        /// </summary>
        void Init()
        {
            CmdBtn.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3444").ToString();
            CmdBtn.HorizontalContentAlignment = HorizontalAlignment.Left;
            InitCmdType();
            rNew.ToolTip = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3451").ToString();
            CmbCmd.ToolTip = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3769").ToString();
            LstCommand.SelectionMode = SelectionMode.Single;
            LstCommand.SelectionChanged += new SelectionChangedEventHandler(LstCommand_SelectionChanged);
            LstCommand.PreviewDragOver += new DragEventHandler(UCCommand_PreviewDragOver);
            m_MsgCenter.SubscribeMsg(this, MsgType.INSERT_COMMAND);
            m_MsgCenter.SubscribeMsg(this, MsgType.INSERT_SINGLECOMMANDINFO);
            m_MsgCenter.SubscribeMsg(this, MsgType.RIBBONBUTTON_SELECTD);
            m_MsgCenter.SubscribeMsg(this, MsgType.CMD_RENAME);
            m_MsgCenter.SubscribeMsg(this, MsgType.CMD_SEARCHTEXT);
            m_MsgCenter.SubscribeMsg(this, MsgType.INSERT_UPDATECOMMAND);
            m_MsgCenter.SubscribeMsg(this, MsgType.INSERT_LOADCOMMAND);
            m_MsgCenter.SubscribeMsg(this, MsgType.INIT_RIBBON);
            m_MsgCenter.SubscribeMsg(this, MsgType.RIBBON_SELECTED_INCUSTOM);
            m_MsgCenter.SubscribeMsg(this, MsgType.RIBBON_NOSELECTED_INCUSTOM);
            m_MsgCenter.SubscribeMsg(this, MsgType.CMD_SELECTED_CHANGED);
            m_MsgCenter.SubscribeMsg(this, MsgType.UPDATE_ICON_LARGEICON);
            m_MsgCenter.SubscribeMsg(this, MsgType.CMD_RIBBONELEMENT_UPDATE);
            m_MsgCenter.SubscribeMsg(this, MsgType.UPDATE_LISTBOX_RENAME);

            // The search box starts by showing the hint text in italics. The focus handlers swap
            // it out on focus and back when focus leaves.
            TxtSearch.FontStyle = FontStyles.Italic;
            TxtSearch.Text = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3735").ToString();
            TxtSearch.GotFocus += new RoutedEventHandler(TxtSearch_GotFocus);
            TxtSearch.LostFocus += new RoutedEventHandler(TxtSearch_LostFocus);

            CmbCmd.SelectionChanged += new SelectionChangedEventHandler(CmbCmd_SelectionChanged);
            // Cleared before filling so that the fifteen control entries are not added twice.
            m_Controls.Clear();
            AddCustomControlCommand();
            InitCmbInfo();
        }
        /// <summary>
        /// On focus, clears the hint text (trimmed, case-insensitive comparison) before attaching
        /// TextChanged, so that clearing it does not refilter the list. The filter handler is
        /// therefore attached only while the box has focus.
        /// </summary>
        void TxtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            string sSearch = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3735").ToString();
            if(!string.IsNullOrEmpty(sSearch) && string.Compare(sSearch.Trim(), TxtSearch.Text.Trim(), true) == 0)
            {
                TxtSearch.Text = string.Empty;
            }
            TxtSearch.FontStyle = FontStyles.Normal;
            TxtSearch.TextChanged += new TextChangedEventHandler(TxtSearch_TextChanged);
        }

        /// <summary>
        /// Detaches TextChanged first so that restoring the hint does not run the filter. A box
        /// left blank or holding only whitespace gets the hint back. Removing a new delegate
        /// instance works because delegates to the same method and target compare equal.
        /// </summary>
        void TxtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            TxtSearch.TextChanged -= new TextChangedEventHandler(TxtSearch_TextChanged);
            if (string.IsNullOrEmpty(TxtSearch.Text.Trim()))
            {
                TxtSearch.Text = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3735").ToString();
                TxtSearch.FontStyle = FontStyles.Italic;
            }
        }
        /// <summary>
        /// Undoes Init's subscriptions one for one and empties the list and the UID map. The combo
        /// entries and the source collections are left as they are.
        /// </summary>
        public void UnInit()
        {
            m_MsgCenter.UnSubscribeMsg(this, MsgType.INSERT_COMMAND);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.INSERT_SINGLECOMMANDINFO);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.RIBBONBUTTON_SELECTD);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CMD_RENAME);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CMD_SEARCHTEXT);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.INSERT_UPDATECOMMAND);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.INSERT_LOADCOMMAND);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.INIT_RIBBON);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.RIBBON_SELECTED_INCUSTOM);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.RIBBON_NOSELECTED_INCUSTOM);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CMD_SELECTED_CHANGED);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.UPDATE_ICON_LARGEICON);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CMD_RIBBONELEMENT_UPDATE);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.UPDATE_LISTBOX_RENAME);
            LstCommand.Items.Clear();
            m_dicMenuItem.Clear();
        }
        /// <summary>
        /// Rebuilds the list for the chosen combo entry. It gathers macros into m_dicMenuItem by
        /// UID, skipping UIDs already gathered, then adds them sorted by name and filtered by the
        /// search text. The list and map are cleared first, so a null selection leaves both empty.
        /// </summary>
        void CmbCmd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LstCommand.Items.Clear();
            m_dicMenuItem.Clear();
            
            CmbInfo cmb = CmbCmd.SelectedItem as CmbInfo;
            if (cmb == null)
                return;
            switch (cmb.nIndex)
            {
                // Entry 1 adds main-file macros (eMain/eAll), then m_OtherCommands (eCustom/eAll),
                // then the fixed controls (eMain/eAll). Because earlier sources are added first, a
                // UID found in two sources keeps the main-file macro.
                case 1: //所有命令
                    if(m_CmdDspType == EnumCmdDspType.eMain || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        foreach (List<ZwMacroGroup> list in m_cmds)
                        {
                            foreach (ZwMacroGroup macro in list)
                            {
                                foreach (ZwMenuMacro mm in macro.Macros)
                                {
                                    //插入增加判断，如果是否添加过，则不进行添加
                                    if (!m_dicMenuItem.Keys.Contains(mm.UID))
                                    {
                                        m_dicMenuItem.Add(mm.UID, mm);
                                    }

                                }
                            }
                        }
                    }

                    if(m_CmdDspType == EnumCmdDspType.eCustom || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        List<ZwMenuMacro> otherCmd = null;
                        // In eCustom with a current file, only macros whose type equals that
                        // file's MenuFileName (ignoring case) are taken, and macros with an empty
                        // type never match. Otherwise every other-file macro is taken.
                        if (m_CmdDspType == EnumCmdDspType.eCustom && m_pCurFile != null)
                        {
                            string sName = (m_pCurFile as ZwCadCUIFile).MenuFileName;
                            otherCmd = m_OtherCommands.FindAll(s => { return !string.IsNullOrEmpty(s.Macro.type) && string.Compare(s.Macro.type, sName, true)==0; });
                        }
                        else
                            otherCmd = m_OtherCommands;
                        
                        foreach(ZwMenuMacro mac in otherCmd)
                        {
                            if (!m_dicMenuItem.Keys.Contains(mac.UID))
                            {
                                m_dicMenuItem.Add(mac.UID, mac);
                            }
                        }
                    }

                    if (m_CmdDspType == EnumCmdDspType.eAll || m_CmdDspType == EnumCmdDspType.eMain)//加入控件的替换命令
                    {
                        foreach (ZwMenuMacro mm in m_Controls)
                        {
                            //插入增加判断，如果是否添加过，则不进行添加
                            if (!m_dicMenuItem.Keys.Contains(mm.UID))
                            {
                                m_dicMenuItem.Add(mm.UID, mm);
                            }

                        }
                    }
                    

                    break;
                // Entry 0 uses the same first two sources as entry 1 but leaves out the fixed
                // controls.
                case 0: //所有命令和控件
                    if (m_CmdDspType == EnumCmdDspType.eMain || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        foreach (List<ZwMacroGroup> list in m_cmds)
                        {
                            foreach (ZwMacroGroup macro in list)
                            {
                                foreach (ZwMenuMacro mm in macro.Macros)
                                {
                                    //插入增加判断，如果是否添加过，则不进行添加
                                    if (!m_dicMenuItem.Keys.Contains(mm.UID))
                                    {
                                        m_dicMenuItem.Add(mm.UID, mm);
                                    }

                                }
                            }
                        }
                    }

                    if(m_CmdDspType == EnumCmdDspType.eCustom || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        List<ZwMenuMacro> otherCmd = null;
                        if (m_CmdDspType == EnumCmdDspType.eCustom && m_pCurFile != null)
                        {
                            string sName = (m_pCurFile as ZwCadCUIFile).MenuFileName;
                            otherCmd = m_OtherCommands.FindAll(s => { return !string.IsNullOrEmpty(s.Macro.type) && string.Compare(s.Macro.type, sName, true)==0; });
                        }
                        else
                            otherCmd = m_OtherCommands;

                        foreach (ZwMenuMacro mac in otherCmd)
                        {
                            if (!m_dicMenuItem.Keys.Contains(mac.UID))
                            {
                                m_dicMenuItem.Add(mac.UID, mac);
                            }
                        }
                    }
                    break;
                // Entry 2 lists main-file macros whose type equals the caption resource of this
                // same combo entry, ignoring case. The same text marks the commands that get a
                // delete menu item and the Delete key. In eCustom this entry lists nothing.
                case 2: //常用命令
                    if (m_CmdDspType == EnumCmdDspType.eMain || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        foreach (List<ZwMacroGroup> list in m_cmds)
                        {
                            foreach (ZwMacroGroup macro in list)
                            {

                                // FindAll returns a new list, which is empty when nothing matches.
                                List<ZwMenuMacro> FavoriteMacros = macro.Macros.FindAll(s =>
                                {
                                    return !string.IsNullOrEmpty(s.Macro.type) && string.Compare(s.Macro.type, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3448").ToString(), true) == 0;
                                });

                                if (FavoriteMacros != null)
                                {
                                    foreach (ZwMenuMacro mm in FavoriteMacros)
                                    {
                                        //插入增加判断，如果是否添加过，则不进行添加
                                        if (!m_dicMenuItem.Keys.Contains(mm.UID))
                                        {
                                            m_dicMenuItem.Add(mm.UID, mm);
                                        }

                                    }
                                }

                            }
                        }
                    }

                    
                    break;
                // Entry 3 lists only the fixed controls, and only in eMain or eAll.
                case 3://所有控件
                    if (m_CmdDspType == EnumCmdDspType.eMain || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        foreach (ZwMenuMacro mm in m_Controls)
                        {
                            //插入增加判断，如果是否添加过，则不进行添加
                            if (!m_dicMenuItem.Keys.Contains(mm.UID))
                            {
                                m_dicMenuItem.Add(mm.UID, mm);
                            }

                        }
                    }
                    break;
                // Any other entry is either a file entry added by InsertCmbInfo (pFile set), which
                // lists that file's tagged macros from m_OtherCommands, or a fixed category entry.
                // A category entry has its caption mapped through m_DicCmdType and lists main-file
                // macros of that type. In eCustom only file entries produce anything.
                default:
                    if (m_CmdDspType == EnumCmdDspType.eMain || m_CmdDspType == EnumCmdDspType.eAll)
                    {
                        if (cmb.pFile != null)
                        {
                            string sName = (cmb.pFile as ZwCadCUIFile).MenuFileName;
                            foreach (ZwMenuMacro zm in m_OtherCommands)
                            {
                                if (string.Compare(sName, zm.Macro.type, true) == 0 && !m_dicMenuItem.Keys.Contains(zm.UID))
                                    m_dicMenuItem.Add(zm.UID, zm);
                            }
                        }
                        else
                        {
                            // CmbInfo.ToString returns its caption. A caption missing from
                            // m_DicCmdType is used as the type itself. For example, the FILE
                            // resource caption becomes "FILE", and macros typed "file" also match
                            // because the comparison ignores case.
                            string typename = CmbCmd.SelectedItem.ToString();
                            if (m_DicCmdType.Keys.Contains(typename))
                            {
                                typename = m_DicCmdType[typename];
                            }
                            if (!string.IsNullOrEmpty(typename))
                            {
                                foreach (List<ZwMacroGroup> list in m_cmds)
                                {
                                    foreach (ZwMacroGroup macro in list)
                                    {
                                        foreach (ZwMenuMacro mm in macro.Macros)
                                        {
                                            if (string.Compare(typename, mm.Macro.type, true) == 0 && !m_dicMenuItem.Keys.Contains(mm.UID))
                                            {
                                                m_dicMenuItem.Add(mm.UID, mm);

                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (m_CmdDspType == EnumCmdDspType.eCustom)
                    {
                        if (cmb.pFile != null)
                        {
                            string sName = (cmb.pFile as ZwCadCUIFile).MenuFileName;
                            foreach (ZwMenuMacro zm in m_OtherCommands)
                            {
                                if (string.Compare(sName, zm.Macro.type, true) == 0 && !m_dicMenuItem.Keys.Contains(zm.UID))
                                    m_dicMenuItem.Add(zm.UID, zm);
                            }
                        }
                    }
                    break;
            }

            // When nothing was gathered, the list stays empty.
            if(m_dicMenuItem.Count == 0)
            {
                return;
            }

            // Search filter: empty text or text equal to the hint counts as no filter. Otherwise a
            // name must start with the text, ignoring case, so "li" keeps "Line" but not
            // "Polyline".
            string sSearch = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3735").ToString();
            // Sorted by the macro's display text with the default string comparer.
            var ordered = (from m in m_dicMenuItem orderby m.Value.Macro.Name.sText select m);
            
            foreach (var key in ordered)
            {
                if (string.IsNullOrEmpty(TxtSearch.Text) || string.Compare(TxtSearch.Text, sSearch, true) == 0 || key.Value.Macro.Name.sText.StartsWith(TxtSearch.Text, true, null))
                    LstCommand.Items.Add(key.Value);
            }
        }

        /// <summary>
        /// Runs only while the search box has focus. It refills the list from m_dicMenuItem,
        /// keeping macros whose ToString starts with the text (ignoring case), in the map's
        /// enumeration order. Empty text shows every gathered macro.
        /// </summary>
        void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            LstCommand.Items.Clear();
            if (string.IsNullOrEmpty(TxtSearch.Text))
            {
                foreach (ZwMenuMacro m in m_dicMenuItem.Values)
                {
                    LstCommand.Items.Add(m);
                }
            }
            else
            {
                string strName = string.Empty;
                foreach (ZwMenuMacro m in m_dicMenuItem.Values)
                {
                    strName = m.ToString();
                    if (!string.IsNullOrEmpty(strName))
                    {
                        if (strName.StartsWith(TxtSearch.Text, true, null))
                        {
                            LstCommand.Items.Add(m);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a list selection into SelectedNode, unless a custom-ribbon selection is active or
        /// OnMessage is selecting on behalf of another component.
        /// </summary>
        void LstCommand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bInCustom == true)
                return;
            if (m_bChangeNode)
                SelectedNode = (sender as ListBox).SelectedItem;
        }
       

        /// <summary>
        /// Set by INSERT_COMMAND so that the next item container to load becomes the tracked item
        /// and can be renamed with F2 straight away.
        /// </summary>
        private bool m_bIsNewCommand = false;//是否新建命令
        /// <summary>
        /// Returns the live list of each main file's macro groups, not a copy.
        /// </summary>
        public List<List<ZwMacroGroup>> CommandsGroup
        {
            get { return m_cmds; }
        }
        /// <summary>
        /// The file new commands go into: the one INIT_RIBBON chose, else the first file listed.
        /// </summary>
        internal ZwCUIFile CurrentCuiFile
        {
            // The first key follows dictionary enumeration order. A file of another type yields
            // null through the as cast.
            get { return (m_pCurFile != null || m_Files == null ? m_pCurFile : m_Files.Keys.FirstOrDefault()) as ZwCUIFile; }
        }
        /// <summary>
        /// Loads a new set of main files. It clears all lists, keeps the dictionary, flags each
        /// file as current, and fills m_dicMenuItem from their groups, with the first macro for a
        /// UID winning. A null dictionary leaves everything empty.
        /// </summary>
        public void SetCUIFiles(Dictionary<ICUIFile, string> CUIFiles)
        {
            m_dicMenuItem.Clear();
            m_cmds.Clear();
            m_controlType.Clear();
            LstCommand.Items.Clear();
            m_Files = CUIFiles;
            if (m_Files == null)
                return;

            foreach (var key in CUIFiles)
            {
                // Each key is treated as a ZwCUIFile with a menu group, and its group list is
                // shared rather than copied.
                ZwCUIFile pFile = key.Key as ZwCUIFile;
                m_cmds.Add(pFile.m_MenuGroup.MacroGroup);
                pFile.IsCurrentFile = true;
            }

            foreach (List<ZwMacroGroup> list in m_cmds)
            {
                foreach (ZwMacroGroup macro in list)
                {
                    foreach (ZwMenuMacro mm in macro.Macros)
                    {
                        //插入增加判断，如果是否添加过，则不进行添加
                        if (!m_dicMenuItem.Keys.Contains(mm.UID))
                        {
                            m_dicMenuItem.Add(mm.UID, mm);
                            if (!m_controlType.Contains(mm.Macro.type))
                                m_controlType.Add(mm.Macro.type);
                        }

                    }
                }
            }
            // Setting index 0 raises the combo handler if the index was different; the list is
            // then cleared and the loop below adds the full sorted list either way.
            CmbCmd.SelectedIndex = 0;
            LstCommand.Items.Clear();


            // The rebuilt list is sorted but not filtered by the search text.
            var ordered = (from m in m_dicMenuItem orderby m.Value.Macro.Name.sText select m);

            foreach (var key in ordered)
            {
                LstCommand.Items.Add(key.Value);
            }
        }

        /// <summary>
        /// Adds or replaces one file in m_Files and rebuilds the same way as the other overload.
        /// UnInit is called on every file already held, including pNewFile if it is already a key,
        /// before the rebuild re-adds them all. Because m_Files may be the dictionary given to the
        /// other overload, this also changes that caller's dictionary.
        /// </summary>
        public void SetCUIFiles(ICUIFile pNewFile)
        {
            m_dicMenuItem.Clear();
            m_cmds.Clear();
            m_controlType.Clear();
            LstCommand.Items.Clear();
            if (m_Files == null)
                m_Files = new Dictionary<ICUIFile, string>();
            foreach (var key in m_Files)
            {
                (key.Key as ZwCUIFile).UnInit();
            }
            // The indexer replaces the value for an existing key instead of throwing, as Add
            // would.
            m_Files[pNewFile] = (pNewFile as ZwCUIFile).MenuFileName;
            if (m_Files == null)
                return;
            
            foreach (var key in m_Files)
            {
                ZwCUIFile pFile = key.Key as ZwCUIFile;
                m_cmds.Add(pFile.m_MenuGroup.MacroGroup);
                pFile.IsCurrentFile = true;
            }

            foreach (List<ZwMacroGroup> list in m_cmds)
            {
                foreach (ZwMacroGroup macro in list)
                {
                    foreach (ZwMenuMacro mm in macro.Macros)
                    {
                        //插入增加判断，如果是否添加过，则不进行添加
                        if (!m_dicMenuItem.Keys.Contains(mm.UID))
                        {
                            m_dicMenuItem.Add(mm.UID, mm);
                            if (!m_controlType.Contains(mm.Macro.type))
                                m_controlType.Add(mm.Macro.type);
                        }

                    }
                }
            }
            CmbCmd.SelectedIndex = 0;
            LstCommand.Items.Clear();

            var ordered = (from m in m_dicMenuItem orderby m.Value.Macro.Name.sText select m);

            foreach (var key in ordered)
            {
                LstCommand.Items.Add(key.Value);
            }
        }

        /// <summary>
        /// Builds the fifteen fixed control entries through ZwUCHelp. The first argument is the
        /// control id and the captions come from resources. Combo entries 1 and 3 list these
        /// entries.
        /// </summary>
        private void AddCustomControlCommand()
        {
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("LayerControl", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3680").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3679").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcObjectColorCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3681").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3682").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcLineWeightCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3683").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3684").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcLinetypeCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3685").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3686").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcTextStyleCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3687").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3688").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcRibbonFindTextControl", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3701").ToString(), "", "ComboBox", "", 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcTFontSizeCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3689").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3690").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcDimensionStyleCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3691").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3692").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcMultiLeaderStyleCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3695").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3696").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcTableStyleCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3693").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3694").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcNamedViewControl", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3702").ToString(), "", "Window", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3703").ToString(), 100));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcNamedUcsCombo", ZwWpfHelp.m_ResCenter.GetResource("ID_RB1860").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB1860").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcVisualStyleGalleryControl", ZwWpfHelp.m_ResCenter.GetResource("ID_RB2174").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB2188").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcViewPortList", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3705").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB3706").ToString(), 150));
            m_Controls.Add(ZwUCHelp.AddCustomControlCommand("AcNumericSpinnerControl", ZwWpfHelp.m_ResCenter.GetResource("ID_RB2206").ToString(), "", "ComboBox", ZwWpfHelp.m_ResCenter.GetResource("ID_RB2207").ToString(), 150));
        }

        #region 增加拖动功能 ItemDrag
        /// <summary>
        /// Containers tracked for dragging and renaming: the current one and the one before it.
        /// TxtEditName_LostFocus needs the previous one to close an edit on an item that has just
        /// lost tracking.
        /// </summary>
        ListBoxItem m_OldSelectedItem;
        private ListBoxItem m_SelectedItem;
        /// <summary>
        /// Runs before the ListBox handles the click. A click on the item already tracked does not
        /// change the selection, so SelectionChanged would not fire. SelectedNode is set here
        /// instead so that such a click still reaches listeners.
        /// </summary>
        void Item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_OldSelectedItem = m_SelectedItem;
            m_SelectedItem = sender as ListBoxItem;

            if (!m_bInCustom && m_OldSelectedItem == m_SelectedItem && m_bChangeNode == true)
                SelectedNode = LstCommand.SelectedItem;
        }
        /// <summary>
        /// Keeps tracking in step when the selection moves without a mouse press, such as by
        /// keyboard or from code.
        /// </summary>
        void Item_Selected(object sender, RoutedEventArgs e)
        {
            m_OldSelectedItem = m_SelectedItem;
            m_SelectedItem = sender as ListBoxItem;
        }
        /// <summary>
        /// Starts a copy drag of the tracked item's macro while the left button is down. Items
        /// showing the edit template are not dragged, so mouse moves inside the name box select
        /// text instead. DoDragDrop returns only once the drop ends or is cancelled.
        /// </summary>
        void Item_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (m_SelectedItem == null || m_SelectedItem.Content == null || m_SelectedItem.ContentTemplate == LstItemEdit)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The data object holds the ZwMenuMacro, so a drop target reads it with
                // GetData(typeof(ZwMenuMacro)), as DropOnTreeItem does.
                DragDrop.DoDragDrop(m_SelectedItem, m_SelectedItem.Content, DragDropEffects.Copy);
            }
        }
        #endregion

        /// <summary>
        /// Drop side of the drag above: adds a command button for m (a RibbonControl whose Id is
        /// the control's id for a "CustomControl" macro) to the dropped-on panel, row, row panel
        /// or quick access toolbar, or after the dropped-on element of a row, marks the file
        /// changed and rebuilds the panel preview. Returns the new element, or null if the target
        /// takes no command.
        /// </summary>
        public static ZwRibbonElement DropMacro(ZwMenuMacro m, object targetHeader)
        {
            if (m == null || m.Macro == null)
                return null;
            // Control entries are recognised by their type and become a RibbonControl element
            // instead of a command button.
            bool bControl = string.Compare(m.Macro.type, "CustomControl", true) == 0;
            // A panel takes the drop into its Row1. Any other header must itself be a ribbon
            // element, or target is null.
            ZwRibbonElement target = targetHeader is ZwRibbonPanelSource ? (targetHeader as ZwRibbonPanelSource).Row1 : targetHeader as ZwRibbonElement;
            ZwQuickAccessToolbar qat = targetHeader as ZwQuickAccessToolbar;
            ZwRibbonElement el;
            List<ZwRibbonElement> lst;
            int nPos;
            // A non-control macro dropped on the toolbar is appended at its end, and Parent is not
            // set on this path.
            if (qat != null && !bControl)
            {
                el = new ZwQuickAccessToolbarStandardItem2();
                lst = qat.SubElements;
                nPos = lst.Count;
            }
            else if (target != null && !(target is ZwQuickAccessToolbarStandardItem))
            {
                el = new ZwRibbonElement();
                // Rows and row panels receive the new element as their last child, and any other
                // element gets it as its next sibling. For example, a drop on B in [A, B, C] gives
                // index 2 and [A, B, new, C]. An element without a parent cannot take a sibling,
                // so null is returned.
                bool bRow = string.Compare(target.CtrName, "RibbonRow", true) == 0 || string.Compare(target.CtrName, "RibbonRowPanel", true) == 0;
                if (!bRow && target.Parent == null)
                    return null;
                el.Parent = bRow ? target : target.Parent;
                lst = el.Parent.SubElements;
                nPos = bRow ? lst.Count : lst.IndexOf(target) + 1;
            }
            else
                return null;
            if (bControl)
            {
                el.CtrName = "RibbonControl";
                // For a control, the Id is the macro's Command string.
                el.Attrs["Id"] = m.Macro.Command;
            }
            else
            {
                el.CtrName = "RibbonCommandButton";
                el.Attrs["Id"] = "RibbonCommandButton";
                // MenuMacroID links the element back to the macro. RIBBONBUTTON_SELECTD,
                // CMD_SELECTED_CHANGED and the rename messages look the macro up by this value.
                el.Attrs["MenuMacroID"] = m.UID;
                // Toolbar buttons show only a small image, while panel buttons show a large image
                // with text.
                el.Attrs["ButtonStyle"] = qat != null ? "SmallWithoutText" : "LargeWithText";
                el.Attrs["LargeImage"] = m.Macro.sLargeImage;
                el.Attrs["SmallImage"] = m.Macro.sSmallImage;
            }
            // A fresh UID made of "RCB_" followed by the GUID's 32 hex digits in upper case, with
            // no hyphens.
            el.Attrs["UID"] = "RCB_" + Guid.NewGuid().ToString("N").ToUpper();
            el.Attrs["Text"] = m.ToString();
            el.CmdName = m.ToString();
            // The new element belongs to the file of the place it was dropped: the toolbar's file
            // on the toolbar path, otherwise the target's file.
            el.m_pCuiFile = qat != null ? qat.m_pCuiFile : target.m_pCuiFile;
            // Inserted before the file is marked changed and the element announced, so listeners
            // find it already in place.
            lst.Insert(nPos, el);
            if (el.m_pCuiFile != null)
                el.m_pCuiFile.SetModified();
            // The new element travels as wParam, with sender and target left null.
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.CurrentRibbonElementIDChanged, el, null);
            return el;
        }

        /// <summary>
        /// Drop handler for an item of the main tree: adds the dragged command there (DropMacro)
        /// and shows the new element as a selected child of the row or toolbar item that holds it.
        /// </summary>
        public static void DropOnTreeItem(ZwTreeViewItem item, DragEventArgs e)
        {
            // Read-only items, items without a node and drags that carry no ZwMenuMacro are
            // ignored, leaving e.Handled false.
            ZwMenuMacro m = e.Data.GetData(typeof(ZwMenuMacro)) as ZwMenuMacro;
            if (m == null || item.IsReadOnly || item.Node == null)
                return;
            ZwRibbonElement el = DropMacro(m, item.Header);
            if (el == null)
                return;
            // Marked handled only once an element has actually been added.
            e.Handled = true;
            // The holder is the row (Row1 below a panel) or toolbar item, or the dropped-on
            // element's parent item, where the new element follows it.
            ZwTreeViewItem holder = item;
            int nPos = -1;
            // A drop on a panel put the element into Row1, so the holder is the panel's child item
            // whose header is that row. If no such child exists, nothing is shown.
            if (item.Header is ZwRibbonPanelSource)
                holder = item.Items.OfType<ZwTreeViewItem>().FirstOrDefault(s => s.Header == el.Parent);
            else if (el.Parent != null && el.Parent != item.Header)
            {
                holder = item.Parent as ZwTreeViewItem;
                nPos = holder == null ? -1 : holder.Items.IndexOf(item) + 1;
            }
            if (holder == null || holder.Node == null)
                return;
            // Rows and toolbar items take the new node at the end.
            if (nPos < 0)
                nPos = holder.Items.Count;
            ZwTreeNode node = new ZwTreeNode(el);
            // The node index is clamped to the sub-node count, so an item list longer than the
            // node list does not push the insert position past the node list.
            holder.Node.GetSubNode().Insert(Math.Min(nPos, holder.Node.GetSubNode().Count), node);
            ZwTreeViewItem child = new ZwTreeViewItem();
            // The child inherits the holder's read-only state. It is put into the holder's Items
            // before Init binds it to the node.
            child.IsReadOnly = holder.IsReadOnly;
            holder.Items.Insert(nPos, child);
            child.Init(node);
            // Expanding the holder and selecting the child show the new element at once.
            holder.IsExpanded = true;
            child.IsSelected = true;
        }

        /// <summary>
        /// Add-command menu item of the context menu built most recently. imgNew runs its command,
        /// and it stays null until an item has loaded.
        /// </summary>
        MenuItem m_newMenuItem = null;
        /// <summary>
        /// Runs each time an item container loads. It builds the item's context menu (new, copy,
        /// insert and rename, plus delete for commands typed with the combo entry 2 caption),
        /// blocks drops onto the item, and hooks F2 rename and, for those same commands, the Delete
        /// key.
        /// </summary>
        void ListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            if (item == null)
                return;

            bool bCustomCommand = false;
            ZwMenuMacro m = item.Content as ZwMenuMacro;
            // The tooltip shows the macro's command string.
            item.ToolTip = m.Macro.Command;
            if (m != null && string.Compare(m.Macro.type, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3448").ToString(), true) == 0)
            {
                bCustomCommand = true;
            }
            ContextMenu contextmenu = new ContextMenu();
            m_newMenuItem = CreateMenuItem(EnumContextMenu.eAddCommands, ref contextmenu, item);//新建命令
            contextmenu.Items.Add(new Separator());//分隔符

            CreateMenuItem(EnumContextMenu.eCopyCommands, ref contextmenu, item);//复制命令
            CreateMenuItem(EnumContextMenu.eInsertCommands, ref contextmenu, item);//经常性命令
            contextmenu.Items.Add(new Separator());//分隔符

            CreateMenuItem(EnumContextMenu.eRenameCommands, ref contextmenu, item);//重命名命令
            if (bCustomCommand)
                CreateMenuItem(EnumContextMenu.eDelCommands, ref contextmenu, item);//删除命令

            item.ContextMenu = contextmenu;
            item.PreviewDragOver += new DragEventHandler(UCCommand_PreviewDragOver);
            //判断是否新建的命令，如果是新建的命令，选中该命令
            if (m_bIsNewCommand)
            {
                m_OldSelectedItem = m_SelectedItem;
                m_SelectedItem = item;
                m_bIsNewCommand = false;
            }

            if(bCustomCommand)
                item.KeyUp += new KeyEventHandler(UCCommand_KeyUp);

            item.KeyDown += new KeyEventHandler(newItem_KeyDown);
        }
        /// <summary>
        /// F2 opens rename only on the tracked item, which mouse presses, selection changes and new
        /// commands keep current.
        /// </summary>
        void newItem_KeyDown(object sender, KeyEventArgs e)
        {
            ListBoxItem item = null;
            if (sender is ListBoxItem)
            {
                item = sender as ListBoxItem;
            }

            if (item != null && item == m_SelectedItem)
            {

                if (e.Key == Key.F2)
                {
                    item.ContentTemplate = LstItemEdit;
                    m_bInRename = true;
                }
            }
        }

        /// <summary>
        /// Delete runs the same delete command as the context menu, with the resource text as its
        /// caption. It is ignored while renaming, and setting Handled stops further handling of the
        /// key.
        /// </summary>
        void UCCommand_KeyUp(object sender, KeyEventArgs e)
        {
            //必须是自定义命令才能 支持Delete 键删除二级菜单
            if (e.Key == Key.Delete && !m_bInRename)//删除command
            {
                ZwListCommandContextMenuCommand cmd = new ZwListCommandContextMenuCommand(EnumContextMenu.eDelCommands, sender as ListBoxItem);
                cmd.CommandText = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3404").ToString();
                cmd.Execute(this);
                e.Handled = true;
            }
        }
       


        #region 编辑区域
        /// <summary>
        /// Return or Escape closes the edit. Both keys restore the normal template and commit the
        /// box's text to the selected macro's Name, then broadcast the new text and ask the command
        /// tree to refresh.
        /// </summary>
        void TxtEditName_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return && e.Key != Key.Escape && e.Key != Key.Return)
                return;

            TextBox tb = sender as TextBox;
            ListBoxItem viz = ZwWpfHelp.FindVisualParent<ListBoxItem>(tb);
            if(viz != null)
            {
                viz.ContentTemplate = LstItemNormal;
                m_bInRename = false;
            }
            if(LstCommand.SelectedItem != null)
            {
                ZwMenuMacro zmc = LstCommand.SelectedItem as ZwMenuMacro;
                // The name goes to the list's selected macro, which is the item being edited when
                // rename was started from F2 or from the selection.
                zmc.UpdateField("Name", (sender as TextBox).Text);
            }
            
            
            m_MsgCenter.SendMessage(null, null, MsgType.INSERT_NEWCOMMAND, (sender as TextBox).Text, null);
            m_MsgCenter.SendMessage(null, null, MsgType.UPDATE_CMDTREEVIEW, null, null);
        }
        /// <summary>
        /// Rejects drops on the list and its items: setting the effect to None makes the cursor
        /// show that nothing can be dropped here.
        /// </summary>
        void UCCommand_PreviewDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
        }
        /// <summary>
        /// A double click asks, through the message center, for the clicked item to enter rename
        /// mode. The INSERT_SINGLECOMMANDINFO case in OnMessage performs the switch.
        /// </summary>
        void ListBoxItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            m_MsgCenter.SendMessage(null, null, MsgType.INSERT_SINGLECOMMANDINFO, sender, null);
        }
        
        /// <summary>
        /// Fills the new edit box from the item's data: the name text, or, when that is empty, the
        /// string resource named by its sUID. It then focuses the box and selects all, so typing
        /// replaces the name.
        /// </summary>
        void TxtEditName_Loaded(object sender, RoutedEventArgs e)
        {
            ListBoxItem viz = ZwWpfHelp.FindVisualParent<ListBoxItem>(sender as TextBox);
            if (viz == null)
                return;
            // The item data is looked up from the container through its owning ItemsControl's
            // generator.
            ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(viz);
            object itemData = owner.ItemContainerGenerator.ItemFromContainer(viz);
            if (itemData == null && !(itemData is ZwMenuMacro))
                return;
            if (!string.IsNullOrEmpty((itemData as ZwMenuMacro).Macro.Name.sText))
                (sender as TextBox).Text = (itemData as ZwMenuMacro).Macro.Name.sText;
            else if (!string.IsNullOrEmpty((itemData as ZwMenuMacro).Macro.Name.sUID))
                (sender as TextBox).Text = ZwWpfHelp.m_ResCenter.GetResource((itemData as ZwMenuMacro).Macro.Name.sUID, EnumResourceType.Resource_string) as string;
            (sender as TextBox).Focus();
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// Leaving the box also ends rename. Both tracked containers get the normal template
        /// because a click on another item moves the tracking on preview mouse down, before focus
        /// leaves the box, so the item being edited may by then be the previous one.
        /// </summary>
        void TxtEditName_LostFocus(object sender, RoutedEventArgs e)
        {
            ListBoxItem viz = ZwWpfHelp.FindVisualParent<ListBoxItem>(sender as TextBox);
            if (m_OldSelectedItem == null)
            {
                m_SelectedItem.ContentTemplate = LstItemNormal;
                m_bInRename = false;
            }
            else
            {
                m_OldSelectedItem.ContentTemplate = LstItemNormal;
                m_SelectedItem.ContentTemplate = LstItemNormal;
                m_bInRename = false;
            }
            if (viz != null)
            {
                // Commits to the macro of the box's own container, which stays correct even when
                // the tracked item has changed.
                ZwMenuMacro zmc = viz.Content as ZwMenuMacro;
                zmc.UpdateField("Name", (sender as TextBox).Text);
            }

            
            m_MsgCenter.SendMessage(null, null, MsgType.INSERT_NEWCOMMAND, (sender as TextBox).Text, null);
            m_MsgCenter.SendMessage(null, null, MsgType.UPDATE_CMDTREEVIEW, null, null);
        }
        #endregion
        /// <summary>
        /// Makes one context menu entry. The caption is the resource named in G_CmdString_Map for
        /// eSource, or the map's string itself when no such resource exists. The ListBoxItem is
        /// both the command's target and its parameter.
        /// </summary>
        MenuItem CreateMenuItem(EnumContextMenu eSource, ref ContextMenu menu, ListBoxItem item)
        {
            MenuItem menuitem = new MenuItem();
            ZwListCommandContextMenuCommand cmd = new ZwListCommandContextMenuCommand(eSource, item);
            Object o = ZwWpfHelp.m_ResCenter.GetResource(ZwWpfHelp.G_CmdString_Map[eSource], EnumResourceType.Resource_string);
            cmd.CommandText = o == null ? ZwWpfHelp.G_CmdString_Map[eSource] : o.ToString();
            menuitem.Header = cmd.CommandText;
            menuitem.CommandParameter = item;
            menuitem.Command = cmd;
            menu.Items.Add(menuitem);

            return menuitem;
        }
        /// <summary>
        /// Returns the first free default name: the resource format filled with 1, 2, 3 and so on,
        /// skipping any name already used (ignoring case) by a main-file command of the entry 2
        /// type. With names for 1 and 2 taken, it returns the format filled with 3.
        /// </summary>
        private string GenerateNewCommandName()
        {
            string strFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3734").ToString();
            int nIndex = 1;
            List<ZwMenuMacro> lstMacro = new List<ZwMenuMacro>();
            foreach (List<ZwMacroGroup> list in m_cmds)
            {
                foreach (ZwMacroGroup macro in list)
                {
                    List<ZwMenuMacro> FavoriteMacros = macro.Macros.FindAll(s =>
                    {
                        return !string.IsNullOrEmpty(s.Macro.type) && string.Compare(s.Macro.type, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3448").ToString(), true) == 0;
                    });

                    if (FavoriteMacros != null)
                    {
                        lstMacro.AddRange(FavoriteMacros);
                    }
                }
            }

            while (lstMacro.Find(s => { return string.Compare(s.ToString(), string.Format(strFormat, nIndex), true) == 0; }) != null)
            {
                nIndex++;
            }
            return string.Format(strFormat, nIndex);
        }
        /// <summary>
        /// SendMessage and PostMessage pass straight to the shared center to satisfy IZwWpfMsg.
        /// </summary>
        public void SendMessage(object sender, Object oTarget, MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }
        public void PostMessage(object sender, Object oTarget, MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }
        /// <summary>
        /// Dispatches subscribed messages. wParam carries the subject of each message, and lParam
        /// is read only by INIT_RIBBON.
        /// </summary>
        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            switch (nId)
            {
                // Removes the macro from the list and the UID map, then focuses and scrolls to the
                // item now at the same position, or to the last item when the removed one was
                // last. With five items and index 4 removed, four remain and index 3 is focused. A
                // macro not in the list gives index -1 and nothing is focused.
                case MsgType.CMD_RENAME:
                    {
                        if (wParam == null || !(wParam is ZwMenuMacro))
                            return;
                        ZwMenuMacro mac = wParam as ZwMenuMacro;
                        int nIndex = LstCommand.Items.IndexOf(mac);
                        if (nIndex >= 0)
                            LstCommand.Items.RemoveAt(nIndex);
                        if (nIndex >= LstCommand.Items.Count)
                            nIndex = LstCommand.Items.Count - 1;
                        if (nIndex >= 0)
                        {
                            // ContainerFromIndex returns null for an item whose container has not
                            // been generated; focus is then skipped but the scroll still happens.
                            ListBoxItem focusItem = LstCommand.ItemContainerGenerator.ContainerFromIndex(nIndex) as ListBoxItem;
                            if (focusItem != null)
                                focusItem.Focus();
                            LstCommand.ScrollIntoView(LstCommand.Items[nIndex]);
                        }
                        m_dicMenuItem.Remove((wParam as ZwMenuMacro).UID);
                    }
                    break;
                // Gives the new macro the next free default name, shows and selects it, and arms
                // m_bIsNewCommand so its container is tracked when it loads. Dictionary.Add throws
                // if its UID is already in the map.
                case MsgType.INSERT_COMMAND://命令插入
                    {
                        if (wParam == null || !(wParam is ZwMenuMacro))
                            return;
                        ZwMenuMacro mm = wParam as ZwMenuMacro;
                        mm.Macro.Name.sText = GenerateNewCommandName();
                        LstCommand.Items.Add(mm);
                        m_dicMenuItem.Add(mm.UID, mm);
                        // If the combo was on another entry, this raises its handler, which
                        // rebuilds the list and map from the source collections. The selection
                        // below applies to whatever list results.
                        CmbCmd.SelectedIndex = 0;
                        mm.IsNewCommand = true;
                        LstCommand.SelectedItem = mm;
                        LstCommand.ScrollIntoView(LstCommand.SelectedItem);
                        m_bIsNewCommand = true;
                    }
                    break;
                case MsgType.INSERT_SINGLECOMMANDINFO:
                    {
                        // Switches the given item container to the edit template, which loads the
                        // name box.
                        if (wParam == null || !(wParam is ListBoxItem))
                            return;
                        (wParam as ListBoxItem).ContentTemplate = LstItemEdit;
                        m_bInRename = true;
                    }
                    break;
                case MsgType.RIBBONBUTTON_SELECTD:
                    {
                        // Stops the selection from being sent back as SelectedNode while the list
                        // follows the ribbon button.
                        m_bChangeNode = false;
                       
                        if (wParam is CUIToggleButton
                            && (wParam as CUIToggleButton).objData != null)
                        {
                            ZwRibbonElement ele = (wParam as CUIToggleButton).objData as ZwRibbonElement;
                            if (ele == null)
                                return;
                        }
                        else if (wParam is CUICustomToggleButton
                            && (wParam as CUICustomToggleButton).objData != null)//自定义按钮
                        {
                            ZwRibbonElement ele = (wParam as CUICustomToggleButton).objData as ZwRibbonElement;
                            if (ele == null)
                                return;
                            // A command button's macro is found by its MenuMacroID after switching
                            // the combo to entry 0, which rebuilds the list only if the combo was
                            // on another entry. A split button uses its first child when that
                            // child is a command button.
                            if (ele.Attrs.Keys.Contains("Id"))
                            {
                                if (string.Compare(ele.Attrs["Id"].ToString(), "RibbonCommandButton", true) == 0)
                                {
                                    string sUid = ele.Attrs["MenuMacroID"] == null ? string.Empty : ele.Attrs["MenuMacroID"].ToString();
                                    if (!string.IsNullOrEmpty(sUid))
                                    {
                                        CmbCmd.SelectedIndex = 0;
                                        if (m_dicMenuItem.Keys.Contains(sUid))
                                        {
                                            ZwMenuMacro mm = m_dicMenuItem[sUid];
                                            if (mm != null)
                                            {
                                                LstCommand.ScrollIntoView(mm);
                                                LstCommand.SelectedItem = mm;
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(ele.Attrs["Id"].ToString(), "RibbonSplitButton", true) == 0)
                                {
                                    if (ele.SubElements.Count > 0)
                                    {
                                        ZwRibbonElement child = ele.SubElements[0];
                                        if (string.Compare(child.Attrs["Id"].ToString(), "RibbonCommandButton", true) == 0)
                                        {
                                            string sUid = child.Attrs["MenuMacroID"] == null ? string.Empty : child.Attrs["MenuMacroID"].ToString();
                                            if (!string.IsNullOrEmpty(sUid) && m_dicMenuItem.Keys.Contains(sUid))
                                            {
                                                ZwMenuMacro mm = m_dicMenuItem[sUid];
                                                if (mm != null)
                                                {
                                                    LstCommand.ScrollIntoView(mm);
                                                    LstCommand.SelectedItem = mm;
                                                }
                                            }
                                        }
                                    }
                                }
                                
                            }
                        }
                        m_bChangeNode = true;
                    }
                    break;
                case MsgType.CMD_SEARCHTEXT:
                    {
                        // Finds the next item whose name contains wParam's text (case-sensitive),
                        // starting at the selected item itself and wrapping to the start. With ten
                        // items and item 6 selected, it checks 6 to 9, then 0 to 5. Because the
                        // current item is checked first, repeating the same search keeps a
                        // matching selection in place.
                        int nCurrentIndex = LstCommand.SelectedIndex < 0 ? 0 : LstCommand.SelectedIndex;
                        int nFirstIndex = nCurrentIndex;
                        bool bFound = false;
                        for (; nCurrentIndex < LstCommand.Items.Count; nCurrentIndex++)
                        {
                            ZwMenuMacro mm = LstCommand.Items[nCurrentIndex] as ZwMenuMacro;
                            if (mm.Macro.Name.sText.Contains(wParam.ToString()))
                            {
                                LstCommand.SelectedIndex = nCurrentIndex;
                                LstCommand.ScrollIntoView(LstCommand.SelectedItem);
                                bFound = true;
                                break;
                            }
                        }
                        nCurrentIndex = 0;
                        if (bFound)
                            break;


                        for (; nCurrentIndex < nFirstIndex; nCurrentIndex++)
                        {
                            ZwMenuMacro mm = LstCommand.Items[nCurrentIndex] as ZwMenuMacro;
                            if (mm.Macro.Name.sText.Contains(wParam.ToString()))
                            {
                                LstCommand.SelectedIndex = nCurrentIndex;
                                bFound = true;
                                break;
                            }
                        }
                    }
                    break;
                case MsgType.INSERT_UPDATECOMMAND:
                    {
                        // After a rename in the tree, rewrites the shown name of the list item
                        // with the same UID (ignoring case) by setting the first TextBlock inside
                        // its container. An item without a generated container keeps its old text
                        // until the list is rebuilt.
                        if (wParam == null && !(wParam is ZwMacro))
                            return;
                        ZwMenuMacro mac = wParam as ZwMenuMacro;
                        int nIndex = LstCommand.Items.IndexOf(mac);
                        //左侧树重命名之后
                        var ws = LstCommand.Items.Cast<ZwMenuMacro>();
                        ZwMenuMacro aim = ws.FirstOrDefault(s => { return string.Compare(mac.UID, s.UID, true) == 0; });
                        if (aim != null)
                        {
                            ListBoxItem item = LstCommand.ItemContainerGenerator.ContainerFromItem(aim) as ListBoxItem;
                            if (item != null)
                            {
                                TextBlock tx = ZwWpfHelp.FindVisualChild<TextBlock>(item);
                                if (tx != null)
                                {
                                    tx.Text = mac.Macro.Name.sText;
                                }

                            }
                        }
                    }
                    break;

                case MsgType.CMD_SELECTED_CHANGED://左侧命令树发生变化
                    {
                        // Follows a selection in the command tree by selecting the macro named by
                        // the element's MenuMacroID, with m_bChangeNode off so the list does not
                        // send it back as SelectedNode.
                        m_bChangeNode = false;
                        ZwRibbonElement ele = wParam as ZwRibbonElement;

                        string sUid = ele.Attrs["MenuMacroID"] == null ? string.Empty : ele.Attrs["MenuMacroID"].ToString();
                        if (!string.IsNullOrEmpty(sUid))
                        {
                            CmbCmd.SelectedIndex = 0;
                            if (m_dicMenuItem.Keys.Contains(sUid))
                            {
                                ZwMenuMacro mm = m_dicMenuItem[sUid];
                                if (mm != null)
                                {
                                    LstCommand.ScrollIntoView(mm);
                                    LstCommand.SelectedItem = mm;
                                }
                            }
                        }
                        m_bChangeNode = true;
                    }
                    break;
                // Sets a command button element's CmdName from the main-file macro with its
                // MenuMacroID. The break leaves only the innermost loop, so the search continues
                // through the remaining groups, and a later macro with the same UID would set the
                // name last.
                case MsgType.CMD_RIBBONELEMENT_UPDATE://同步左侧树CmdName
                    {
                        if (wParam == null || !(wParam is ZwRibbonElement))
                            return;
                        if (string.Compare((wParam as ZwRibbonElement).CtrName, "RibbonCommandButton", true) != 0)
                            return;

                        string sUid = null;
                        if ((wParam as ZwRibbonElement).Attrs.Keys.Contains("MenuMacroID"))
                        {
                            sUid = (wParam as ZwRibbonElement).Attrs["MenuMacroID"].ToString();
                        }
                        if (string.IsNullOrEmpty(sUid))
                        {
                            break;
                        }
                        foreach (List<ZwMacroGroup> list in m_cmds)
                        {
                            foreach (ZwMacroGroup macro in list)
                            {
                                List<ZwMenuMacro> groupMacros = macro.Macros;
                                foreach (ZwMenuMacro mm in groupMacros)
                                {
                                    if (string.Compare(sUid, mm.UID, true) == 0)
                                    {
                                        (wParam as ZwRibbonElement).CmdName = mm.Macro.Name.sText;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                    break;
                // Works in the opposite direction to the case above: it copies the element's
                // CmdName into the matching macro's name, and into the list item's shown text when
                // that macro is listed.
                case MsgType.UPDATE_LISTBOX_RENAME://左侧树重命名后，列表同步显示
                    {
                        if (wParam == null || !(wParam is ZwRibbonElement))

                            return;
                        if (string.Compare((wParam as ZwRibbonElement).CtrName, "RibbonCommandButton", true) != 0)
                            return;
                        ZwRibbonElement rib = wParam as ZwRibbonElement;

                        string sUid = null;
                        if (rib.Attrs.Keys.Contains("MenuMacroID"))
                        {
                            sUid = rib.Attrs["MenuMacroID"].ToString();
                        }
                        if (string.IsNullOrEmpty(sUid))
                        {
                            break;
                        }
                        foreach (List<ZwMacroGroup> list in m_cmds)
                        {
                            foreach (ZwMacroGroup macro in list)
                            {
                                List<ZwMenuMacro> groupMacros = macro.Macros;
                                foreach (ZwMenuMacro mm in groupMacros)
                                {
                                    if (string.Compare(sUid, mm.UID, true) == 0)
                                    {
                                        mm.Macro.Name.sText = rib.CmdName;
                                        if (LstCommand.Items.Contains(mm))
                                        {
                                            ListBoxItem item = LstCommand.ItemContainerGenerator.ContainerFromItem(mm) as ListBoxItem;
                                            TextBlock tx = ZwWpfHelp.FindVisualChild<TextBlock>(item);
                                            if (tx != null)
                                            {
                                                tx.Text = rib.CmdName;
                                            }
                                        }
                                        break;
                                    }


                                }

                            }
                        }
                    }
                    break;
                // Refreshes the list item's first Image from the macro's small image resource.
                // When the resource yields no image, the tree is sent the image name and
                // G_TempImage is shown instead.
                case MsgType.UPDATE_ICON_LARGEICON://同步命令列表的图片信息
                    {
                        if (wParam == null || !(wParam is ZwMenuMacro))
                            return;

                        ZwMenuMacro mac = wParam as ZwMenuMacro;
                        var ws = LstCommand.Items.Cast<ZwMenuMacro>();
                        ZwMenuMacro aim = ws.FirstOrDefault(s => { return string.Compare(mac.UID, s.UID, true) == 0; });
                        if (aim == null)
                        {
                            break;
                        }

                        ListBoxItem item = LstCommand.ItemContainerGenerator.ContainerFromItem(aim) as ListBoxItem;
                        if (item == null)
                        {
                            break;
                        }

                        Image im = ZwWpfHelp.FindVisualChild<Image>(item);
                        if (im == null)
                        {
                            break;
                        }
                        im.Source = ZwWpfHelp.m_ResCenter.GetResource(aim.Macro.sSmallImage, EnumResourceType.Resource_icon) as ImageSource;
                        if (im.Source == null)
                        {
                            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.UPDATE_CMDTREEVIEW_TEMP, null, aim.Macro.sSmallImage);
                            im.Source = ZwWpfHelp.G_TempImage as ImageSource;
                        }
                    }
                    break;
                // Received here without any action.
                case MsgType.UPDATE_CMDTREEVIEW_TEMP://左侧的树处理完图片信息
                    {

                    }
                    break;

                // Adds a further file: its macros go into m_OtherCommands tagged with its menu
                // name, and a combo entry is inserted for it. A file without a menu group is
                // skipped.
                case MsgType.INSERT_LOADCOMMAND://加载其他文件，命令列表添加其他文件的命令
                    {
                        if (wParam == null && !(wParam is ICUIFile))

                            return;
                        if ((wParam as ZwCUIFile).m_MenuGroup == null)
                            return;
                        AddCuiFileMacros(wParam as ICUIFile);
                        InsertCmbInfo(wParam as ICUIFile);
                    }
                    break;

                // First leaves custom mode. An int lParam of 1 selects eMain and rebuilds from
                // m_Files, while 0 selects eAll, rebuilds, and also loads the tree's enterprise
                // and partial files into m_OtherCommands. Any other int does nothing beyond that
                // first message. Without an int lParam, wParam is a single file shown on its own
                // in eCustom.
                case MsgType.INIT_RIBBON://初始化ribbon命令
                    {
                        //把自定义命令取消
                        SendMessage(null, null, MsgType.RIBBON_EXIT_INCUSTOM, null, null);
                        //如果lParam参数不为空，则为定制CUI的方式打开，则第一个的命令列表里为全部命令，第二个命令列表为当前cui的命令列表
                        //如果lParam为空，则第一个命令列表为当前CUI的命令列表，第二个命令列表更指定项的命令列表为当前指向项的命令列表
                        if (lParam != null && lParam is int)
                        {
                            if (Convert.ToInt32(lParam) == 1)
                            {
                                m_CmdDspType = EnumCmdDspType.eMain;
                                SetCUIFiles(m_Files);
                                ZwCUIMainTree tree = wParam as ZwCUIMainTree;
                                m_pCurFile = tree.MainCuiFile;

                            }
                            else if (Convert.ToInt32(lParam) == 0)
                            {
                                m_CmdDspType = EnumCmdDspType.eAll;
                                SetCUIFiles(m_Files);
                                ZwCUIMainTree tree = wParam as ZwCUIMainTree;
                                m_pCurFile = tree.MainCuiFile;
                                // A null enterprise file is skipped by AddCuiFileMacros.
                                AddCuiFileMacros(tree.EnterpriseCuiFile);
                                if (tree.PartCUIFiles != null)
                                {
                                    foreach (var item in tree.PartCUIFiles)
                                    {
                                        AddCuiFileMacros(item.Key);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (wParam == null && !(wParam is ZwCadCUIFile))
                                return;
                            if ((wParam as ZwCadCUIFile).m_MenuGroup == null)
                                return;
                            (wParam as ZwCadCUIFile).IsCurrentFile = true;
                            m_CmdDspType = EnumCmdDspType.eCustom;
                            m_pCurFile = wParam as ZwCadCUIFile;
                            // All main-file state is dropped, so eCustom lists come only from
                            // m_OtherCommands.
                            m_dicMenuItem.Clear();
                            m_cmds.Clear();
                            m_controlType.Clear();
                            LstCommand.Items.Clear();
                            // Toggling between entries guarantees a change of index (0 goes to 1,
                            // any other index goes to 0), so the combo handler runs and fills the
                            // list for the new mode.
                            if (CmbCmd.SelectedIndex == 0)
                                CmbCmd.SelectedIndex = 1;
                            else
                                CmbCmd.SelectedIndex = 0;

                        }

                    }
                    break;
                case MsgType.RIBBON_SELECTED_INCUSTOM:
                    {
                        // While this is set, selection in the list does not change SelectedNode.
                        m_bInCustom = true;
                        break;
                    }
                case MsgType.RIBBON_NOSELECTED_INCUSTOM:
                    {
                        m_bInCustom = false;
                        break;
                    }
                default:
                    break;
            }
        }
        void AddCuiFileMacros(ICUIFile pFile)
        {
            // Earlier macros of pFile are replaced and those of other files stay; a null pFile
            // adds nothing.
            if (pFile == null)
                return;
            ZwCadCUIFile cadFile = pFile as ZwCadCUIFile;
            // Removal goes by type, so any macro already tagged with this menu name is dropped,
            // whichever file it came from.
            m_OtherCommands.RemoveAll(s => string.Compare(s.Macro.type, cadFile.MenuFileName, true) == 0);
            List<ZwMacroGroup> lstGroups = cadFile.m_MenuGroup.MacroGroup;
            foreach (ZwMacroGroup mGroup in lstGroups)
            {
                foreach (ZwMenuMacro mMenu in mGroup.Macros)
                {
                    // The file's own macro objects are retagged: their type becomes the menu file
                    // name, which the file-entry and eCustom filters compare against.
                    mMenu.Macro.type = cadFile.MenuFileName;
                    m_OtherCommands.Add(mMenu);
                }
            }
        }
        /// <summary>
        /// Opens the search dialog modally with source 1; the method returns when the dialog
        /// closes.
        /// </summary>
        private void imgFind_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZwFrmSearch frm = new ZwFrmSearch();
            frm.SetSource(1);//搜索命令
            frm.ShowDialog();
        }

        /// <summary>
        /// Runs the add-command of the most recently built context menu. Nothing happens before any
        /// list item has loaded.
        /// </summary>
        private void imgNew_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_newMenuItem != null)
                m_newMenuItem.Command.Execute(this);
        }
        /// <summary>
        /// One combo entry. nIndex selects the case in CmbCmd_SelectionChanged, pFile is set only
        /// for file entries, and ToString gives the caption that the combo shows and the default
        /// case looks up in m_DicCmdType.
        /// </summary>
        internal class CmbInfo
        {
            internal int nIndex;
            internal string sName;
            internal ICUIFile pFile;
            internal CmbInfo(int n, string s)
            {
                nIndex = n;
                sName = s;
            }
            public override string ToString()
            {
                return sName;
            }

        }
        /// <summary>
        /// Fills the sixteen fixed entries with indices 0 to 15 in order. Entries 0 to 3 have their
        /// own cases, while entries 4 to 15 reach the default case. Their captions come from the
        /// same resources as the keys of m_DicCmdType, so each one maps to its category.
        /// </summary>
        void InitCmbInfo()
        {
            CmbCmd.Items.Clear();
            int nIndex = 0;
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3551").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3445").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3448").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3560").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3558").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3762").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3285").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3580").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3576").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3577").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3578").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3574").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3575").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB2257").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3276").ToString());
            AddCmbInfo(nIndex++, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3579").ToString());
        }
        void AddCmbInfo(int nIndex, string sName)
        {
            CmbInfo info = new CmbInfo(nIndex, sName);
            CmbCmd.Items.Add(info);
        }
        /// <summary>
        /// Inserts a file entry just before the entry with index 2, or at the end when there is
        /// none, and gives it index Count + 1 so it falls to the default case. With the sixteen
        /// fixed entries, the first file gets index 17 at position 2. A second file gets 18 and
        /// lands at position 3, after the first, because the index-2 entry has moved down.
        /// </summary>
        void InsertCmbInfo(ICUIFile p)
        {
            int nIndex = 0;
            int n = 0;
            foreach (CmbInfo cm in CmbCmd.Items)
            {
                if (cm.nIndex == 2)
                    break;
                n++;
            }
            nIndex = CmbCmd.Items.Count + 1;
            // The caption is the menu file name, a space, and a resource suffix.
            string sCaption = (p as ZwCadCUIFile).MenuFileName + " " + ZwWpfHelp.m_ResCenter.GetResource("ID_RB3461").ToString();
            CmbInfo info = new CmbInfo(nIndex, sCaption);
            info.pFile = p;
            CmbCmd.Items.Insert(n, info);
        }
        /// <summary>
        /// Removes the entry for the file with the same menu name (ignoring case) and rebuilds
        /// m_OtherCommands, keeping only macros whose type is non-empty and differs from that name.
        /// When no entry matches, m_OtherCommands is left untouched.
        /// </summary>
        void DelCmbInfo(ICUIFile p)
        {
            if (p == null)
                return;
            string file = (p as ZwCadCUIFile).MenuFileName;
            CmbInfo info = null;
            foreach (CmbInfo cm in CmbCmd.Items)
            {
                if (cm.pFile != null)
                {
                    string sName = (cm.pFile as ZwCadCUIFile).MenuFileName;
                    if (string.Compare(file, sName, true) == 0)
                    {
                        info = cm;
                        break;
                    }
                }
            }
            if (info != null)
            {
                CmbCmd.Items.Remove(info);
                //删除
                List<ZwMenuMacro> lstOther = new List<ZwMenuMacro>();
                foreach (ZwMenuMacro macro in m_OtherCommands)
                {
                    if (!string.IsNullOrEmpty(macro.Macro.type) && string.Compare(macro.Macro.type, file, true) != 0)
                    {
                        lstOther.Add(macro);
                    }
                }
                m_OtherCommands.Clear();
                m_OtherCommands = lstOther;
            }
        }
    }
}
