/*
 * Handles the ribbon's messages and builds the ribbon controls those messages ask for. OnMessage
 * routes each message by type. Command messages open and close the external reference contextual
 * tab, and each ended command refills the undo and redo history lists. Requests for drop-down
 * controls go through AddCustomControl. It has CreateCustomControl make the control named by the
 * element's Id, attach its handlers and list its message types. It then subscribes the control and
 * keeps it in one of three lists, which DestroyControls later walks. The undo and redo split
 * buttons are stored in m_qtUndo and m_qtRedo so that FillUndoRedoLists can reach them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvnoTec.Controls.ZwRibbon;
using ZwRibbonBase;
using ZwRibbonSupport;

namespace ZwRibbonControls
{
    /// <summary>
    /// Message interface of the ribbon, and the drop-down controls and undo/redo buttons it makes
    /// when the workspace's ribbon menu asks for them while it builds the panels.
    /// </summary>
    public partial class CuiRibbon : UserControl, IRibbonUI, IZwWpfMsg
    {
        /// <summary>
        /// Run by the launcher button of a RibbonGroupWithDlg group, with the group's Tag as
        /// parameter.
        /// </summary>
        public static readonly RoutedCommand DialogLauncherCommand = new RoutedCommand("DialogLauncher", typeof(CuiRibbon));

        /// <summary>
        /// Forwards the message unchanged to the ribbon's m_MsgCenter; PostMessage below does the
        /// same through the centre's post call.
        /// </summary>
        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            // Message types with no case here are ignored.
            switch (nId)
            {
                case MsgType.Ribbon_WindowSwitch:
                    // wParam is Ribbon.ZwIsClassic: the classic interface keeps the short menu.
                    if (wParam is bool)
                        SetApplicationMenuOnRibbonVisibleEvent(!(bool)wParam);
                    break;
                // A wParam that is not a string clears the child title to the empty string.
                case MsgType.Ribbon_Dwgname:
                    SetChildTitle(wParam is string ? (string)wParam : string.Empty);
                    break;
                // All three command messages go to OnCommandState. Only an ended command refills
                // the undo and redo lists, since a cancelled or starting command is not treated as
                // changing the history.
                case MsgType.Ribbon_CommandWillStart:
                case MsgType.Ribbon_CommandEnded:
                case MsgType.Ribbon_CommandCancelled:
                    OnCommandState(nId, wParam as string);
                    if (nId == MsgType.Ribbon_CommandEnded)
                        FillUndoRedoLists();
                    break;
                case MsgType.Ribbon_Undo:
                case MsgType.Ribbon_Redo:
                    // wParam is the row to add to and lParam is the ribbon element. A value of the
                    // wrong type becomes null, and AddUndoRedoButton then adds nothing.
                    AddUndoRedoButton(nId == MsgType.Ribbon_Undo, wParam as FrameworkElement, lParam as ZwRibbonElement);
                    break;
                case MsgType.Ribbon_AddLayer:
                case MsgType.Ribbon_AddColor:
                case MsgType.Ribbon_AddLineType:
                case MsgType.Ribbon_AddLineWeight:
                case MsgType.Ribbon_AddTextStyle:
                case MsgType.Ribbon_AddDimStyleDwg:
                case MsgType.Ribbon_AddTableStyle:
                case MsgType.Ribbon_AddMultileaderStyle:
                case MsgType.Ribbon_AddVisualstyle:
                case MsgType.Ribbon_AddUcs:
                case MsgType.Ribbon_AddView:
                case MsgType.Ribbon_AddViewport:
                case MsgType.Ribbon_AddMenu:
                    // The message type is not passed on: AddCustomControl picks the control from
                    // the element's Id alone, so every one of these thirteen types builds the same
                    // way.
                    AddCustomControl(wParam as FrameworkElement, lParam as ZwRibbonElement);
                    break;
                default:
                    break;
            }
        }

        private void DialogLauncher_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is the group's Tag. Only a macro whose command is non-empty is run.
            ZwMenuMacro pMacro = e.Parameter as ZwMenuMacro;
            if (pMacro != null && pMacro.Macro != null && !string.IsNullOrEmpty(pMacro.Macro.Command))
                ZwNetBase.ExecuteCommand(pMacro.Macro.Command);
            // The command is marked handled even when nothing ran, so it is not routed further.
            e.Handled = true;
        }

        /// <summary>
        /// Opens the ribbon's context menu (GetContextMenu) on the right-clicked element.
        /// </summary>
        internal void ShowContextMenu(FrameworkElement element)
        {
            // A new menu is made on each right-click, holding the single entry that GetContextMenu
            // returns.
            System.Windows.Controls.Ribbon.RibbonContextMenu menu = new System.Windows.Controls.Ribbon.RibbonContextMenu();
            menu.Items.Add(GetContextMenu());
            menu.PlacementTarget = element;
            // The menu is also left as the element's ContextMenu, so it stays attached after it
            // closes.
            element.ContextMenu = menu;
            // PlacementTarget is set before the menu opens, so the menu appears at the element.
            menu.IsOpen = true;
        }

        /// <summary>
        /// A reference edit session (REFEDIT until REFCLOSE) shows the edit group in the external
        /// reference contextual tab; the tab selected before it is selected again afterwards.
        /// </summary>
        private void OnCommandState(MsgType nId, string sCommand)
        {
            // Matching is done on the normalised name, so a macro such as "^C^C_.refedit" counts
            // as REFEDIT.
            string sName = GetGlobalCommandName(sCommand);
            if (nId == MsgType.Ribbon_CommandWillStart && sName == "REFEDIT")
            {
                // The tab is reused while it is still in the ribbon. Otherwise a new one is made,
                // and it takes both its header and its contextual group header from m_RefGroup.
                if (m_TabExreference == null || !Ribbon.Items.Contains(m_TabExreference))
                {
                    m_TabExreference = new RibbonTab();
                    m_TabExreference.Header = m_RefGroup.Header;
                    m_TabExreference.ContextualTabGroupHeader = m_RefGroup.Header;
                    Ribbon.Items.Add(m_TabExreference);
                }
                // The current tab is saved before the reference tab is selected; saving later
                // would record the reference tab itself as the one to return to.
                SaveCurrentTab(Ribbon.SelectedItem as RibbonTab);
                AddEditGroupToTab(m_TabExreference);
                m_RefGroup.Visibility = Visibility.Visible;
                m_TabExreference.IsSelected = true;
            }
            else if ((nId == MsgType.Ribbon_CommandEnded && sName == "REFCLOSE") || (nId == MsgType.Ribbon_CommandCancelled && sName == "REFEDIT"))
            {
                // With no reference tab there is nothing to remove or restore.
                if (m_TabExreference == null)
                    return;
                // The edit group is removed by the name stored under this resource id.
                string sGroup = ZwWpfHelp.m_ResCenter.GetResource("ID_RB2248", EnumResourceType.Name) as string;
                RemoveGroupFromTab(sGroup, m_TabExreference);
                Ribbon.Items.Remove(m_TabExreference);
                // The reference is cleared so that the next REFEDIT builds a fresh tab.
                m_TabExreference = null;
                m_RefGroup.Visibility = Visibility.Collapsed;
                RibbonTab tab = GetCurrentTabInSaved();
                // The saved tab is reselected only if it is still in the ribbon.
                if (tab != null && Ribbon.Items.Contains(tab))
                    tab.IsSelected = true;
            }
        }

        /// <summary>
        /// "^C^C_.refedit" gives "REFEDIT".
        /// </summary>
        private static string GetGlobalCommandName(string sCommand)
        {
            // A null or empty macro gives an empty name, which matches no command.
            if (string.IsNullOrEmpty(sCommand))
                return string.Empty;
            // Removes every "^C" (this is case sensitive), then surrounding blanks, then leading
            // underscores, dots, hyphens and apostrophes. For example, "^C^C_.refedit" becomes
            // "_.refedit" and then "refedit".
            string s = sCommand.Replace("^C", "").Trim().TrimStart('_', '.', '-', '\'');
            // Cuts the name at the first space or semicolon; for example, "_line 0,0" keeps
            // "line".
            int nEnd = s.IndexOfAny(new char[] { ' ', ';' });
            // Upper-casing makes the comparisons in OnCommandState case independent.
            return (nEnd < 0 ? s : s.Substring(0, nEnd)).ToUpperInvariant();
        }

        /// <summary>
        /// Keeps the history drop-downs filled between openings (the drop-down handlers refill
        /// them on opening), so a split button is not left without items to open.
        /// </summary>
        private void FillUndoRedoLists()
        {
            // While RedoUndoNet is null, neither list is refilled.
            if (RedoUndoNet == null)
                return;
            // An open list is left alone: its entry's click is what ran the command.
            if (m_qtUndo != null && !m_qtUndo.IsDropDownOpen)
                ID_QTUndo_DropDownOpened(m_qtUndo, EventArgs.Empty);
            // Same rule for the redo list as for the undo list above.
            if (m_qtRedo != null && !m_qtRedo.IsDropDownOpen)
                ID_QTRedo_DropDownOpened(m_qtRedo, EventArgs.Empty);
        }

        private void AddUndoRedoButton(bool bUndo, FrameworkElement pParent, ZwRibbonElement element)
        {
            // Without a row or an element, no button is made.
            if (pParent == null || element == null)
                return;
            RibbonSplitButton btn = new RibbonSplitButton();
            // The Tag keeps the element's Id, as AddCustomControl does for its controls.
            btn.Tag = GetAttrsValue(element, "Id");
            btn.Label = element.Name;
            btn.ToolTipTitle = element.Name;
            string sImage = GetAttrsValue(element, "SmallImage");
            // Falls back to the large image name when the element has no small image. The same
            // name is then loaded at 16 and at 32 pixels.
            if (string.IsNullOrEmpty(sImage))
                sImage = GetAttrsValue(element, "LargeImage");
            btn.SmallImageSource = ZwWpfHelp.m_ResCenter.GetResource(sImage, EnumResourceType.ImageWpf, new System.Drawing.Size(16, 16)) as ImageSource;
            btn.LargeImageSource = ZwWpfHelp.m_ResCenter.GetResource(sImage, EnumResourceType.ImageWpf, new System.Drawing.Size(32, 32)) as ImageSource;
            btn.Loaded += new RoutedEventHandler(RedoUndo_Loaded);
            // Undo and redo get matching handler sets. The new button replaces any earlier one in
            // m_qtUndo or m_qtRedo, so FillUndoRedoLists refreshes only the latest.
            if (bUndo)
            {
                btn.Click += new RoutedEventHandler(Undo_Click);
                btn.DropDownOpened += new EventHandler(ID_QTUndo_DropDownOpened);
                btn.DropDownClosed += new EventHandler(ID_QTUndo_DropDownClosed);
                btn.IsEnabledChanged += new DependencyPropertyChangedEventHandler(m_qtUndo_IsEnabledChanged);
                m_qtUndo = btn;
            }
            else
            {
                btn.Click += new RoutedEventHandler(Redo_Click);
                btn.DropDownOpened += new EventHandler(ID_QTRedo_DropDownOpened);
                btn.DropDownClosed += new EventHandler(ID_QTRedo_DropDownClosed);
                btn.IsEnabledChanged += new DependencyPropertyChangedEventHandler(m_qtRedo_IsEnabledChanged);
                m_qtRedo = btn;
            }
            AddSubElement(pParent, btn);
        }

        /// <summary>
        /// Creates the drop-down control the element's Id names (the Id table of
        /// UCGroup.AddSubElement), wires it to its handlers and messages, and puts it in its row.
        /// </summary>
        private void AddCustomControl(FrameworkElement pParent, ZwRibbonElement element)
        {
            // Without a row or an element, no control is made.
            if (pParent == null || element == null)
                return;
            string sId = GetAttrsValue(element, "Id");
            Control ctrl = CreateCustomControl(sId);
            // An unknown Id yields no control, and the element is left out of the row.
            if (ctrl == null)
                return;
            double dWidth;
            ctrl.Tag = sId;
            // MinWidth is parsed with the current culture. Missing, unparseable, zero or negative
            // values give 150; for example, "200" gives 200 and "-5" gives 150.
            ctrl.Width = double.TryParse(GetAttrsValue(element, "MinWidth"), out dWidth) && dWidth > 0 ? dWidth : 150;
            // List and combo controls take the Id as strTag and register with the message centre.
            // For the list controls, ReRegistObject subscribes the message types that
            // CreateCustomControl has already added, so the types must be added before this call.
            if (ctrl is ComboBoxBase)
            {
                ComboBoxBase cmb = ctrl as ComboBoxBase;
                cmb.strTag = sId;
                cmb.ReRegistObject();
                m_ComboBoxControls.Add(cmb);
            }
            else if (ctrl is ListBoxBase)
            {
                ListBoxBase lst = ctrl as ListBoxBase;
                lst.strTag = sId;
                lst.ReRegistObject();
                m_ListControls.Add(lst);
            }
            else
            {
                // Only the spinner among the other controls registers. The find text control is
                // only kept in the list and receives no messages.
                if (ctrl is NumericSpinnerControl)
                    (ctrl as NumericSpinnerControl).ReRegistObject();
                m_OtherCustomControls.Add(ctrl);
            }
            // The control joins its row only after it is registered.
            AddSubElement(pParent, ctrl);
        }

        private static bool IsId(string sId, string sName)
        {
            // The comparison ignores case, so "layercontrol" matches "LayerControl". A null Id
            // matches none of the names.
            return string.Compare(sId, sName, true) == 0;
        }

        private static void AddSubMessages(Action<MsgType> add, params MsgType[] types)
        {
            // Lets one call add a whole set of message types to a control's subscription list.
            foreach (MsgType type in types)
                add(type);
        }

        /// <summary>
        /// Maps an element Id to a new control with its handlers and message types attached.
        /// Unknown Ids give null. Each message list is only recorded here; AddCustomControl
        /// subscribes it later.
        /// </summary>
        private Control CreateCustomControl(string sId)
        {
            if (IsId(sId, "LayerControl"))
            {
                ZwComboBox4Layer cmb = new ZwComboBox4Layer();
                cmb.MessageProcudureEvent += layer_MessageProcudureEvent;
                cmb.DropDownOpened += layer_DropDownOpened;
                cmb.DropDownClosed += layer_DropDownClosed;
                cmb.SelectionChanged += layer_SelectionChanged;
                cmb.LayerStateChangeEvent += layer_LayerStateChangeEvent;
                cmb.PreLayerStateChangeEvent += layer_PreLayerStateChangeEvent;
                AddSubMessages(cmb.AddSubMessage, MsgType.MSG_Layer_internalA, MsgType.MSG_Layer_internalB, MsgType.MSG_Layer_Confilter,
                    MsgType.MSG_Layer_Confilter_Named, MsgType.MSG_Layer_ModifyLayer, MsgType.MSG_Layer_setcurlayer, MsgType.MSG_Layer_newlayerok,
                    MsgType.MSG_Layer_LayerFreezechanged, MsgType.MSG_Layer_LayerOnChanged, MsgType.MSG_Layer_LayerLockchanged,
                    MsgType.MSG_Layer_LayerColorChanged);
                return cmb;
            }
            if (IsId(sId, "AcObjectColorCombo"))
            {
                ZwComboBox4Color cmb = new ZwComboBox4Color();
                cmb.MessageProcudureEvent += color_MessageProcudureEvent;
                cmb.DropDownOpened += color_DropDownOpened;
                cmb.DropDownClosed += color_DropDownClosed;
                cmb.SelectionChanged += color_SelectionChanged;
                cmb.DataUpdateEvent += color_DataUpdateEvent;
                AddSubMessages(cmb.AddSubMessage, MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_WORKSPACE, MsgType.UPDATE_WORKINGCOMMAND,
                    MsgType.UPDATE_COLORSTYLEINFO, MsgType.UPDATE_COLORSTYLENAME);
                return cmb;
            }
            if (IsId(sId, "AcLinetypeCombo"))
            {
                ZwComboBox4LineType cmb = new ZwComboBox4LineType();
                cmb.MessageProcudureEvent += linetype_MessageProcudureEvent;
                cmb.DropDownOpened += linetype_DropDownOpened;
                cmb.DropDownClosed += linetype_DropDownClosed;
                cmb.SelectionChanged += linetype_SelectionChanged;
                cmb.DataUpdateEvent += linetype_DataUpdateEvent;
                cmb.DestroyEvent += cbLineType_DestroyEvent;
                AddSubMessages(cmb.AddSubMessage, MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_LINETYPE, MsgType.UPDATE_WORKSPACE,
                    MsgType.UPDATE_WORKINGCOMMAND, MsgType.UPDATE_LT_MANAGER, MsgType.MSG_Destroy);
                return cmb;
            }
            if (IsId(sId, "AcLineWeightCombo"))
            {
                ZwComboBox4LineWeight cmb = new ZwComboBox4LineWeight();
                cmb.MessageProcudureEvent += lineweight_MessageProcudureEvent;
                cmb.DropDownOpened += lineweight_DropDownOpened;
                cmb.DropDownClosed += lineweight_DropDownClosed;
                cmb.SelectionChanged += lineweight_SelectionChanged;
                cmb.DataUpdateEvent += lineweight_DataUpdateEvent;
                cmb.DestroyEvent += lineweight_DestroyEvent;
                AddSubMessages(cmb.AddSubMessage, MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_LINEWEIGHT, MsgType.UPDATE_LWTYPENAME,
                    MsgType.UPDATE_WORKSPACE, MsgType.UPDATE_WORKINGCOMMAND, MsgType.UPDATE_LW_ANALYST, MsgType.DEFAULT_LINEWEIGHT_VALUE,
                    MsgType.UPDATE_ALLLINEWEIGHTIMAGE, MsgType.MSG_Destroy);
                return cmb;
            }
            if (IsId(sId, "AcTextStyleCombo"))
            {
                ZwComboBox4Font cmb = new ZwComboBox4Font();
                cmb.MessageProcudureEvent += textstyle_MessageProcudureEvent;
                cmb.DropDownOpened += textstyle_DropDownOpened;
                cmb.DropDownClosed += textstyle_DropDownClosed;
                cmb.SelectionChanged += textstyle_SelectionChanged;
                cmb.DataUpdateEvent += cbTextStyle_DataUpdateEvent;
                cmb.DestroyEvent += cbTextStyle_DestroyEvent;
                AddSubMessages(cmb.AddSubMessage, MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_TEXTSTYLE, MsgType.UPDATE_WORKSPACE,
                    MsgType.UPDATE_TEXTSTYLENAME, MsgType.MSG_Destroy);
                return cmb;
            }
            if (IsId(sId, "AcTFontSizeCombo"))
            {
                // fontsize_SelectionChanged is attached by its own drop-down handlers while the list is open.
                ZwComboBox cmb = new ZwComboBox();
                cmb.MessageProcudureEvent += fontsize_MessageProcudureEvent;
                cmb.DropDownOpened += fontsize_DropDownOpened;
                cmb.DropDownClosed += fontsize_DropDownClosed;
                // This combo listens only for environment and font size updates.
                AddSubMessages(cmb.AddSubMessage, MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_FONTSIZE);
                return cmb;
            }
            if (IsId(sId, "AcDimensionStyleCombo"))
            {
                ZwComboBox cmb = new ZwComboBox();
                cmb.MessageProcudureEvent += dimstyle_MessageProcudureEvent;
                cmb.DropDownOpened += dimstyle_DropDownOpened;
                cmb.DropDownClosed += dimstyle_DropDownClosed;
                cmb.SelectionChanged += dimstyle_SelectionChanged;
                AddSubMessages(cmb.AddSubMessage, MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_DIMSTYLE, MsgType.UPDATE_WORKSPACE,
                    MsgType.UPDATE_DIMSTYLENAME);
                return cmb;
            }
            if (IsId(sId, "AcTableStyleCombo"))
            {
                ZwComboBox cmb = new ZwComboBox();
                cmb.MessageProcudureEvent += tableStyle_MessageProcudureEvent;
                cmb.DropDownOpened += tableStyle_DropDownOpened;
                cmb.DropDownClosed += tableStyle_DropDownClosed;
                cmb.SelectionChanged += tableStyle_SelectionChanged;
                AddSubMessages(cmb.AddSubMessage, MsgType.MSG_Tablestyle_temporaryop, MsgType.MSG_Tablestyle_onedocument,
                    MsgType.MSG_Tablestyle_settablestyle);
                return cmb;
            }
            if (IsId(sId, "AcMultiLeaderStyleCombo"))
            {
                ZwComboBox cmb = new ZwComboBox();
                cmb.MessageProcudureEvent += mlStyleCom_MessageProcudureEvent;
                cmb.DropDownOpened += mlStyleCom_DropDownOpened;
                cmb.DropDownClosed += mlStyleCom_DropDownClosed;
                cmb.SelectionChanged += mlStyleCom_SelectionChanged;
                AddSubMessages(cmb.AddSubMessage, MsgType.MSG_MLStyle_temporaryop, MsgType.MSG_MLStyle_onedocument, MsgType.MSG_MLStyle_setMLstyle);
                return cmb;
            }
            if (IsId(sId, "AcVisualStyleGalleryControl"))
            {
                ZwCmb4VisualStyle cmb = new ZwCmb4VisualStyle();
                cmb.MessageProcudureEvent += visualStyle_MessageProcudureEvent;
                cmb.DropDownClosed += visualStyle_DropDownClosed;
                cmb.SelectionChanged += visualStyle_SelectionChanged;
                AddSubMessages(cmb.AddSubMessage, MsgType.MSG_VS_Changed, MsgType.MSG_VS_Curvs);
                return cmb;
            }
            if (IsId(sId, "AcNamedUcsCombo"))
            {
                ZwComboBoxIcon cmb = new ZwComboBoxIcon();
                cmb.MessageProcudureEvent += UCScombo_MessageProcudureEvent;
                cmb.DropDownOpened += UCScombo_DropDownOpened;
                cmb.DropDownClosed += UCScombo_DropDownClosed;
                cmb.SelectionChanged += UCScombo_SelectionChanged;
                AddSubMessages(cmb.AddSubMessage, MsgType.MSG_UCS_temporaryop, MsgType.MSG_UCS_onedocument, MsgType.MSG_UCS_userset,
                    MsgType.MSG_UCS_sourcechange);
                return cmb;
            }
            if (IsId(sId, "AcQATWorkspace"))
            {
                ZwComboBoxWorkSpace cmb = new ZwComboBoxWorkSpace();
                cmb.MessageProcudureEvent += Cmbws_MessageProcudureEvent;
                cmb.SelectionChanged += Cmbws_SelectionChanged;
                // The workspace combo listens only for workspace list updates and has no drop-down
                // handlers.
                cmb.AddSubMessage(MsgType.UPDATE_WORKSPACELIST);
                return cmb;
            }
            if (IsId(sId, "AcNamedViewControl"))
            {
                // The view list and the viewport list below are ListBoxBase controls, so
                // AddCustomControl puts them in m_ListControls.
                ZwListBox4Visual lst = new ZwListBox4Visual();
                lst.MessageProcudureEvent += viewList_MessageProcudureEvent;
                lst.SelectionChanged += viewList_SelectionChanged;
                lst.ItemClickEvent += combo_ItemClickEvent;
                AddSubMessages(lst.AddSubMessage, MsgType.MSG_View_temporaryop, MsgType.MSG_View_pswitch);
                return lst;
            }
            if (IsId(sId, "AcViewPortList"))
            {
                ZwViewportList lst = new ZwViewportList();
                lst.MessageProcudureEvent += viewport_MessageProcudureEvent;
                lst.SelectionChanged += viewport_SelectionChanged;
                lst.ItemClickEvent += viewport_ItemClickEvent;
                lst.AddSubMessage(MsgType.MSG_VP_temporaryop);
                return lst;
            }
            if (IsId(sId, "NumericSpinnerControl") || IsId(sId, "AcNumericSpinnerControl"))
            {
                // The spinner sets VIEWRES, whose circle zoom percent runs from 1 to 20000.
                NumericSpinnerControl spin = new NumericSpinnerControl();
                spin.Minimum = 1;
                spin.Maximum = 20000;
                // Precision 0 keeps the value to whole numbers between the bounds.
                spin.Precision = 0;
                spin.MessageProcudureEvent += combo_MessageProcudureEvent;
                spin.UpArrowClickEvent += combo_UpArrowClickEvent;
                spin.DownArrowClickEvent += combo_DownArrowClickEvent;
                spin.KeyEnterEvent += combo_KeyEnterEvent;
                spin.ValueChanged += combo_ValueChanged;
                // The spinner's only message type is the command-execute message.
                spin.AddSubMessage(MsgType.EnumZwRibbonMessageType_CommandExecute);
                return spin;
            }
            if (IsId(sId, "AcRibbonFindTextControl"))
            {
                ZwUCFindText find = new ZwUCFindText();
                // The find control subscribes to no messages; only its click is handled.
                find.FindTextClickEvent += combo_FindTextClickEvent;
                return find;
            }
            return null;
        }

        /// <summary>
        /// Lets each control release what it holds (DestroyEvent) before the controls are dropped.
        /// </summary>
        private void DestroyControls()
        {
            // Only the combo boxes are visited. Of these, only the ones that listed MSG_Destroy
            // (the line type, line weight and text style combos) get it, sent directly rather than
            // through the centre. The lists are not emptied here.
            foreach (ComboBoxBase item in m_ComboBoxControls)
            {
                if (item.SubMessages.Contains(MsgType.MSG_Destroy))
                    item.OnMessage(MsgType.MSG_Destroy, null, null);
            }
        }
    }
}
