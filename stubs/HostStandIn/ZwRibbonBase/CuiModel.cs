// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;

namespace ZwRibbonBase
{
    public enum EnumPropertyType
    {
        NORMAL,
        READONLY
    }

    /// <summary>
    /// One editable field of a customization object, as the property pane lists it.
    /// </summary>
    public class ZwPropertyInfo
    {
        public string name;
        public object value;
        public EnumPropertyType eProperty;

        public ZwPropertyInfo(string sName, object oValue, EnumPropertyType eType)
        {
            name = sName;
            value = oValue;
            eProperty = eType;
        }
    }

    /// <summary>
    /// Base of every object of a customization file: lists its fields and writes them back.
    /// </summary>
    public abstract class ZwCUIObjectBase
    {
        public ZwCUIFile m_pCuiFile;

        /// <summary>Field names in display order.</summary>
        protected abstract string[] Fields { get; }
        protected abstract object GetField(string sName);
        protected abstract void SetField(string sName, string sValue);

        private static bool IsReadOnly(string sName)
        {
            return sName == "UID" || sName == "MenuFileName" || sName == "FullFileName";
        }

        public List<ZwPropertyInfo> GetPropertyInfos()
        {
            List<ZwPropertyInfo> list = new List<ZwPropertyInfo>();
            foreach (string s in Fields)
            {
                list.Add(new ZwPropertyInfo(s, GetField(s), IsReadOnly(s) ? EnumPropertyType.READONLY : EnumPropertyType.NORMAL));
            }
            return list;
        }

        public bool UpdateField(string sName, object value)
        {
            string sField = Array.Find(Fields, s => string.Compare(s, sName, true) == 0);
            if (sField == null || IsReadOnly(sField))
            {
                return false;
            }
            SetField(sField, value == null ? null : value.ToString());
            if (sField == "Name")
            {
                // The workspace tree and the file tree each refresh their own label.
                if (this is ZwWorkSpaceInfo)
                {
                    ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.CUI_WORKSPACE_RENAME, this, null);
                }
                ZwWpfHelp.m_MsgCenter.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_WPF_NODE_NAME_CHANGED, this, null);
            }
            if (m_pCuiFile != null)
            {
                m_pCuiFile.SetModified();
            }
            return true;
        }
    }

    public class LocalTextX
    {
        public string sText = string.Empty;
        public string sUID = string.Empty;

        public override string ToString()
        {
            return sText;
        }
    }

    public class ZwMacro
    {
        public string type = "Command";
        public LocalTextX Name = new LocalTextX();
        public LocalTextX HelpString = new LocalTextX();
        public string Command = string.Empty;
        public string sSmallImage = string.Empty;
        public string sLargeImage = string.Empty;
    }

    public class ZwMenuMacro : ZwCUIObjectBase
    {
        public string UID = string.Empty;
        public ZwMacro Macro = new ZwMacro();
        public bool IsNewCommand;

        protected override string[] Fields
        {
            get { return new string[] { "Name", "Command", "HelpString", "SmallImage", "LargeImage", "UID" }; }
        }

        protected override object GetField(string sName)
        {
            switch (sName)
            {
                case "Name": return Macro.Name.sText;
                case "Command": return Macro.Command;
                case "HelpString": return Macro.HelpString.sText;
                case "SmallImage": return Macro.sSmallImage;
                case "LargeImage": return Macro.sLargeImage;
                default: return UID;
            }
        }

        protected override void SetField(string sName, string sValue)
        {
            switch (sName)
            {
                case "Name": Macro.Name.sText = sValue; break;
                case "Command": Macro.Command = sValue; break;
                case "HelpString": Macro.HelpString.sText = sValue; break;
                case "SmallImage": Macro.sSmallImage = sValue; break;
                case "LargeImage": Macro.sLargeImage = sValue; break;
            }
        }

        public override string ToString()
        {
            return Macro.Name.sText;
        }
    }

    public class ZwMacroGroup
    {
        public string Name = string.Empty;
        public List<ZwMenuMacro> Macros = new List<ZwMenuMacro>();
    }

    public class ZwMenuGroup
    {
        public string Name = string.Empty;
        public List<ZwMacroGroup> MacroGroup = new List<ZwMacroGroup>();
    }

    /// <summary>
    /// The attributes of an element; a missing key reads as null.
    /// </summary>
    public class ZwAttrs : Dictionary<string, object>
    {
        public ZwAttrs() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public new object this[string sKey]
        {
            get
            {
                object o;
                return TryGetValue(sKey, out o) ? o : null;
            }
            set
            {
                base[sKey] = value;
            }
        }
    }

    /// <summary>
    /// An element of a ribbon row or toolbar. CtrName is its kind (the XML element name),
    /// Attrs its attributes.
    /// </summary>
    public class ZwRibbonElement : ZwCUIObjectBase
    {
        public string CtrName = string.Empty;
        public string CmdName = string.Empty;
        public ZwAttrs Attrs = new ZwAttrs();
        public List<ZwRibbonElement> SubElements = new List<ZwRibbonElement>();
        public ZwRibbonElement Parent;

        public string Name
        {
            get { return Attrs["Name"] as string; }
            set { Attrs["Name"] = value; }
        }

        protected override string[] Fields
        {
            get
            {
                switch (CtrName)
                {
                    case "RibbonSeparator": return new string[] { "Id", "SeparatorStyle" };
                    case "RibbonControl": return new string[] { "Name", "Id", "Text", "KeyTip", "MinWidth" };
                    case "RibbonRow":
                    case "RibbonRowPanel": return new string[] { "Name" };
                    case "QatStandardItem": return new string[] { "Name", "Id" };
                    default: return new string[] { "Name", "Id", "MenuMacroID", "ButtonStyle", "Text", "KeyTip" };
                }
            }
        }

        protected override object GetField(string sName)
        {
            return Attrs[sName] ?? string.Empty;
        }

        protected override void SetField(string sName, string sValue)
        {
            Attrs[sName] = sValue;
        }

        public override string ToString()
        {
            foreach (string s in new string[] { Name, Attrs["Text"] as string, CmdName, Attrs["Id"] as string })
            {
                if (!string.IsNullOrEmpty(s))
                {
                    return s;
                }
            }
            return CtrName;
        }
    }

    public class ZwRibbonRow : ZwRibbonElement
    {
        public ZwRibbonRow()
        {
            CtrName = "RibbonRow";
        }
    }

    public class ZwRibbonPanelSource : ZwCUIObjectBase
    {
        public string UID = string.Empty;
        public string Name = string.Empty;
        public ZwRibbonRow Row1 = new ZwRibbonRow();
        public List<ZwRibbonRow> Row2 = new List<ZwRibbonRow>();
        public DialogBoxLauncher DialogBoxLauncher = new DialogBoxLauncher();

        protected override string[] Fields
        {
            get { return new string[] { "Name", "DialogBoxLauncher", "UID" }; }
        }

        protected override object GetField(string sName)
        {
            return sName == "Name" ? Name : sName == "UID" ? UID : DialogBoxLauncher.CommandID;
        }

        protected override void SetField(string sName, string sValue)
        {
            if (sName == "Name")
            {
                Name = sValue;
            }
            else
            {
                DialogBoxLauncher.CommandID = sValue;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The panel's dialog launcher: the macro its corner button runs.</summary>
    public class DialogBoxLauncher
    {
        public string CommandID = string.Empty;
    }

    public class ZwRibbonPanelSourceReference
    {
        public string PanelId = string.Empty;

        public override string ToString()
        {
            return PanelId;
        }
    }

    /// <summary>
    /// Shared by the objects whose only fields are Name and a read-only UID.
    /// </summary>
    public abstract class ZwNamedCUIObject : ZwCUIObjectBase
    {
        public string UID = string.Empty;
        public string Name = string.Empty;

        protected override string[] Fields
        {
            get { return new string[] { "Name", "UID" }; }
        }

        protected override object GetField(string sName)
        {
            return sName == "Name" ? Name : UID;
        }

        protected override void SetField(string sName, string sValue)
        {
            Name = sValue;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ZwRibbonTabSource : ZwNamedCUIObject
    {
        public List<ZwRibbonPanelSourceReference> Panels = new List<ZwRibbonPanelSourceReference>();
    }

    public class ZwQuickAccessToolbar : ZwNamedCUIObject
    {
        public List<ZwRibbonElement> SubElements = new List<ZwRibbonElement>();
    }

    /// <summary>A built-in toolbar item (undo, redo): XML element QatStandardItem.</summary>
    public class ZwQuickAccessToolbarStandardItem : ZwRibbonElement
    {
    }

    /// <summary>A toolbar item that runs a command and has its own image.</summary>
    public class ZwQuickAccessToolbarStandardItem2 : ZwQuickAccessToolbarStandardItem
    {
    }

    public class ZwWorkSpaceInfo : ZwNamedCUIObject
    {
        public List<string> TabIds = new List<string>();
        public bool bCurrent;
        public bool bDisplay = true;
    }

    /// <summary>A workspace as the ribbon's workspace switch lists it.</summary>
    public class ZwWorkSpaceConfig
    {
        public string Name;
        public bool bDisplay;

        public ZwWorkSpaceConfig(string sName, bool bShow)
        {
            Name = sName;
            bDisplay = bShow;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
