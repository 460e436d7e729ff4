/*
 * Event handlers that keep the ribbon's workspace, view, viewport and object-property pickers in
 * step with the drawing and send user picks back to it. Most property pickers follow one loop. A
 * message procedure refreshes the items when an update message arrives. Drop-down events load the
 * full list or trim it back to the displayed value. SelectionChanged writes the pick through the
 * matching *Net helper. Refreshes set the selection with the helper's NeedSetValue flag, or the
 * combo's CanSendMsg, cleared, so the SelectionChanged handlers can tell a refresh from a user
 * pick and skip writing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZwRibbonSupport;
using ZwRibbonBase;
using CppInteropWrapper;

namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for CuiRibbon.xaml
    /// </summary>
    public partial class CuiRibbon : UserControl, IRibbonUI, IZwWpfMsg
    {
        /// <summary>
        /// Switches the drawing's current view to the clicked entry, then hands focus to the
        /// drawing view. The click is ignored when the list's bCanCurSelSendMsg is false or the
        /// selected item is not a ZwViewListInfo.
        /// </summary>
        private void combo_ItemClickEvent(object sender, ZwWpfEventArgs e)
        {
            ZwListBox4Visual lstbx = sender as ZwListBox4Visual;
            ZwViewListInfo viewinfo = lstbx.SelectedItem as ZwViewListInfo;
            if (!lstbx.bCanCurSelSendMsg || viewinfo == null)
                return;
            ViewNet.SetCurView(viewinfo.Flag, viewinfo.ViewName);
            wrapperObj.SetFocusToZcadView();

        }

        /// <summary>
        /// Runs the command string stored on the clicked viewport entry. A null or
        /// non-ViewportListInfo selection runs nothing and leaves focus where it is.
        /// </summary>
        private void viewport_ItemClickEvent(object sender, ZwWpfEventArgs e)
        {
            ZwViewportList cmb = sender as ZwViewportList;
            ViewportListInfo itemInfo = cmb.SelectedItem as ViewportListInfo;
            if (itemInfo == null)
                return;
            ZwNetBase.ExecuteCommand(itemInfo.sCmd);
            wrapperObj.SetFocusToZcadView();
        }
        /// <summary>
        /// Rebuilds the workspace list on UPDATE_WORKSPACELIST. Every other message type is
        /// ignored.
        /// </summary>
        private void Cmbws_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBoxWorkSpace cmb = sender as ZwComboBoxWorkSpace;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;

            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKSPACELIST:
                    // CanSendMsg is saved and cleared so Cmbws_SelectionChanged does not treat the
                    // Clear, Add and SelectedIndex changes below as a user switching workspace. It
                    // is restored on both exits.
                    bool bCanSendMsg = cmb.CanSendMsg;
                    cmb.CanSendMsg = false;
                    // fill all workspace in control
                    cmb.Items.Clear();
                    // Stays 0 when no config name matches the current workspace, so the first
                    // listed item is then selected.
                    int curIndex = 0;
                    List<ZwWorkSpaceConfig> WSConfigList = mainTree.GetWSConfig();
                    // With no configs the list stays cleared.
                    if (WSConfigList == null)
                    {
                        cmb.CanSendMsg = bCanSendMsg;
                        return;
                    }

                    // The current workspace's ToString text is the name every config is compared
                    // with.
                    string curWorkSpaceName = (mainTree.GetCurrentWS() as ZwCUIWorkSpace).ToString();
                    foreach (ZwWorkSpaceConfig x in WSConfigList)
                    {
                        // A config with bDisplay false is not added, so if it is the current
                        // workspace curIndex becomes -1 and nothing is selected. Example: configs
                        // A (shown) and B (hidden, current) give items [A] and SelectedIndex -1.
                        int idx = -1;
                        if (x.bDisplay)
                            idx = cmb.Items.Add(x);
                        // Names are compared ignoring case, matching the lookup in
                        // Cmbws_SelectionChanged.
                        if (String.Compare(x.ToString(), curWorkSpaceName, true) == 0)
                            curIndex = idx;
                    }
                    cmb.SelectedIndex = curIndex;
                    cmb.CanSendMsg = bCanSendMsg;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Switches workspace when the user picks a config. The ICUIWorkSpace with the same name,
        /// ignoring case, is found. The current controls are uninitialized, the new workspace is
        /// made current, and the ribbon is rebuilt from it. Nothing happens while CanSendMsg is
        /// false or when no workspace name matches.
        /// </summary>
        private void Cmbws_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBoxWorkSpace cmb = sender as ZwComboBoxWorkSpace;
            if (!cmb.CanSendMsg || cmb.SelectedItem == null)
                return;

            ZwWorkSpaceConfig Config = cmb.SelectedItem as ZwWorkSpaceConfig;
            ICUIWorkSpace newWS = mainTree.GetWS().Find(s => String.Compare((s as ZwCUIWorkSpace).ToString(), Config.ToString(), true) == 0);

            if (newWS == null)
                return;
            // Tear-down runs before SetCurrent and InitRibbon, so the old controls are released
            // while the old workspace is still current.
            UnInitControls();
            newWS.SetCurrent();

            // Init ribbon up
            InitRibbon(newWS, false);
        }
        /// <summary>
        /// Refreshes the color list for any of five update messages. The list is filled from the
        /// initial color list only when empty. Its first item is replaced with the current ByLayer
        /// color info. The drawing's displayed color is then selected, and it is inserted first
        /// when not already listed.
        /// </summary>
        private void color_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4Color cmb = sender as ZwComboBox4Color;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;

            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKENVIRMENT:
                case MsgType.UPDATE_WORKSPACE:
                case MsgType.UPDATE_WORKINGCOMMAND:
                case MsgType.UPDATE_COLORSTYLEINFO:
                case MsgType.UPDATE_COLORSTYLENAME:
                    {
                        // Filled only when empty, so later refreshes keep the existing items,
                        // including any colors added further down.
                        if (cmb.Items.Count <= 0)
                        {
                            List<LayerMetaInfo> ColorInfoList = ColorNet.GetInitColorInfoList();
                            foreach (LayerMetaInfo info in ColorInfoList)
                            {
                                cmb.Items.Add(info);
                            }

                        }
                        if (cmb.Items.Count <= 0)
                            return;

                        // Both infos are fetched on every refresh, so position 0 and the selection
                        // follow the drawing's current state.
                        LayerMetaInfo curColorInfo = ColorNet.GetDisplayColorInfo();
                        LayerMetaInfo byLayerColorInfo = ColorNet.GetByLayerColorInfo();
                        // Position 0 is rebuilt from ColorNet each time. When the helper returns
                        // null, the existing first item stays.
                        if (byLayerColorInfo != null)
                        {
                            if (cmb.Items.Count > 0)
                                cmb.Items.RemoveAt(0);
                            cmb.Items.Insert(0, byLayerColorInfo);
                        }

                        int iCurIndex = -1;

                        if (curColorInfo != null)
                        {
                            bool IsCurColorInCmb = false;
                            foreach (LayerMetaInfo colorInfo in cmb.Items)
                            {
                                // The match is by ColorName ignoring case, not by object identity,
                                // so a fresh info object for a listed color still finds its entry.
                                if (String.Compare(colorInfo.ColorName, curColorInfo.ColorName, true) == 0)
                                {
                                    IsCurColorInCmb = true;
                                    iCurIndex = cmb.Items.IndexOf(colorInfo);
                                    break;
                                }
                            }
                            if (!IsCurColorInCmb)
                            {
                                // Colors with ColorIndex above 256 are appended at the end. Lower
                                // indexes are inserted in ColorIndex order.
                                if (curColorInfo.ColorIndex > 256)  // RGB, name
                                    cmb.Items.Add(curColorInfo);
                                else
                                {
                                    int i = 7;  // begin from index of red color
                                    // Scans from position 7 for the first item whose ColorIndex is
                                    // not smaller than the current one. Example: items at
                                    // positions 7, 8 and 9 have ColorIndex 1, 2 and 40. A current
                                    // index of 30 stops at position 9, is inserted there, and
                                    // pushes the 40 item to position 10. If no such item exists,
                                    // it is appended.
                                    for (; i < cmb.Items.Count && curColorInfo.ColorIndex > (cmb.Items[i] as LayerMetaInfo).ColorIndex; ++i) ;
                                    if (i < cmb.Items.Count)
                                        cmb.Items.Insert(i, curColorInfo);
                                    else
                                        cmb.Items.Add(curColorInfo);
                                }
                                iCurIndex = cmb.Items.IndexOf(curColorInfo);
                            }
                        }
                        // NeedSetValue is cleared around the selection so color_SelectionChanged
                        // does not call SetColor for this refresh. iCurIndex stays -1, leaving
                        // nothing selected, when the display color is null.
                        ColorNet.NeedSetValue = false;
                        cmb.SelectedIndex = iCurIndex;
                        ColorNet.NeedSetValue = true;
                    }
                    break;
                default:
                    break;
            }
        }
        private void color_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
        }
        private void color_DropDownOpened(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Applies a picked color through ColorNet.SetColor, but only while NeedSetValue is set. It
        /// is therefore skipped for selections made by color_MessageProcudureEvent.
        /// </summary>
        private void color_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox4Color cmb = sender as ZwComboBox4Color;
            if (cmb.SelectedItem == null)
                return;
            LayerMetaInfo ColorInfo = cmb.SelectedItem as LayerMetaInfo;
            if (ColorNet.NeedSetValue)
                ColorNet.SetColor(ColorInfo);
        }

        private void color_DataUpdateEvent(object sender, ZwWpfEventArgs e)
        {
            ColorNet.SetColorFromColorDialog();
        }

        /// <summary>
        /// Resets the line type combo to hold just the displayed line type; the full list is only
        /// loaded in linetype_DropDownOpened. Both case groups run the same steps: release every
        /// item's bitmap, clear, add the current line type, and select it with NeedSetValue
        /// cleared.
        /// </summary>
        private void linetype_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4LineType cmb = sender as ZwComboBox4LineType;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;
            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKENVIRMENT:
                case MsgType.UPDATE_LINETYPE:
                    {
                        // Bitmaps are released before Clear, while the items are still reachable.
                        // Null entries are skipped.
                        foreach (LineTypeInfo info in cmb.Items)
                        {
                            if (info != null)
                                LineTypeNet.ReleaseBitmap(info);
                        }
                        cmb.Items.Clear();
                        LineTypeInfo curLTInfo = LineTypeNet.GetDisplayLineType();
                        // Add returns the new item's index, which is 0 here. A null display line
                        // type leaves the combo empty with index -1.
                        int index = curLTInfo == null ? -1 : cmb.Items.Add(curLTInfo);
                        LineTypeNet.NeedSetValue = false;
                        cmb.SelectedIndex = index;
                        LineTypeNet.NeedSetValue = true;
                    }
                    break;
                case MsgType.UPDATE_WORKSPACE:
                case MsgType.UPDATE_WORKINGCOMMAND:
                case MsgType.UPDATE_LT_MANAGER:
                    {
                        foreach (LineTypeInfo info in cmb.Items)
                        {
                            if (info != null)
                                LineTypeNet.ReleaseBitmap(info);
                        }
                        cmb.Items.Clear();
                        LineTypeInfo sel = LineTypeNet.GetDisplayLineType();
                        int j = sel == null ? -1 : cmb.Items.Add(sel);
                        LineTypeNet.NeedSetValue = false;
                        cmb.SelectedIndex = j;
                        LineTypeNet.NeedSetValue = true;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Shrinks the list back to only the displayed line type after the drop-down closes. Unlike
        /// the message handler, it releases through LineTypeNet.ReleaseInfoList rather than item by
        /// item. It also queries the display line type again instead of keeping the picked item.
        /// </summary>
        private void linetype_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
            ZwComboBox4LineType cmb = sender as ZwComboBox4LineType;
            cmb.Items.Clear();
            LineTypeNet.ReleaseInfoList();
            LineTypeInfo curLTInfo = LineTypeNet.GetDisplayLineType();
            int index = curLTInfo == null ? -1 : cmb.Items.Add(curLTInfo);
            LineTypeNet.NeedSetValue = false;
            cmb.SelectedIndex = index;
            LineTypeNet.NeedSetValue = true;
        }
        /// <summary>
        /// Loads every line type from the database when the drop-down opens. ByLayer, ByBlock and
        /// Continuous are held aside, and every other entry is placed by an insertion sort on its
        /// ToString text. The three held entries are then put in front.
        /// </summary>
        private void linetype_DropDownOpened(object sender, EventArgs e)
        {
            ZwComboBox4LineType cmb = sender as ZwComboBox4LineType;
            foreach (LineTypeInfo info in cmb.Items)
            {
                if (info != null)
                    LineTypeNet.ReleaseBitmap(info);
            }
            cmb.Items.Clear();
            List<LineTypeInfo> infos = LineTypeNet.GetAllLineTypesFromDb();
            // With no line types from the database, the combo is left empty and no selection is
            // made.
            if (infos == null || infos.Count <= 0)
                return;

            LineTypeInfo ByLayerLTInfo = null;
            LineTypeInfo ByBlockLTInfo = null;
            LineTypeInfo ContinuousInfo = null;
            foreach (LineTypeInfo info in infos)
            {
                // ToLower makes these three names match in any letter case. All other names are
                // compared as they stand.
                if (info.ToString().ToLower().CompareTo("bylayer") == 0)
                    ByLayerLTInfo = info;
                else if (info.ToString().ToLower().CompareTo("byblock") == 0)
                    ByBlockLTInfo = info;
                else if (info.ToString().ToLower().CompareTo("continuous") == 0)
                    ContinuousInfo = info;
                else if (cmb.Items.IsEmpty) // 如果cmb没有初始化任何值，直接将infos中的值加入cmb
                    cmb.Items.Add(info);
                else
                {
                    // Looks for the slot where info is greater than item i and smaller than item
                    // i+1. If info is not greater than item 0, it goes to the front; if it is
                    // greater than the last item, it is appended. Example: with items [Center,
                    // Hidden] and info Dashed, at i=0 Dashed is greater than Center and i is not
                    // last. Dashed is smaller than Hidden, so it is inserted at 1.
                    for (int i = 0; i < cmb.Items.Count; ++i)
                    {
                        if (info.ToString().CompareTo(cmb.Items.GetItemAt(i).ToString()) <= 0)
                        {
                            if (i == 0)
                            {
                                cmb.Items.Insert(0, info);
                                break;
                            }
                            // Reached only for i greater than 0; the loop moves to the next item
                            // without inserting at this step.
                            continue;
                        }
                        else if (i == cmb.Items.Count - 1)
                        {
                            cmb.Items.Add(info);
                            break;
                        }

                        if (info.ToString().CompareTo(cmb.Items.GetItemAt(i + 1).ToString()) >= 0)
                            continue;
                        cmb.Items.Insert(i + 1, info);
                        break;
                    }
                }
            }
            // Each is inserted at 0 in reverse order, which leaves ByLayer, ByBlock and Continuous
            // at the top, ahead of the sorted names.
            if (ContinuousInfo != null)
                cmb.Items.Insert(0, ContinuousInfo);
            if (ByBlockLTInfo != null)
                cmb.Items.Insert(0, ByBlockLTInfo);
            if (ByLayerLTInfo != null)
                cmb.Items.Insert(0, ByLayerLTInfo);

            if (cmb.Items.Count <= 0)
                return;

            LineTypeInfo curLTInfo = LineTypeNet.GetDisplayLineType();
            // IndexOf finds the display line type only if the combo holds an item equal to it.
            // Otherwise -1 leaves nothing selected.
            int index = curLTInfo == null ? -1 : cmb.Items.IndexOf(curLTInfo);
            LineTypeNet.NeedSetValue = false;
            cmb.SelectedIndex = index;
            LineTypeNet.NeedSetValue = true;
        }
        /// <summary>
        /// Applies the picked line type to the selected objects. This is skipped while NeedSetValue
        /// is cleared by a programmatic refresh.
        /// </summary>
        private void linetype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox4LineType cmb = sender as ZwComboBox4LineType;
            if (cmb.SelectedItem == null)
                return;
            LineTypeInfo selInfo = cmb.SelectedItem as LineTypeInfo;
            if (LineTypeNet.NeedSetValue)
                LineTypeNet.SetLineTypeOfSelectedObjects(selInfo);
        }
        private void linetype_DataUpdateEvent(object sender, ZwWpfEventArgs e)
        {
            // The ^C^C prefix cancels any active command before the LINETYPE command starts.
            ZwNetBase.ExecuteCommand("^C^C_LINETYPE");
        }

        private void cbLineType_DestroyEvent(object sender, ZwWpfEventArgs e)
        {
            LineTypeNet.ReleaseInfoList();
        }
        /// <summary>
        /// Keeps the lineweight combo in step with the drawing. The list is filled once from
        /// GetAllLineWeights and then kept. Refreshes rebuild the bitmaps of the items at positions
        /// 0 and 2 and reselect the item whose LWValue equals the displayed lineweight. These steps
        /// index Items[0] and Items[2], so the list needs at least three items.
        /// </summary>
        private void lineweight_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4LineWeight cmb = sender as ZwComboBox4LineWeight;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;
            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKENVIRMENT:
                case MsgType.UPDATE_LINEWEIGHT:
                    {
                        if (cmb.Items.Count <= 0)
                        {
                            List<LineWeightInfo> LWInfoList = LineWeightNet.GetAllLineWeights();
                            foreach (LineWeightInfo LWinfo in LWInfoList)
                                cmb.Items.Add(LWinfo);
                        }
                        if (cmb.Items.Count <= 0)
                            return;
                        // Read before the list is touched, so the search further down uses the
                        // drawing's value at the time of this message.
                        int curLWValue = LineWeightNet.GetDisplayLineWeight();
                        // The first item's bitmap is released and replaced with the ByLayer
                        // bitmap. The same object is then removed and reinserted at position 0 so
                        // the list holds it afresh with the new hBitmap.
                        LineWeightInfo byLayerLw = cmb.Items[0] as LineWeightInfo;
                        LineWeightNet.ReleaseBitmap(byLayerLw);
                        byLayerLw.hBitmap = LineWeightNet.GetByLayerLWBitmap();
                        cmb.Items.RemoveAt(0);
                        cmb.Items.Insert(0, byLayerLw);

                        int iCurIndex = -1;
                        // A displayed value of -4 skips the search, so nothing is selected. Any
                        // other value with no matching LWValue also leaves iCurIndex at -1.
                        if (curLWValue != -4)
                        {
                            foreach (LineWeightInfo info in cmb.Items)
                            {
                                if (info.LWValue == curLWValue)
                                {
                                    iCurIndex = cmb.Items.IndexOf(info);
                                    break;
                                }
                            }
                        }
                        // The item at position 2 gets the default lineweight bitmap the same way.
                        // The object goes back into the same slot, so iCurIndex, found earlier,
                        // still points at the right entry.
                        LineWeightInfo defaultLw = cmb.Items[2] as LineWeightInfo;
                        LineWeightNet.ReleaseBitmap(defaultLw);
                        defaultLw.hBitmap = LineWeightNet.GetDefaultLWBitmap();
                        cmb.Items.RemoveAt(2);
                        cmb.Items.Insert(2, defaultLw);
                        LineWeightNet.NeedSetValue = false;
                        cmb.SelectedIndex = iCurIndex;
                        LineWeightNet.NeedSetValue = true;
                    }
                    break;
                // Renames every item through UpdateLWName and reloads them in the same order, so
                // the saved SelectedIndex still points at the same lineweight.
                case MsgType.UPDATE_LWTYPENAME:
                    {
                        if (cmb.Items.Count <= 0)
                            return;

                        int iSelIndex = cmb.SelectedIndex;
                        List<LineWeightInfo> LWInfoList2 = new List<LineWeightInfo>();
                        foreach (object obj in cmb.Items)
                        {
                            LineWeightInfo LWInfo = obj as LineWeightInfo;
                            LineWeightNet.UpdateLWName(LWInfo);
                            LWInfoList2.Add(LWInfo);
                        }
                        cmb.Items.Clear();
                        foreach (LineWeightInfo LWInfo in LWInfoList2)
                        {
                            cmb.Items.Add(LWInfo);
                        }
                        LineWeightNet.NeedSetValue = false;
                        cmb.SelectedIndex = iSelIndex;
                        LineWeightNet.NeedSetValue = true;
                    }
                    break;
                // Like the UPDATE_LINEWEIGHT case, but it neither loads the list nor refreshes
                // position 2. An empty combo is left alone.
                case MsgType.UPDATE_WORKSPACE:
                case MsgType.UPDATE_WORKINGCOMMAND:
                case MsgType.UPDATE_LW_ANALYST:
                    {
                        if (cmb.Items.Count <= 0)
                            return;

                        int curLWValue = LineWeightNet.GetDisplayLineWeight();
                        LineWeightInfo byLayerLWInfo = cmb.Items[0] as LineWeightInfo;
                        LineWeightNet.ReleaseBitmap(byLayerLWInfo);
                        byLayerLWInfo.hBitmap = LineWeightNet.GetByLayerLWBitmap();
                        cmb.Items.RemoveAt(0);
                        cmb.Items.Insert(0, byLayerLWInfo);
                        int ilw = -1;
                        if (curLWValue != -4)
                        {
                            foreach (LineWeightInfo info in cmb.Items)
                            {
                                if (info.LWValue == curLWValue)
                                {
                                    ilw = cmb.Items.IndexOf(info);
                                    break;
                                }
                            }
                        }
                        LineWeightNet.NeedSetValue = false;
                        cmb.SelectedIndex = ilw;
                        LineWeightNet.NeedSetValue = true;
                    }
                    break;
                // The message type sent by lineweight_DropDownOpened. Only the bitmap at position
                // 2 is refreshed.
                case MsgType.DEFAULT_LINEWEIGHT_VALUE:
                    {
                        if (cmb.Items.Count <= 0)
                            return;

                        // Removing item 2 can clear or shift the current selection, so the index
                        // is saved first and put back with NeedSetValue cleared.
                        int iSelIndex = cmb.SelectedIndex;
                        LineWeightInfo defaultLw = cmb.Items[2] as LineWeightInfo;
                        LineWeightNet.ReleaseBitmap(defaultLw);
                        defaultLw.hBitmap = LineWeightNet.GetDefaultLWBitmap();
                        cmb.Items.RemoveAt(2);
                        cmb.Items.Insert(2, defaultLw);

                        LineWeightNet.NeedSetValue = false;
                        cmb.SelectedIndex = iSelIndex;
                        LineWeightNet.NeedSetValue = true;
                    }
                    break;
                // Full rebuild: every bitmap is released and the list is reloaded from
                // GetAllLineWeights. The same position 0 and position 2 refresh and reselection as
                // in UPDATE_LINEWEIGHT then run.
                case MsgType.UPDATE_ALLLINEWEIGHTIMAGE:
                    {
                        if (cmb.Items.Count <= 0)
                            return;
                        foreach (LineWeightInfo info in cmb.Items)
                        {
                            LineWeightNet.ReleaseBitmap(info);
                        }
                        cmb.Items.Clear();
                        List<LineWeightInfo> LWInfoList2 = LineWeightNet.GetAllLineWeights();
                        foreach (LineWeightInfo info in LWInfoList2)
                            cmb.Items.Add(info);

                        int curLWValue = LineWeightNet.GetDisplayLineWeight();
                        LineWeightInfo byLayerLWInfo = cmb.Items[0] as LineWeightInfo;
                        LineWeightNet.ReleaseBitmap(byLayerLWInfo);
                        byLayerLWInfo.hBitmap = LineWeightNet.GetByLayerLWBitmap();
                        cmb.Items.RemoveAt(0);
                        cmb.Items.Insert(0, byLayerLWInfo);
                        int ilw = -1;
                        if (curLWValue != -4)
                        {
                            foreach (LineWeightInfo info in cmb.Items)
                            {
                                if (info.LWValue == curLWValue)
                                {
                                    ilw = cmb.Items.IndexOf(info);
                                    break;
                                }
                            }
                        }

                        LineWeightInfo defaultLw = cmb.Items[2] as LineWeightInfo;
                        LineWeightNet.ReleaseBitmap(defaultLw);
                        defaultLw.hBitmap = LineWeightNet.GetDefaultLWBitmap();
                        cmb.Items.RemoveAt(2);
                        cmb.Items.Insert(2, defaultLw);

                        LineWeightNet.NeedSetValue = false;
                        cmb.SelectedIndex = ilw;
                        LineWeightNet.NeedSetValue = true;
                    }
                    break;
                default:
                    break;
            }
        }
        private void lineweight_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
        }
        private void lineweight_DropDownOpened(object sender, EventArgs e)
        {
            // Sends DEFAULT_LINEWEIGHT_VALUE, a message type that lineweight_MessageProcudureEvent
            // handles by refreshing the bitmap at position 2.
            m_MsgCenter.SendMessage(null, null, MsgType.DEFAULT_LINEWEIGHT_VALUE, null, null);
        }
        /// <summary>
        /// Applies the picked lineweight unless NeedSetValue has been cleared by a refresh.
        /// </summary>
        private void lineweight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox4LineWeight cmb = sender as ZwComboBox4LineWeight;
            if (cmb.SelectedItem == null)
                return;
            LineWeightInfo selInfo = cmb.SelectedItem as LineWeightInfo;
            if (LineWeightNet.NeedSetValue)
                LineWeightNet.SetLineWeight(selInfo);
        }

        private void lineweight_DataUpdateEvent(object sender, ZwWpfEventArgs e)
        {
            ZwNetBase.ExecuteCommand("^C^C_LWEIGHT");
        }
        /// <summary>
        /// Releases each item's bitmap when the control is destroyed. The items themselves stay in
        /// the combo.
        /// </summary>
        private void lineweight_DestroyEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4LineWeight cmb = sender as ZwComboBox4LineWeight;
            foreach (LineWeightInfo info in cmb.Items)
            {
                LineWeightNet.ReleaseBitmap(info);
            }
        }
        /// <summary>
        /// Resets the text style combo to just the displayed style, releasing item bitmaps first.
        /// Both case groups run the same steps, and the combo is disabled while
        /// ObjectWithNoTextSelected is true. The full list comes from textstyle_DropDownOpened.
        /// </summary>
        private void textstyle_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox4Font cmb = sender as ZwComboBox4Font;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;

            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKENVIRMENT:
                case MsgType.UPDATE_TEXTSTYLE:
                    {
                        foreach (FontMetaInfo info in cmb.Items)
                        {
                            if (info != null)
                                TextStyleNet.ReleaseBitmap(info);
                        }
                        cmb.Items.Clear();
                        FontMetaInfo curTextStyle = TextStyleNet.GetDisplayTextStyle();
                        int index = curTextStyle == null ? -1 : cmb.Items.Add(curTextStyle);
                        TextStyleNet.NeedSetValue = false;
                        cmb.SelectedIndex = index;
                        TextStyleNet.NeedSetValue = true;
                        cmb.IsEnabled = !TextStyleNet.ObjectWithNoTextSelected;
                    }
                    break;
                case MsgType.UPDATE_WORKSPACE:
                case MsgType.UPDATE_TEXTSTYLENAME:
                    {
                        foreach (FontMetaInfo info in cmb.Items)
                        {
                            if (info != null)
                                TextStyleNet.ReleaseBitmap(info);
                        }
                        cmb.Items.Clear();
                        FontMetaInfo curTextStyle = TextStyleNet.GetDisplayTextStyle();
                        int index = curTextStyle == null ? -1 : cmb.Items.Add(curTextStyle);
                        TextStyleNet.NeedSetValue = false;
                        cmb.SelectedIndex = index;
                        TextStyleNet.NeedSetValue = true;
                        cmb.IsEnabled = !TextStyleNet.ObjectWithNoTextSelected;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Trims the list back to the displayed style, as linetype_DropDownClosed does, and
        /// releases through ReleaseInfoList. IsEnabled is not changed here.
        /// </summary>
        private void textstyle_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
            ZwComboBox4Font cmb = sender as ZwComboBox4Font;
            cmb.Items.Clear();
            TextStyleNet.ReleaseInfoList();
            FontMetaInfo curTextStyle = TextStyleNet.GetDisplayTextStyle();
            int index = curTextStyle == null ? -1 : cmb.Items.Add(curTextStyle);
            TextStyleNet.NeedSetValue = false;
            cmb.SelectedIndex = index;
            TextStyleNet.NeedSetValue = true;
        }
        /// <summary>
        /// Loads all text styles in the order the database returns them, with no sorting. The
        /// displayed style is selected only if the combo holds an item equal to it.
        /// </summary>
        private void textstyle_DropDownOpened(object sender, EventArgs e)
        {
            ZwComboBox4Font cmb = sender as ZwComboBox4Font;
            foreach (FontMetaInfo info in cmb.Items)
            {
                if (info != null)
                    TextStyleNet.ReleaseBitmap(info);
            }
            cmb.Items.Clear();
            List<FontMetaInfo> TextStylelistInfo = TextStyleNet.GetAllTextStylesFromDb();
            if (TextStylelistInfo == null || TextStylelistInfo.Count <= 0)
                return;
            foreach (FontMetaInfo TextStyleInfo in TextStylelistInfo)
            {
                cmb.Items.Add(TextStyleInfo);
            }
            if (cmb.Items.Count <= 0)
                return;

            FontMetaInfo curTextStyle = TextStyleNet.GetDisplayTextStyle();
            int index = -1;
            if (curTextStyle != null)
                index = cmb.Items.IndexOf(curTextStyle);
            TextStyleNet.NeedSetValue = false;
            cmb.SelectedIndex = index;
            TextStyleNet.NeedSetValue = true;
            // Enabled state is recomputed after the full list loads, so the open list reflects the
            // current selection of objects.
            cmb.IsEnabled = !TextStyleNet.ObjectWithNoTextSelected;
        }
        /// <summary>
        /// With objects selected, the picked style becomes their text style id. With none selected,
        /// it becomes the default style and UPDATE_FONTSIZE is sent; fontsize_MessageProcudureEvent
        /// handles that message type by showing the displayed text size.
        /// </summary>
        private void textstyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox4Font cmb = sender as ZwComboBox4Font;
            if (cmb.SelectedItem == null)
                return;
            FontMetaInfo selInfo = cmb.SelectedItem as FontMetaInfo;
            if (TextStyleNet.NeedSetValue)
            {
                if (ZwDocNet.IsObjectSelected())
                    TextStyleNet.SetTextStyleIdOfSelectedObjects(selInfo.ObjectId);
                else
                {
                    TextStyleNet.SetDefaultTextStyleId(selInfo.ObjectId);
                    m_MsgCenter.SendMessage(null, null, MsgType.UPDATE_FONTSIZE, null, null);
                }
            }
        }

        private void cbTextStyle_DataUpdateEvent(object sender, ZwWpfEventArgs e)
        {
            ZwNetBase.ExecuteCommand("^C^C_STYLE");
        }

        private void cbTextStyle_DestroyEvent(object sender, ZwWpfEventArgs e)
        {
            TextStyleNet.ReleaseInfoList();
        }

        /// <summary>
        /// Follows the text style handler, but DimStyleInfo items carry no bitmaps, so the combo is
        /// simply cleared. It is disabled while ObjectIsNotDimSelected is true.
        /// </summary>
        private void dimstyle_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;
            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKENVIRMENT:
                case MsgType.UPDATE_DIMSTYLE:
                    {
                        cmb.Items.Clear();
                        DimStyleInfo curDimStyle = DimStyleNet.GetDisplayDimStyle();
                        int index = curDimStyle == null ? -1 : cmb.Items.Add(curDimStyle);
                        DimStyleNet.NeedSetValue = false;
                        cmb.SelectedIndex = index;
                        DimStyleNet.NeedSetValue = true;
                        cmb.IsEnabled = !DimStyleNet.ObjectIsNotDimSelected;
                    }
                    break;
                case MsgType.UPDATE_WORKSPACE:
                case MsgType.UPDATE_DIMSTYLENAME:
                    {
                        cmb.Items.Clear();
                        DimStyleInfo curDimStyle = DimStyleNet.GetDisplayDimStyle();
                        int index = curDimStyle == null ? -1 : cmb.Items.Add(curDimStyle);
                        DimStyleNet.NeedSetValue = false;
                        cmb.SelectedIndex = index;
                        DimStyleNet.NeedSetValue = true;
                        cmb.IsEnabled = !DimStyleNet.ObjectIsNotDimSelected;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Keeps the item the user left selected, rather than querying DimStyleNet again, and drops
        /// every other item. With no selection the combo ends up empty.
        /// </summary>
        private void dimstyle_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
            ZwComboBox cmb = sender as ZwComboBox;
            DimStyleInfo curStyle = cmb.SelectedItem as DimStyleInfo;
            cmb.Items.Clear();
            int index = curStyle == null ? -1 : cmb.Items.Add(curStyle);
            DimStyleNet.NeedSetValue = false;
            cmb.SelectedIndex = index;
            DimStyleNet.NeedSetValue = true;
        }
        private void dimstyle_DropDownOpened(object sender, EventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            cmb.Items.Clear();
            List<DimStyleInfo> DimStylelistInfo = DimStyleNet.GetAllDimStylesFromDb();
            if (DimStylelistInfo == null || DimStylelistInfo.Count <= 0)
                return;
            foreach (DimStyleInfo DimStyleInfo in DimStylelistInfo)
            {
                cmb.Items.Add(DimStyleInfo);
            }
            if (cmb.Items.Count <= 0)
                return;

            DimStyleInfo curDimStyle = DimStyleNet.GetDisplayDimStyle();
            int index = -1;
            if (curDimStyle != null)
            {
                // Matches by sName ignoring case and does not stop at the first hit, so the last
                // matching item wins.
                foreach (DimStyleInfo info in cmb.Items)
                {
                    if (String.Compare(curDimStyle.sName, info.sName, true) == 0)
                    {
                        index = cmb.Items.IndexOf(info);
                    }
                }
            }
            DimStyleNet.NeedSetValue = false;
            cmb.SelectedIndex = index;
            DimStyleNet.NeedSetValue = true;
            cmb.IsEnabled = !DimStyleNet.ObjectIsNotDimSelected;
        }
        /// <summary>
        /// Sets the dimension style from the picked item's ObjectId unless NeedSetValue has been
        /// cleared.
        /// </summary>
        private void dimstyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            if (cmb.SelectedItem == null)
                return;
            DimStyleInfo selInfo = cmb.SelectedItem as DimStyleInfo;
            if (DimStyleNet.NeedSetValue)
                DimStyleNet.SetDimStyle(selInfo.ObjectId);
        }
        /// <summary>
        /// Shows the displayed text size as a string item, adding it when not already listed, so
        /// sizes seen earlier stay in the list. No NeedSetValue guard is used.
        /// fontsize_SelectionChanged is attached only while the drop-down is open, so this
        /// programmatic selection does not write back.
        /// </summary>
        private void fontsize_MessageProcudureEvent(object sender, ZwWpfEventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            ZwWpfMessage wpfMsg = (ZwWpfMessage)e.Data;

            switch (wpfMsg.type)
            {
                case MsgType.UPDATE_WORKENVIRMENT:
                case MsgType.UPDATE_FONTSIZE:
                    {
                        string curTextSize = FontSizeNet.GetDisplayTextSize();
                        if (!cmb.Items.Contains(curTextSize))
                            cmb.Items.Add(curTextSize);
                        int index = cmb.Items.IndexOf(curTextSize);
                        // set the cur displayed text size
                        if (cmb.SelectedIndex != index)
                            cmb.SelectedIndex = index;
                        break;
                    }
                default:
                    break;
            }
        }
        private void fontsize_DropDownClosed(object sender, EventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            // Detaching here and attaching on open limit SetDisplayTextSize to picks made in the
            // open list. Refreshes while the list is closed change only what is shown.
            cmb.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(fontsize_SelectionChanged);
            wrapperObj.SetFocusToZcadView();
        }
        private void fontsize_DropDownOpened(object sender, EventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            cmb.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(fontsize_SelectionChanged);
        }
        private void fontsize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwComboBox cmb = sender as ZwComboBox;
            // A null selection becomes 0.0. The format keeps at most four decimals and drops
            // trailing zeros: 2.5 gives "2.5", 0.123456 gives "0.1235" and 3.0 gives "3".
            double iValue = cmb.SelectedItem == null ? 0.0 : Convert.ToDouble(cmb.SelectedItem);
            string sValue = String.Format("{0:0.####}", iValue);
            FontSizeNet.SetDisplayTextSize(sValue);
        }
        /// <summary>
        /// Only returns focus to the drawing view after the layer drop-down closes.
        /// </summary>
        private void layer_DropDownClosed(object sender, EventArgs e)
        {
            wrapperObj.SetFocusToZcadView();
        }
    }

}
