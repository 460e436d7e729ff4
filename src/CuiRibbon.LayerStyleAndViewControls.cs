/*
 * Event handlers for the ribbon's layer, table-style, MLeader-style, visual-style, UCS, named-view
 * and viewport lists, the undo/redo split buttons and a numeric spinner that issues VIEWRES
 * commands, all kept in step with the drawing through static helpers such as LayerNet,
 * tblStyleNet, UcsNet and ViewNet. Most combo boxes follow one cycle: opening the drop-down fills
 * the full list and selects the current entry, closing it collapses the list to the chosen entry,
 * and MessageProcudureEvent handlers rebuild it when the host reports a change. Shared guard flags
 * (LayerNet.NeedSetValue, CanSendMsg, VisStyleNet.NeedSetCurVs, bCanCurSelSendMsg,
 * CircleSideNet.bResetValue) are switched around programmatic selection changes so that the
 * SelectionChanged handlers act only on real user choices. User choices reach the drawing as
 * command strings through wrapperObj.ExecuteCommand or through the helper classes, and focus is
 * often handed back with SetFocusToZcadView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZwRibbonBase;
using EvnoTec.Controls.ZwRibbon;
using ZwRibbonControls;
using ZwRibbonSupport;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for CuiRibbon.xaml
    /// </summary>
    public partial class CuiRibbon : UserControl, IRibbonUI,IZwWpfMsg
    {
        private void layer_DropDownOpened(object sender, EventArgs e)
        {
            // The sender is assumed to be a ZwComboBox4Layer; any other sender makes layer null
            // and the next line throws.
            ZwComboBox4Layer layer = sender as ZwComboBox4Layer;
            layer.Items.Clear();
            // Every opening rebuilds the list from the database, so the closed box can keep a
            // single display entry between openings.
            List<LayerInfo> layers = LayerNet.GetAllLayersFromDb();
            // With no layers the box is left empty and nothing is selected.
            if (layers == null || layers.Count <= 0)
            {
                return;
            }
            LayerInfo li = LayerNet.GetDisplayLayerInfo();
            // Layers are listed by LayerName in ascending order, so the item index differs from
            // the database order and the selection has to be looked up by name.
            var items = layers.OrderBy(s =>s.LayerName);
            foreach (var item in items)
            {
                layer.Items.Add(item);
            }	
            if(layer.Items.Count <= 0)
            {
                return;
            }
            // When there is no display layer, or its name is not in the list, j is -1 and the
            // selection is cleared.
            int  j = li == null ? -1 : layer.GetItemIndexFromName(li.LayerName);
            // NeedSetValue is false only while this assignment runs, so layer_SelectionChanged
            // returns early and does not make the already current layer current again.
            LayerNet.NeedSetValue = false;
            layer.SelectedIndex = j;
            LayerNet.NeedSetValue = true;
        }

        private void layer_LayerStateChangeEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4Layer layer = sender as ZwComboBox4Layer;
            if (layer.Items.Count <= 0)
            {
                return;
            }
            // The selected index is saved before the item is swapped, because removing the
            // selected item changes the selection.
            int k = layer.SelectedIndex;
            LayerInfo li = e.Data as LayerInfo;
            if (li == null)
            {
                return;
            }
            // An nIndex of 4 is passed to LayerNet.ModifyLayer before the list entry is refreshed;
            // every other value skips that call.
            if (li.nIndex == 4)
            {
                LayerNet.ModifyLayer(li);
            } 
            // For any nIndex other than -1, the entry with the same LayerName is replaced in place
            // by the new LayerInfo so the box shows its changed state. The earlier selection index
            // is then restored with NeedSetValue off.
            if (li.nIndex != -1)
            {
                int j = layer.GetItemIndexFromName(li.LayerName);
                // If the layer is not in the list, nothing is replaced and the selection is left
                // as it is.
                if (j < 0)
                {
                    return;
                }
                layer.Items.RemoveAt(j);
                layer.Items.Insert(j,li);
                LayerNet.NeedSetValue = false;
                layer.SelectedIndex = k;
                LayerNet.NeedSetValue = true;
            }
        }

        private void layer_PreLayerStateChangeEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4Layer layer = sender as ZwComboBox4Layer;
            // The result of ModifyLayer decides whether the control lets the state change go
            // ahead; a null or non-LayerInfo payload reaches ModifyLayer as null.
            layer.LayerStateCanBeChanged =  LayerNet.ModifyLayer(e.Data as LayerInfo);
        }

        private void layer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox4Layer layer = sender as ZwComboBox4Layer;
            if (layer.SelectedItem == null)
            {
                return;
            }
            LayerInfo li = layer.SelectedItem as LayerInfo;
            // NeedSetValue false marks a programmatic selection, which must not be forwarded.
            if (li == null || LayerNet.NeedSetValue == false)
            {
                return ;
            }
            bool bCurLayerOperate = false;
            //set cur layer operate

            if (layer.LayerStateBeChanging == false)
            {//if layer state can be changed, not set current layer when clicking
                bCurLayerOperate = LayerNet.SetLayer(li);//true if setting current layer or switch current layer
            }

            // Whenever no current-layer operation took place (a state toggle, or SetLayer
            // returning false), the box is collapsed to the layer the drawing reports as
            // displayed, so it never shows a layer that was not applied.
            if (bCurLayerOperate == false)
            {
                LayerNet.NeedSetValue = false;
                LayerInfo displayLayer = LayerNet.GetDisplayLayerInfo();
                layer.Items.Clear();
                // Items.Add returns the new index, here 0, which is then selected; with no display
                // layer the box is left empty with index -1.
                int j = displayLayer == null ? -1 : layer.Items.Add(displayLayer);
                layer.SelectedIndex = j;
                LayerNet.NeedSetValue = true;
            }
        }

        private void layer_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4Layer layer = sender as ZwComboBox4Layer;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            switch (msg.type)
            {
                // Shows only the display layer and raises LayerNet.NeedUpdateContent, which the
                // shown code does not read.
                case MsgType.MSG_Layer_internalA://layer is equal  to no Layer state filters
                    {
                        layer.Items.Clear();

                        LayerInfo li = LayerNet.GetDisplayLayerInfo();
                        if (li != null)
                        {
                            layer.Items.Add(li);
                        }
                        // After a Clear and a single Add, IndexOf gives 0, or -1 when no layer was
                        // added.
                        int i = li == null ? -1 : layer.Items.IndexOf(li);
                        LayerNet.NeedSetValue = false;
                        layer.SelectedIndex = i;
                        LayerNet.NeedSetValue = true;
                        LayerNet.NeedUpdateContent = true;
                        break;
                    }
                case MsgType.MSG_Layer_internalB:
                case MsgType.MSG_Layer_Confilter:
                case MsgType.MSG_Layer_Confilter_Named:
                    {
                        // While the user has the list open it is not replaced, so the open choices
                        // are kept until the drop-down closes.
                        if (layer.IsDropDownOpen == true)
                        {
                            break;
                        }
                        LayerInfo displayLayer = LayerNet.GetDisplayLayerInfo();
                        layer.Items.Clear();
                        int j = displayLayer == null ? -1 : layer.Items.Add(displayLayer);
                        LayerNet.NeedSetValue = false;
                        layer.SelectedIndex = j;
                        LayerNet.NeedSetValue = true;
                    }
                    break;
                case MsgType.MSG_Layer_ModifyLayer:
                    // The layer control is switched according to the drawing's tile mode as
                    // reported by ZwDocNet.GetTileMode.
                    layer.Switch(ZwDocNet.GetTileMode());
                    break;
                // These messages need no change to the list and fall through to a break.
                case MsgType.MSG_Layer_setcurlayer:
                case MsgType.MSG_Layer_newlayerok:
                case MsgType.MSG_Layer_LayerFreezechanged:
                case MsgType.MSG_Layer_LayerOnChanged:
                case MsgType.MSG_Layer_LayerLockchanged:
                    break;
                case MsgType.MSG_Layer_LayerColorChanged:
                    break;
                default:
                    break;
            } 
        }

        private void Redo_Click(object sender, RoutedEventArgs e)
        {
            // Redoes one step through a command string; Handled stops the click from routing
            // further up.
            wrapperObj.ExecuteCommand("^C^C_.mredo 1", -1);
            e.Handled = true;
        }

        private void Undo_Click(object sender, RoutedEventArgs e)
        {
            // Undoes one step through a command string, the counterpart of Redo_Click.
            wrapperObj.ExecuteCommand("^C^C_.undo 1", -1);
            e.Handled = true;
        }

        private void m_qtUndo_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (m_qtUndo != null)
            {
                // Passes the quick-access undo button's new enabled state to RedoUndoNet.
                RedoUndoNet.SetUndoEnabled(m_qtUndo.IsEnabled);
            }
        }

        private void m_qtRedo_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (m_qtRedo != null)
            {
                // Passes the quick-access redo button's new enabled state to RedoUndoNet.
                RedoUndoNet.SetRedoEnabled(m_qtRedo.IsEnabled);
            }
        }
        private void ID_QTUndo_Click(object sender, RoutedEventArgs e)
        {
            RibbonMenuItem item = sender as RibbonMenuItem;
            if (item != null)
            {
                // Tag holds the zero-based position given by Add2Undo, so the command count is one
                // more. For example, the third entry has Tag 2, which becomes 3 and sends "_.undo
                // 3", undoing that entry and the two above it.
                int tg = (int)item.Tag;
                tg = tg + 1;
                // The incremented value is written back to Tag before it is formatted into the
                // command.
                item.Tag = tg;
                 wrapperObj.ExecuteCommand("^C^C_.undo " + item.Tag.ToString(), -1);
            }
            e.Handled = true;

        }

        private void ID_QTRedo_Click(object sender, RoutedEventArgs e)
        {
            RibbonMenuItem item = sender as RibbonMenuItem;
            if (item != null)
            {
                // Same counting as the undo list: an entry with Tag 0 sends a redo count of 1, an
                // entry with Tag 4 sends 5.
                int tg = (int)(item.Tag);
                tg = tg + 1;
                item.Tag = tg;
                wrapperObj.ExecuteCommand("^C^C_.mredo " + item.Tag.ToString(), -1);
            }
            e.Handled = true;
        }

        private void ID_QTUndo_DropDownOpened(object sender, EventArgs e)
        {
            RibbonSplitButton btn = sender as RibbonSplitButton;
            // The history menu is rebuilt on every opening, so Tags always start again at 0 in
            // history order.
            btn.Items.Clear();
            List<string> history = RedoUndoNet.GetUndoHistory();
            
            for (int i = 0; i < history.Count; i++)
            {
                CommandInfo cmd = new CommandInfo() ;
                // Only the history text is shown; sCmd stays empty because the click handler
                // builds the command from the Tag.
                cmd.sCmdName = history[i];
                cmd.sCmd = "";
                Add2Undo(cmd, btn, i);
            }
        }

        private void ID_QTUndo_DropDownClosed(object sender, EventArgs e)
        {
        }

        private void ID_QTRedo_DropDownOpened(object sender, EventArgs e)
        {
            RibbonSplitButton btn = sender as RibbonSplitButton;
            btn.Items.Clear();
            // Built the same way as the undo list, but from RedoUndoNet.GetRedoHistory and wired
            // to ID_QTRedo_Click.
            List<string> history = RedoUndoNet.GetRedoHistory();
            
            for (int i = 0; i < history.Count; i++)
            {
                CommandInfo cmd = new CommandInfo();
                cmd.sCmdName = history[i];
                cmd.sCmd = "";
                Add2Redo(cmd, btn, i);
            }
        }

        private void ID_QTRedo_DropDownClosed(object sender, EventArgs e)
        {
        }

        private void RedoUndo_Loaded(object sender, RoutedEventArgs e)
        {
            RibbonSplitButton ribbonSplitButton =
                   sender as RibbonSplitButton;

            // PART_Popup is looked up in the applied template, which is available by Loaded time;
            // if it is absent, FindName gives null and the height is left unchanged.
            Popup popup =
                ribbonSplitButton.Template.FindName("PART_Popup", ribbonSplitButton) as Popup;

            if (popup != null)
            {
                // Caps the history drop-down at 200 device-independent units.
                popup.MaxHeight = 200.0d;
            }
        }

        private void Add2Redo(CommandInfo cmd, object sender, int redoIndex)
        {
            RibbonMenuItem item = new RibbonMenuItem();
            // The style comes from the second merged resource dictionary, so at least two must be
            // merged; a resource that is not a Style leaves Style null.
            Object RibbonMenuItem4RedoUndo = Resources.MergedDictionaries[1]["RibbonMenuItem4RedoUndo"];
            item.OverridesDefaultStyle = true;
            item.Style = RibbonMenuItem4RedoUndo as Style;
            // Each entry shares item_MouseEnter, which uses the Tag positions to shade the entries
            // above the one hovered.
            item.MouseEnter += new MouseEventHandler(item_MouseEnter);
            item.Click += new RoutedEventHandler(ID_QTRedo_Click);
            item.Header = cmd;
            // The position in the history list, read back by ID_QTRedo_Click as the step count
            // minus one.
            item.Tag = redoIndex;
            item.Margin = new Thickness(1, 1, 1,1);
            (sender as RibbonSplitButton).Items.Add(item);
        }

        private void Add2Undo(CommandInfo cmd, object sender, int undoIndex)
        {
            RibbonMenuItem item = new RibbonMenuItem();
            // Uses the same style lookup and same MergedDictionaries[1] requirement as Add2Redo.
            Object RibbonMenuItem4RedoUndo = Resources.MergedDictionaries[1]["RibbonMenuItem4RedoUndo"];
            item.OverridesDefaultStyle = true;
            item.Style = RibbonMenuItem4RedoUndo as Style;
            item.MouseEnter += new MouseEventHandler(item_MouseEnter);
            item.Click += new RoutedEventHandler(ID_QTUndo_Click);
            item.Header = cmd;
            // The position in the undo history, read back by ID_QTUndo_Click as the step count
            // minus one.
            item.Tag = undoIndex;
            item.Margin = new Thickness(1, 1, 1, 1);
            (sender as RibbonSplitButton).Items.Add(item);
        }

        private void item_MouseEnter(object sender, MouseEventArgs e)
        {
            // Convert.ToInt32 reads the Tag without a cast, and the parent is assumed to be a
            // RibbonSplitButton whose items are all RibbonMenuItems.
            int curtag = Convert.ToInt32((sender as RibbonMenuItem).Tag);
            // The shading is redone only when the hovered item reports itself highlighted.
            if ((sender as RibbonMenuItem).IsHighlighted == true)
            {
                foreach (var item in ((sender as RibbonMenuItem).Parent as RibbonSplitButton).Items)
                {
                    int tg = Convert.ToInt32((item as RibbonMenuItem).Tag);
                    // Entries with a lower Tag get the mouse-over gradients and the rest are
                    // painted white. For example, hovering the entry with Tag 2 shades Tags 0 and
                    // 1 and paints Tag 2 and below white, showing which steps a click on it would
                    // include.
                    if (tg < curtag)
                    {
                        (item as RibbonMenuItem).BorderBrush = m_ItemMouseOverBorder;
                        (item as RibbonMenuItem).Background = m_ItemMouseOverBrush;
                    }
                    else
                    {
                        (item as RibbonMenuItem).BorderBrush = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Color.FromRgb(255,255,255));
                        (item as RibbonMenuItem).Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                    }
                }
            }  
        }

        private void InitBackground()
        {
            // The mouse-over fill runs top to bottom: Start (0,0) and End (0,1) are relative to
            // the item's bounds.
            m_ItemMouseOverBrush.StartPoint = new Point(0, 0);
            m_ItemMouseOverBrush.EndPoint = new Point(0, 1);
            // The fill gets a fresh stop collection here, while the border brush below adds to the
            // collection it already has.
            m_ItemMouseOverBrush.GradientStops = new GradientStopCollection();
            m_ItemMouseOverBrush.GradientStops.Add(new GradientStop(Color.FromRgb(242, 246, 250), 0.05));
            m_ItemMouseOverBrush.GradientStops.Add(new GradientStop(Color.FromRgb(217, 227, 242), 0.1));
            // Two stops at offset 0.1 with different colours give a hard colour edge at one tenth
            // of the height instead of a blend.
            m_ItemMouseOverBrush.GradientStops.Add(new GradientStop(Color.FromRgb(204, 218, 237), 0.1));
            m_ItemMouseOverBrush.GradientStops.Add(new GradientStop(Color.FromRgb(225, 234, 244), 1));

            m_ItemMouseOverBorder.StartPoint = new Point(0, 0);
            m_ItemMouseOverBorder.EndPoint = new Point(0, 1);

            // The border fades vertically between two blue-grey shades from top to bottom.
            m_ItemMouseOverBorder.GradientStops.Add(new GradientStop(Color.FromRgb(153, 177, 208), 0));
            m_ItemMouseOverBorder.GradientStops.Add(new GradientStop(Color.FromRgb(111, 141, 181), 1));

        }
       private void tableStyle_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox cbox = sender as ZwComboBox;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            switch (msg.type)
            {
                case MsgType.MSG_Tablestyle_temporaryop:
                case MsgType.MSG_Tablestyle_onedocument:
                case MsgType.MSG_Tablestyle_settablestyle:
                    {
                        // CanSendMsg is off while the box is rebuilt, so
                        // tableStyle_SelectionChanged does not send the programmatic selection
                        // back.
                        cbox.CanSendMsg = false;
                        cbox.Items.Clear();
                        string st = tblStyleNet.GetCurTableStyleName();
                        // The closed box holds only the current table style name; with no name it
                        // is left empty at index -1.
                        int i = string.IsNullOrEmpty(st) == true ? -1 : cbox.Items.Add(st);
                        cbox.SelectedIndex = i;
                        // The box stays usable only when tblStyleNet.IsAllTableStyle returns true.
                        cbox.IsEnabled = tblStyleNet.IsAllTableStyle();
                        e.Handle = true;
                        cbox.CanSendMsg = true;
                        break;
                    } 
                default:
                    {
                        break;
                    }
            }
        }

       private void tableStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
       {
           ZwComboBox cbox = sender as ZwComboBox;
           // Only choices made while the list is open and CanSendMsg is on reach the drawing,
           // which excludes the collapse done on close and the rebuild done on messages.
           if (cbox.IsDropDownOpen && cbox.CanSendMsg)
           {
               string str = cbox.SelectedItem as string;
               tblStyleNet.SetCurTableStyleId(str);
           }
       }

       private void tableStyle_DropDownOpened(object sender, EventArgs e)
        {
            ZwComboBox cbox = sender as ZwComboBox;
            cbox.CanSendMsg = false;
            cbox.Items.Clear();
            // Only the dictionary values, the style names, are listed; the keys are passed back
            // when asking for the current name.
            Dictionary<object, string> dic = tblStyleNet.GetAllTableStyle();
            // Every early return below leaves CanSendMsg false until tableStyle_DropDownClosed
            // sets it again, so choices made in that opening are not sent.
            if (dic == null || dic.Count <= 0)
            {
                return;
            }
            foreach (KeyValuePair<object, string> pair in dic)
            {
                cbox.Items.Add(pair.Value);
            }
            if(cbox.Items.Count <= 0)
            {
                return;
            }
            string st = tblStyleNet.GetCurTableStyleName(dic);
            if(string.IsNullOrEmpty(st))
            {
                return;
            }
           // Selected by string value, so the current name must match a listed value exactly to be
           // highlighted.
           cbox.SelectedItem = st;
           cbox.CanSendMsg = true;
        }

        private void tableStyle_DropDownClosed(object sender, EventArgs e)
        {
            // Focus goes back to the drawing view before the list is collapsed.
            wrapperObj.SetFocusToZcadView();
            ZwComboBox cbox = sender as ZwComboBox;
            cbox.CanSendMsg = false;
            string stt = cbox.SelectedItem as string;
            cbox.Items.Clear();
            // Keeps only the chosen name as the single item, so the closed box matches what
            // tableStyle_MessageProcudureEvent would build.
            int i = string.IsNullOrEmpty(stt) == true ? - 1 : cbox.Items.Add(stt);
            cbox.SelectedIndex = i;
            cbox.CanSendMsg = true;
        }

        //mleaderSytle
        private void mlStyleCom_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox cbox = sender as ZwComboBox;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            switch (msg.type)
            {
                case MsgType.MSG_MLStyle_temporaryop:
                case MsgType.MSG_MLStyle_onedocument:
                case MsgType.MSG_MLStyle_setMLstyle:
                    {
                        // Same rebuild as the table-style handler, using MLStyleNet; CanSendMsg is
                        // off so the programmatic selection is not sent back.
                        cbox.CanSendMsg = false;
                        cbox.Items.Clear();
                        string st = MLStyleNet.GetCurMLeaderStyleName();
                        int i = string.IsNullOrEmpty(st) == true ? -1 : cbox.Items.Add(st);
                        cbox.SelectedIndex = i;
                        // The box stays usable only when MLStyleNet.IsAllMLeaderStyle returns
                        // true.
                        cbox.IsEnabled = MLStyleNet.IsAllMLeaderStyle();
                        cbox.CanSendMsg = true;
                        e.Handle = true;
                        break;
                    } 
                default:
                    {
                        break;
                    }
            }
        }

        private void mlStyleCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox cbox = sender as ZwComboBox;
            // Like the table-style box, only selections made with the list open and CanSendMsg on
            // are passed to MLStyleNet.
            if (cbox.IsDropDownOpen && cbox.CanSendMsg)
            {
                string str = cbox.SelectedItem as string;
                MLStyleNet.SetCurMLeaderStyleId(str);
            }
        }

        private void mlStyleCom_DropDownOpened(object sender, EventArgs e)
        {
            ZwComboBox cbox = sender as ZwComboBox;
            cbox.CanSendMsg = false;
            cbox.Items.Clear();
            Dictionary<object, string> dic = MLStyleNet.GetAllMleaderStyle();
            // An empty or null style set, an empty list or an empty current name returns with
            // CanSendMsg still false, so nothing is sent until the drop-down closes.
            if (dic == null || dic.Count <= 0)
            {
                return;
            }
            foreach (KeyValuePair<object, string> pair in dic)
            {
                cbox.Items.Add(pair.Value);
            }
            if(cbox.Items.Count <= 0)
            {
                return;
            }
            string st = MLStyleNet.GetCurMLeaderStyleName(dic);
            if (string.IsNullOrEmpty(st))
            {
                return;
            }
            cbox.SelectedItem = st;
            cbox.CanSendMsg = true;
        }

        private void mlStyleCom_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
            ZwComboBox cbox = sender as ZwComboBox;
            cbox.CanSendMsg = false;
            string stt = cbox.SelectedItem as string;
            cbox.Items.Clear();
            // Collapses to the chosen name, or leaves the box empty at index -1 when nothing was
            // chosen.
            int i = string.IsNullOrEmpty(stt) == true ? -1 : cbox.Items.Add(stt);
            cbox.SelectedIndex = i;
            cbox.CanSendMsg = true;
        }

        private void visualStyle_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwCmb4VisualStyle cmb = sender as ZwCmb4VisualStyle;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            switch (msg.type)
            {
            case MsgType.MSG_VS_Changed:
                // The list is cleared first; a null result leaves it empty and the message
                // unhandled.
                cmb.Items.Clear();
                List<ZwShadeModeComboInfo> li = VisStyleNet.GetAllVisualStyle();
                if (li != null)
                {
                    if (li.Count <= 0)
                    {
                        break;
                    }
                    // The displayed mode comes back as an index into the same list, so it has to
                    // match the order in which the items are added.
                    int j = VisStyleNet.GetDisplayShModeInfo();
                    foreach (var item in li)
                    {
                        cmb.Items.Add(item);
                    }

                    // NeedSetCurVs off stops visualStyle_SelectionChanged from running the style's
                    // command for this programmatic selection.
                    VisStyleNet.NeedSetCurVs = false;
                    cmb.SelectedIndex = j;
                    VisStyleNet.NeedSetCurVs = true;
                    e.Handle = true;
                }
                break;
            case MsgType.MSG_VS_Curvs:
                 // On a current-style change only the selection moves; with an empty list there is
                 // nothing to select.
                 if (cmb.Items.Count <= 0)
                 {
                     break;
                 }
                int j1 = VisStyleNet.GetDisplayShModeInfo();
                VisStyleNet.NeedSetCurVs = false;
                cmb.SelectedIndex = j1;
                VisStyleNet.NeedSetCurVs = true;
                break;
            default:
                break;
            }
                 
        }

        private void visualStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwCmb4VisualStyle cmb = sender as ZwCmb4VisualStyle;
            ZwShadeModeComboInfo si = cmb.SelectedItem as ZwShadeModeComboInfo;
            // Each entry carries its own command, which runs only for user selections.
            if (si == null || VisStyleNet.NeedSetCurVs == false)
            {
                return;
            }
            wrapperObj.ExecuteCommand(si.ShadeModeCommand, -1);   
        }

        private void visualStyle_DropDownClosed(object sender, EventArgs e)
        {
            // Only focus is restored here; the visual-style list is not collapsed on close.
            wrapperObj.SetFocusToZcadView();
        }

        private void UCScombo_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBoxIcon UCSCombo = sender as ZwComboBoxIcon;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            switch (msg.type)
            {
                case MsgType.MSG_UCS_temporaryop:
                case MsgType.MSG_UCS_onedocument:
                case MsgType.MSG_UCS_userset:
                case MsgType.MSG_UCS_sourcechange:
                    {
                        // The closed box shows only the current UCS, or is left empty at index -1
                        // when there is none.
                        UCSCombo.Items.Clear();
                        UCSInfo li = UcsNet.GetCurUCS();
                        int j = li == null ? -1 : UCSCombo.Items.Add(li);
                        UCSCombo.SelectedIndex = j;
                        e.Handle = true;
                        break;
                    }
                default:
                    break;
            }
        }

        private void UCScombo_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
            ZwComboBoxIcon UCSCombo = sender as ZwComboBoxIcon;
            UCSInfo li = UCSCombo.SelectedItem as UCSInfo;
            UCSCombo.Items.Clear();
            // Collapses to the chosen UCS, with no CanSendMsg guard because
            // UCScombo_SelectionChanged also requires IsDropDownOpen.
            int j = li == null ? -1 : UCSCombo.Items.Add(li);
            UCSCombo.SelectedIndex = j;
        }

        private void UCScombo_DropDownOpened(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
            ZwComboBoxIcon UCSCombo = sender as ZwComboBoxIcon;
            UCSCombo.Items.Clear();
            List<UCSInfo> li = UcsNet.GetAllUCS();
            // With no UCS entries the list stays empty and the entries 7 and 9 of
            // UcsNet.defaultList are not added either.
            if (li == null || li.Count <= 0)
            {
                return;
            }
            UCSInfo noname = UcsNet.defaultList[7];
            UCSInfo previous = UcsNet.defaultList[9];
            // Entry 7 of UcsNet.defaultList is put first when UcsNet.UnNamedUCSInfo reports true,
            // and removed when it reports false, so it is never listed twice.
            if (UcsNet.UnNamedUCSInfo() == true && !li.Contains(noname))
            {
                li.Insert(0, noname);
            }
            if (UcsNet.UnNamedUCSInfo() == false && li.Contains(noname))
            {
                li.Remove(noname);
            }
            // Entry 9 goes right after entry 7 when entry 7 is listed, otherwise after the first
            // entry. For example, with entry 7 at the front and two named systems after it, it
            // lands at index 2, just behind the first named one.
            if (UcsNet.PreviousUcsInfo() == true && !li.Contains(previous))
            {
                if (!li.Contains(noname))
                {
                    li.Insert(1, previous);
                }
                else
                {
                    li.Insert(2, previous);
                }
            }
            if (UcsNet.PreviousUcsInfo() == false && li.Contains(previous))
            {
                li.Remove(previous);
            }
            UCSInfo curUcs = UcsNet.GetCurUCS();
            int curIndex = -1;
            int i;
            // Items.Add returns each new index, so the matching entry's index is known without a
            // second search.
            foreach (UCSInfo item in li)
            {
                i = UCSCombo.Items.Add(item);
                if (curIndex == -1 && curUcs != null)
                {
                    // Names are compared case-insensitively, and only the first match is selected.
                    // Without a match or a current UCS, curIndex stays -1 and nothing is selected.
                    if (string.Compare(curUcs.szUcsName,item.szUcsName,true) == 0)
                    {
                        curIndex = i;
                    }
                }
            }
            // The caller's CanSendMsg value is restored instead of being forced on, and it is off
            // during the assignment so the initial selection is not applied as a user choice.
            bool bCanSendMsg = UCSCombo.CanSendMsg;
            UCSCombo.CanSendMsg = false;
            UCSCombo.SelectedIndex = curIndex;
            UCSCombo.CanSendMsg = bCanSendMsg;
        }

        private void  UCScombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBoxIcon UCSCombo = sender as ZwComboBoxIcon;
            UCSInfo li = UCSCombo.SelectedItem as UCSInfo;
            if (UCSCombo.IsDropDownOpen && UCSCombo.CanSendMsg && li !=null)
            {
                // Picking the entry whose name matches entry 9 of UcsNet.defaultList runs a UCS
                // command string; any other entry is set through UcsNet.SetCurUCS with its flag
                // and name.
                if (li.szUcsName == UcsNet.defaultList[9].szUcsName)
                {
                    wrapperObj.ExecuteCommand("^C^C_UCS _P", -1);
                }
                else
                {
                    UcsNet.SetCurUCS(li.ucsFlag, li.szUcsName);
                }
            }
        }

        private void viewList_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwListBox4Visual viewList = sender as ZwListBox4Visual;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            switch (msg.type)
            {
                case MsgType.MSG_View_temporaryop:
                    {
                        viewList.Items.Clear();
                        // The list is rebuilt from the paper-space or model-space views, whichever
                        // space ViewNet reports, and ViewNet.ViewListDef is always appended after
                        // them.
                        if (ViewNet.IsPaperSpaceofView())
                        {
                            ViewNet.GetViewofPaperSpace();
                            foreach (var item in ViewNet.ViewListofPS)
                            {
                                viewList.Items.Add(item);
                            }
                        }
                        else
                        {
                            ViewNet.GetViewofModelSpace();
                            foreach (var item in ViewNet.ViewListofMS)
                            {
                                viewList.Items.Add(item);
                            }
                        }
                        foreach (var item in ViewNet.ViewListDef)
                        {
                            viewList.Items.Add(item);
                        }

                        // bCanCurSelSendMsg is off so viewList_SelectionChanged does not apply the
                        // current view back to the drawing.
                        viewList.bCanCurSelSendMsg = false;
                        viewList.SelectedItem = ViewNet.GetCurViewInfo();
                        viewList.bCanCurSelSendMsg = true;
                        e.Handle = true;
                        break;
                    }
                // On a space switch the lists are not reloaded; entries of the other space are
                // removed and those of the new space are added if missing, so they end up after
                // ViewNet.ViewListDef's entries.
                case MsgType.MSG_View_pswitch:
                    {
                        if (ViewNet.IsPaperSpaceofView())
                        {
                            foreach (var item in ViewNet.ViewListofMS)
                            {
                                if (viewList.Items.Contains(item))
                                {
                                    viewList.Items.Remove(item);
                                }
                            }
                            foreach (var item in ViewNet.ViewListofPS)
                            {
                                if (!viewList.Items.Contains(item))
                                {
                                    viewList.Items.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in ViewNet.ViewListofMS)
                            {
                                if (!viewList.Items.Contains(item))
                                {
                                    viewList.Items.Add(item);
                                }
                            }
                            foreach (var item in ViewNet.ViewListofPS)
                            {
                                if (viewList.Items.Contains(item))
                                {
                                    viewList.Items.Remove(item);
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }   
        }

        private void viewList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwListBox4Visual viewList = sender as ZwListBox4Visual;
            ZwViewListInfo zvlm = viewList.SelectedItem as ZwViewListInfo;
            // Clearing or programmatic selection either leaves no ZwViewListInfo or has the flag
            // off, so only user picks call ViewNet.SetCurView.
            if (viewList.bCanCurSelSendMsg == false || zvlm == null)
            {
                return;
            }
            ViewNet.SetCurView(zvlm.Flag, zvlm.ViewName);
            wrapperObj.SetFocusToZcadView();
        }

        private void viewport_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwViewportList vlist = sender as ZwViewportList;
            ZwWpfMessage msg = (ZwWpfMessage)(e.Data);
            List<ViewportListInfo> vplist;
            switch (msg.type)
            {
                case MsgType.MSG_VP_temporaryop:
                    // Rebuilt from ViewportNet on each temporary-op message, and enabled only when
                    // ViewportNet.EnableofVpBox returns true.
                    vlist.Items.Clear();
                    
                    vplist = ViewportNet.GetAllVpInfo();
                    foreach (ViewportListInfo item in vplist)
                    {
                        vlist.Items.Add(item);
                    }
                    vlist.IsEnabled = ViewportNet.EnableofVpBox();
                    e.Handle = true;
                    break;
                default:
                    break;
            }   
        }

        private void viewport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwViewportList vlist = sender as ZwViewportList;
            ViewportListInfo vpInfo = vlist.SelectedItem as ViewportListInfo;
            // Clearing the list leaves no selection, so the rebuild in the message handler returns
            // here without running a command.
            if (vpInfo == null)
            {
                return;
            }
              
            // Each viewport entry carries its own command, run through ZwNetBase.ExecuteCommand
            // rather than wrapperObj.
            ZwNetBase.ExecuteCommand(vpInfo.sCmd);
            wrapperObj.SetFocusToZcadView();
        }

     private void combo_UpArrowClickEvent(object sender, ZwWpfEventArgs e)
     {
         NumericSpinnerControl combo = sender as NumericSpinnerControl;
         // bResetValue is true only while the arrow changes Value, so combo_ValueChanged sends
         // VIEWRES just for arrow steps. For example, Value 1000 with IncrementValue 100 becomes
         // 1100 and sends "_VIEWRES _Y 1100".
         CircleSideNet.bResetValue = true;
         combo.Value += combo.IncrementValue;
         CircleSideNet.bResetValue = false;
     }

     private void combo_DownArrowClickEvent(object sender, ZwWpfEventArgs e)
     {
         NumericSpinnerControl combo = sender as NumericSpinnerControl;
         // Same as the up arrow but subtracting IncrementValue, again with bResetValue set around
         // the change.
         CircleSideNet.bResetValue = true;
         combo.Value -= combo.IncrementValue;
         CircleSideNet.bResetValue = false;
     }

     private void combo_KeyEnterEvent(object sender, ZwWpfEventArgs e)
     {
         NumericSpinnerControl combo = sender as NumericSpinnerControl;
         // The typed value is sent on Enter; typing alone does not send it because bResetValue is
         // false then.
         string st = combo.Value.ToString();
         wrapperObj.ExecuteCommand("^C^C_VIEWRES _Y " + st, -1);
     }

     private void combo_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
     {
         // Changes made outside the arrow handlers leave bResetValue false and send no command.
         if (CircleSideNet.bResetValue)
         {
             NumericSpinnerControl combo = sender as NumericSpinnerControl;
             string st = combo.Value.ToString();
             wrapperObj.ExecuteCommand("^C^C_VIEWRES _Y " + st, -1);
         }
     }
    }
}
