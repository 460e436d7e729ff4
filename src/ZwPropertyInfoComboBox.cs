/*
 * Combo box that edits one style property of a CUI object and writes each selection back to it.
 * The three-argument constructor fills the list by property name, with two separator choices for
 * SeparatorStyle or four localized button styles for ButtonStyle, and then preselects the entry
 * that matches the current value. On a selection change, m_ButtonStyleDic turns a localized
 * button-style label back into its enum name; the result is stored in the property info and passed
 * to UpdateField.
 */
using ZwRibbonBase;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace ZwRibbonControls
{
    public class ZwPropertyInfoComboBox : ZwComboBox
    {

        private ZwCUIObjectBase m_pData = null;
        private object m_value = null;
        private string m_pName = string.Empty;

        /// <summary>
        /// Adds the four localized button-style labels but stores no data and attaches no
        /// SelectionChanged handler, so a choice made in this box is not written anywhere.
        /// </summary>
        public ZwPropertyInfoComboBox()
        {
            this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3480", EnumResourceType.TEXT).ToString());
            this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3481", EnumResourceType.TEXT).ToString());
            this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3482", EnumResourceType.TEXT).ToString());
            this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3483", EnumResourceType.TEXT).ToString());
            this.IsEditable = false;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }

        public ZwPropertyInfoComboBox(ZwCUIObjectBase data, string sName, object value)
        {
            // Name matching ignores case, so for example "separatorstyle" also selects this
            // branch.
            if (String.Compare(sName, "SeparatorStyle", true) == 0)
            {
                this.Items.Add("Line");
                this.Items.Add("Spacer");
                this.IsEditable = false;
                this.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                m_pData = data;
                m_pName = sName;
                m_value = value;
                ZwPropertyInfo Info = m_value as ZwPropertyInfo;
                // A value that is neither Line nor Spacer, compared without case, leaves nothing
                // selected.
                if (String.Compare(Info.value.ToString(), "Line", true) == 0)
                {
                    SelectedIndex = 0;
                }
                if (String.Compare(Info.value.ToString(), "Spacer", true) == 0)
                {
                    SelectedIndex = 1;
                }
            }

            if (String.Compare(sName, "ButtonStyle", true) == 0)
            {
                this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3480", EnumResourceType.TEXT).ToString());
                this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3481", EnumResourceType.TEXT).ToString());
                this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3482", EnumResourceType.TEXT).ToString());
                this.Items.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3483", EnumResourceType.TEXT).ToString());
                this.IsEditable = false;
                this.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.HorizontalContentAlignment = HorizontalAlignment.Stretch;

                m_pData = data;
                m_pName = sName;
                m_value = value;
                ZwPropertyInfo Info = m_value as ZwPropertyInfo;
                // The value string is turned into a button style. Indexes 0 to 3 follow the order
                // of the items added above, so both lists must stay in step, and any other style
                // leaves nothing selected.
                EnumCmdButtonStyle eStyle = ZwWpfHelp.String2ButtonStyle(Info.value.ToString());
                switch (eStyle)
                {
                    case EnumCmdButtonStyle.LargeWithText:
                        SelectedIndex = 0;
                        break;
                    case EnumCmdButtonStyle.LargeWithoutText:
                        SelectedIndex = 1;
                        break;
                    case EnumCmdButtonStyle.SmallWithText:
                        SelectedIndex = 2;
                        break;
                    case EnumCmdButtonStyle.SmallWithoutText:
                        SelectedIndex = 3;
                        break;
                    default:
                        break;
                }
            }
            // The handler is attached after the preselection, so setting SelectedIndex above does
            // not write back.
            SelectionChanged += new SelectionChangedEventHandler(ZwPropertyInfoComboBox_SelectionChanged);
        }

        /// <summary>
        /// Maps each localized label to its enum name; for example, the ID_RB3482 text maps to
        /// SmallWithText. It uses the same resource ids as the item list, so the labels must be
        /// distinct, or the initializer throws on a duplicate key.
        /// </summary>
        private Dictionary<String, String> m_ButtonStyleDic = new Dictionary<String, String>()
        {   
           {ZwWpfHelp.m_ResCenter.GetResource("ID_RB3480", EnumResourceType.TEXT).ToString(),"LargeWithText"},   
           {ZwWpfHelp.m_ResCenter.GetResource("ID_RB3481", EnumResourceType.TEXT).ToString(),"LargeWithoutText"},
           {ZwWpfHelp.m_ResCenter.GetResource("ID_RB3482", EnumResourceType.TEXT).ToString(),"SmallWithText"},
           {ZwWpfHelp.m_ResCenter.GetResource("ID_RB3483", EnumResourceType.TEXT).ToString(),"SmallWithoutText"}
        }; 

        void ZwPropertyInfoComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZwPropertyInfo Info = m_value as ZwPropertyInfo;
            // A separator choice ("Line" or "Spacer") is not in the map and is stored as it reads.
            if (m_ButtonStyleDic.ContainsKey(SelectedItem.ToString()))
            {
                Info.value = m_ButtonStyleDic[SelectedItem.ToString()];
            }
            else
            {
                Info.value = SelectedItem.ToString();
            }
            // The shared property info object is updated in place, and then the data object is
            // given the new value under the stored field name.
            m_pData.UpdateField(m_pName, Info.value);
        }
    }
}
