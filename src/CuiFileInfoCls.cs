/*
 * Bundles an index, a display name and an ICUIFile reference into one internal object.
 */
using System.Windows.Controls;

namespace ZwRibbonControls
{
    class CuiFileInfoCls
    {
        internal int nIndex;
        internal string sName;
        internal ZwRibbonBase.ICUIFile pFile;

        internal CuiFileInfoCls(int i, string s, ZwRibbonBase.ICUIFile p)
        {
            nIndex = i;
            sName = s;
            pFile = p;          
        }
        
        /// <summary>
        /// Returning only the name makes any text rendering of this object show its name.
        /// </summary>
        public override string ToString()
        {
            return sName;
        }
    }
}
