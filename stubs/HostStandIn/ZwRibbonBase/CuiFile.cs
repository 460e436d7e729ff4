// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ZwRibbonBase
{
    public interface ICUIFile
    {
        void Save(string sPath);
    }

    /// <summary>
    /// A customization file, read from and written to plain XML: the root MenuGroup holds
    /// PartialFile, MacroGroup (MenuMacro), RibbonPanelSource (DialogBoxLauncher, RibbonRow
    /// elements), RibbonTabSource (RibbonPanelSourceReference), QuickAccessToolbar and WorkSpace.
    /// </summary>
    public class ZwCUIFile : ZwCUIObjectBase, ICUIFile
    {
        public string FullFileName = string.Empty;
        public ZwMenuGroup m_MenuGroup = new ZwMenuGroup();
        public List<ZwRibbonPanelSource> m_Panels = new List<ZwRibbonPanelSource>();
        public List<ZwRibbonTabSource> m_Tabs = new List<ZwRibbonTabSource>();
        public List<ZwQuickAccessToolbar> m_QATs = new List<ZwQuickAccessToolbar>();
        public List<ZwWorkSpaceInfo> m_WorkSpaces = new List<ZwWorkSpaceInfo>();
        /// <summary>Partial files this file loads, relative to its folder or absolute.</summary>
        public List<string> m_PartFiles = new List<string>();
        public bool IsCurrentFile;
        public bool m_bModified;

        protected ZwCUIFile()
        {
            m_pCuiFile = this;
        }

        protected ZwCUIFile(string sPath) : this()
        {
            FullFileName = Path.GetFullPath(sPath);
            Read(XDocument.Load(FullFileName).Root);
        }

        public string MenuFileName
        {
            get { return Path.GetFileNameWithoutExtension(FullFileName); }
        }

        public ZwMenuMacro GetMacroById(string sId)
        {
            foreach (ZwMacroGroup g in m_MenuGroup.MacroGroup)
            {
                ZwMenuMacro m = g.Macros.Find(s => string.Compare(s.UID, sId, true) == 0);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>Marks the file changed and tells the dialog (Apply and the tree's Save).</summary>
        public void SetModified()
        {
            m_bModified = true;
            ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.ID_MSG_CUIProfileChanged, this, null);
            ZwWpfHelp.m_MsgCenter.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_FILE_MODIFILE, this, null);
        }

        /// <summary>Releases the file from the command list that showed it.</summary>
        public void UnInit()
        {
            IsCurrentFile = false;
        }

        /// <summary>Creates an empty file in its own folder under sFolder (the folder Save As checks).</summary>
        public static ICUIFile CreateNewCUIFile(string sFolder)
        {
            string sName = "CUSTOM";
            for (int i = 1; Directory.Exists(Path.Combine(sFolder, sName)); i++)
            {
                sName = "CUSTOM" + i;
            }
            try
            {
                string sDir = Directory.CreateDirectory(Path.Combine(sFolder, sName)).FullName;
                ZwCadCUIFile file = new ZwCadCUIFile();
                file.FullFileName = Path.Combine(sDir, sName + ".CUIX");
                file.m_bIsTempFile = true;
                file.m_MenuGroup.Name = sName;
                file.Save(string.Empty);
                return file;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Writes the file; an empty path writes it in place.</summary>
        public void Save(string sPath)
        {
            XElement root = new XElement("MenuGroup", new XAttribute("Name", m_MenuGroup.Name));
            foreach (string s in m_PartFiles)
            {
                root.Add(new XElement("PartialFile", new XAttribute("Name", s)));
            }
            foreach (ZwMacroGroup g in m_MenuGroup.MacroGroup)
            {
                XElement xg = new XElement("MacroGroup", new XAttribute("Name", g.Name));
                foreach (ZwMenuMacro m in g.Macros)
                {
                    xg.Add(new XElement("MenuMacro", new XAttribute("UID", m.UID), new XAttribute("type", m.Macro.type),
                        new XAttribute("Name", m.Macro.Name.sText), new XAttribute("Command", m.Macro.Command),
                        new XAttribute("HelpString", m.Macro.HelpString.sText),
                        new XAttribute("SmallImage", m.Macro.sSmallImage), new XAttribute("LargeImage", m.Macro.sLargeImage)));
                }
                root.Add(xg);
            }
            foreach (ZwRibbonPanelSource p in m_Panels)
            {
                XElement xp = new XElement("RibbonPanelSource", new XAttribute("UID", p.UID), new XAttribute("Name", p.Name));
                if (!string.IsNullOrEmpty(p.DialogBoxLauncher.CommandID))
                {
                    xp.Add(new XElement("DialogBoxLauncher", new XAttribute("CommandID", p.DialogBoxLauncher.CommandID)));
                }
                xp.Add(WriteElement(p.Row1));
                foreach (ZwRibbonRow r in p.Row2)
                {
                    xp.Add(WriteElement(r));
                }
                root.Add(xp);
            }
            foreach (ZwRibbonTabSource t in m_Tabs)
            {
                XElement xt = new XElement("RibbonTabSource", new XAttribute("UID", t.UID), new XAttribute("Name", t.Name));
                foreach (ZwRibbonPanelSourceReference r in t.Panels)
                {
                    xt.Add(new XElement("RibbonPanelSourceReference", new XAttribute("PanelId", r.PanelId)));
                }
                root.Add(xt);
            }
            foreach (ZwQuickAccessToolbar q in m_QATs)
            {
                XElement xq = new XElement("QuickAccessToolbar", new XAttribute("UID", q.UID), new XAttribute("Name", q.Name));
                foreach (ZwRibbonElement e in q.SubElements)
                {
                    xq.Add(WriteElement(e));
                }
                root.Add(xq);
            }
            foreach (ZwWorkSpaceInfo w in m_WorkSpaces)
            {
                root.Add(new XElement("WorkSpace", new XAttribute("UID", w.UID), new XAttribute("Name", w.Name),
                    new XAttribute("Current", w.bCurrent), new XAttribute("Display", w.bDisplay),
                    new XAttribute("TabIds", string.Join(";", w.TabIds))));
            }
            new XDocument(root).Save(string.IsNullOrEmpty(sPath) ? FullFileName : sPath);
            if (string.IsNullOrEmpty(sPath))
            {
                m_bModified = false;
            }
        }

        private static XElement WriteElement(ZwRibbonElement e)
        {
            XElement x = new XElement(e.CtrName);
            foreach (KeyValuePair<string, object> a in e.Attrs)
            {
                if (a.Value != null)
                {
                    x.SetAttributeValue(a.Key, a.Value);
                }
            }
            foreach (ZwRibbonElement c in e.SubElements)
            {
                x.Add(WriteElement(c));
            }
            return x;
        }

        private static string Att(XElement x, string sName)
        {
            XAttribute a = x.Attribute(sName);
            return a == null ? string.Empty : a.Value;
        }

        private T Named<T>(T o, XElement x) where T : ZwNamedCUIObject
        {
            o.UID = Att(x, "UID");
            o.Name = Att(x, "Name");
            o.m_pCuiFile = this;
            return o;
        }

        private void Read(XElement root)
        {
            m_MenuGroup.Name = Att(root, "Name");
            foreach (XElement x in root.Elements("PartialFile"))
            {
                m_PartFiles.Add(Att(x, "Name"));
            }
            foreach (XElement x in root.Elements("MacroGroup"))
            {
                ZwMacroGroup g = new ZwMacroGroup { Name = Att(x, "Name") };
                foreach (XElement xm in x.Elements("MenuMacro"))
                {
                    ZwMenuMacro m = new ZwMenuMacro { UID = Att(xm, "UID"), m_pCuiFile = this };
                    m.Macro.type = Att(xm, "type") == string.Empty ? m.Macro.type : Att(xm, "type");
                    m.Macro.Name.sText = Att(xm, "Name");
                    m.Macro.Command = Att(xm, "Command");
                    m.Macro.HelpString.sText = Att(xm, "HelpString");
                    m.Macro.sSmallImage = Att(xm, "SmallImage");
                    m.Macro.sLargeImage = Att(xm, "LargeImage");
                    g.Macros.Add(m);
                }
                m_MenuGroup.MacroGroup.Add(g);
            }
            foreach (XElement x in root.Elements("RibbonPanelSource"))
            {
                ZwRibbonPanelSource p = new ZwRibbonPanelSource { UID = Att(x, "UID"), Name = Att(x, "Name"), m_pCuiFile = this };
                foreach (XElement xd in x.Elements("DialogBoxLauncher"))
                {
                    p.DialogBoxLauncher.CommandID = Att(xd, "CommandID");
                }
                // The first row is Row1, the others Row2.
                p.Row1.m_pCuiFile = this;
                foreach (XElement xr in x.Elements("RibbonRow"))
                {
                    ZwRibbonRow r = (ZwRibbonRow)ReadElement(xr, null, false);
                    if (xr == x.Element("RibbonRow"))
                    {
                        p.Row1 = r;
                    }
                    else
                    {
                        p.Row2.Add(r);
                    }
                }
                m_Panels.Add(p);
            }
            foreach (XElement x in root.Elements("RibbonTabSource"))
            {
                ZwRibbonTabSource t = Named(new ZwRibbonTabSource(), x);
                foreach (XElement xr in x.Elements("RibbonPanelSourceReference"))
                {
                    t.Panels.Add(new ZwRibbonPanelSourceReference { PanelId = Att(xr, "PanelId") });
                }
                m_Tabs.Add(t);
            }
            foreach (XElement x in root.Elements("QuickAccessToolbar"))
            {
                ZwQuickAccessToolbar q = Named(new ZwQuickAccessToolbar(), x);
                foreach (XElement xe in x.Elements())
                {
                    q.SubElements.Add(ReadElement(xe, null, true));
                }
                m_QATs.Add(q);
            }
            foreach (XElement x in root.Elements("WorkSpace"))
            {
                ZwWorkSpaceInfo w = Named(new ZwWorkSpaceInfo(), x);
                w.bCurrent = string.Compare(Att(x, "Current"), "true", true) == 0;
                w.bDisplay = string.Compare(Att(x, "Display"), "false", true) != 0;
                w.TabIds.AddRange(Att(x, "TabIds").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                m_WorkSpaces.Add(w);
            }
        }

        /// <summary>Reads an element and its sub elements; bQat marks a direct toolbar item.</summary>
        private ZwRibbonElement ReadElement(XElement x, ZwRibbonElement parent, bool bQat)
        {
            string sKind = x.Name.LocalName;
            ZwRibbonElement e = sKind == "RibbonRow" ? new ZwRibbonRow()
                : sKind == "QatStandardItem" ? new ZwQuickAccessToolbarStandardItem()
                : bQat ? new ZwQuickAccessToolbarStandardItem2() : new ZwRibbonElement();
            e.CtrName = sKind;
            e.Parent = parent;
            e.m_pCuiFile = this;
            foreach (XAttribute a in x.Attributes())
            {
                e.Attrs[a.Name.LocalName] = a.Value;
            }
            ZwMenuMacro m = e.Attrs["MenuMacroID"] == null ? null : GetMacroById(e.Attrs["MenuMacroID"].ToString());
            if (m != null)
            {
                e.CmdName = m.Macro.Name.sText;
            }
            foreach (XElement c in x.Elements())
            {
                e.SubElements.Add(ReadElement(c, e, false));
            }
            return e;
        }

        protected override string[] Fields
        {
            get { return new string[] { "Name", "MenuFileName", "FullFileName" }; }
        }

        protected override object GetField(string sName)
        {
            return sName == "Name" ? m_MenuGroup.Name : sName == "MenuFileName" ? MenuFileName : FullFileName;
        }

        protected override void SetField(string sName, string sValue)
        {
            m_MenuGroup.Name = sValue;
        }

        public override string ToString()
        {
            return MenuFileName;
        }
    }

    /// <summary>A customization file of the CAD program; a temp file is one made by New.</summary>
    public class ZwCadCUIFile : ZwCUIFile
    {
        public bool m_bIsTempFile;

        public ZwCadCUIFile()
        {
        }

        public ZwCadCUIFile(string sPath) : base(sPath)
        {
        }

        /// <summary>Reads a file; null when it is missing or not a customization file.</summary>
        public static ZwCadCUIFile Open(string sPath)
        {
            try
            {
                return new ZwCadCUIFile(sPath);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
