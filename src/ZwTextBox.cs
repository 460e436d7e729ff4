/*
 * Text box that edits one property of a CUI object and writes the typed text back through
 * UpdateField. The constructor shows the current value, disables the box for READONLY properties
 * and attaches two handlers. Both handlers skip writing when no data object or field name is set,
 * or when the text equals the stored value.
 */
using System;
using System.Windows.Controls;
using ZwRibbonBase;
using System.Windows;

namespace ZwRibbonControls
{
    public class ZwTextBox : TextBox
    {
        private ZwCUIObjectBase m_pData = null;
        private object m_value = null;
        private string m_pName = string.Empty;

        public ZwTextBox(ZwCUIObjectBase data, string sName, object value)
        {
            this.m_pData = data;
            this.m_pName = sName;
            this.m_value = value;

            ZwPropertyInfo Info = m_value as ZwPropertyInfo;

            // A null value leaves the text empty.
            if (Info.value != null)
            {
                this.Text = (m_value as ZwPropertyInfo).value.ToString();
            }
            
            if (Info.eProperty == EnumPropertyType.READONLY)
            {
                this.IsEnabled = false;
            }

            this.LostFocus += new RoutedEventHandler(ZwTextBox_LostFocus);
            this.TextChanged += new TextChangedEventHandler(ZwTextBox_TextChanged);
        }

        /// <summary>
        /// Writes on every keystroke. Both skip checks compare with case, so a change in case
        /// alone is written too.
        /// </summary>
        void ZwTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_pData == null || String.IsNullOrEmpty(m_pName))
            {
                return;
            }
            ZwPropertyInfo Info = m_value as ZwPropertyInfo;
            // With no stored value, empty text is not written, but the first typed character is.
            if (Info.value == null && String.IsNullOrEmpty(this.Text))
            {
                return;
            }
            if (Info.value != null && string.Compare(Info.value.ToString(), Text, false) == 0)
            {
                return;
            }
            Info.value = this.Text;
            m_pData.UpdateField(m_pName, Info.value);
        }

        void ZwTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_pData == null || String.IsNullOrEmpty(m_pName))
            {
                return;
            }
            ZwPropertyInfo Info = m_value as ZwPropertyInfo;
            // Unlike TextChanged, focus loss skips a null stored value or empty text, so only
            // TextChanged writes a cleared box; for example, "abc" deleted to "" is written on the
            // last keystroke.
            if (Info.value == null || String.IsNullOrEmpty(this.Text))
            {
                return;
            }
            if (string.Compare(Info.value.ToString(), Text, false) == 0)
            {
                return;
            }
            Info.value = this.Text;
            m_pData.UpdateField(m_pName, Info.value);
        }
    }
}
