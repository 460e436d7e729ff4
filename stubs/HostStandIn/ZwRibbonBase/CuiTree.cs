// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace ZwRibbonBase
{
    public interface INode
    {
        List<INode> GetSubNode();
        object GetEntityNode();
        void SetEntityNode(object item);
        object GetData();
        void SetData(object data);
    }

    public interface ICUIWorkSpace
    {
        IRibbonMenu GetRibbonMenu();
        void SetCurrent();
    }

    public interface ICUIMainTree
    {
        INode GetTreeNode(ICUIWorkSpace pWS);
        INode GetWSTreeNode(ICUIWorkSpace pWS);
        ICUIWorkSpace GetCurrentWS();
        List<ICUIWorkSpace> GetWS();
    }

    /// <summary>
    /// A node of a customization tree: a model object, or a string for a category.
    /// </summary>
    public class ZwTreeNode : INode
    {
        private object m_Data;
        private object m_Entity;
        private List<INode> m_SubNodes = new List<INode>();

        public ZwTreeNode(object data)
        {
            m_Data = data;
        }

        public List<INode> GetSubNode() { return m_SubNodes; }
        public object GetEntityNode() { return m_Entity; }
        public void SetEntityNode(object item) { m_Entity = item; }
        public object GetData() { return m_Data; }
        public void SetData(object data) { m_Data = data; }

        internal ZwTreeNode Add(object data)
        {
            ZwTreeNode node = new ZwTreeNode(data);
            m_SubNodes.Add(node);
            return node;
        }

        /// <summary>Adds an element and its sub elements below this node.</summary>
        internal void AddElement(ZwRibbonElement e)
        {
            ZwTreeNode node = Add(e);
            foreach (ZwRibbonElement c in e.SubElements)
            {
                node.AddElement(c);
            }
        }

        internal void AddPanel(ZwRibbonPanelSource p, bool bRows)
        {
            ZwTreeNode node = Add(p);
            if (bRows)
            {
                node.AddElement(p.Row1);
                p.Row2.ForEach(node.AddElement);
            }
        }

        internal void AddTab(ZwRibbonTabSource t)
        {
            ZwTreeNode node = Add(t);
            foreach (ZwRibbonPanelSourceReference r in t.Panels)
            {
                ZwRibbonPanelSource p = ZwCUIMainTree.FindPanel(t.m_pCuiFile, r.PanelId);
                if (p != null)
                {
                    node.AddPanel(p, false);
                }
                else
                {
                    node.Add(r);
                }
            }
        }
    }

    /// <summary>
    /// The root of one file's tree (data: the file). Kind 1 is a main or loaded file, 2 an
    /// enterprise or other file, 3 a file on its own; the main file's kind 1 root has partNode,
    /// under which the partial files are shown.
    /// </summary>
    public class ZwRootNode : ZwTreeNode
    {
        public INode partNode;
        public ICUIFile m_pFile;
        public int m_nKind;

        public ZwRootNode(ICUIFile file, int kind) : base(file ?? (object)string.Empty)
        {
            m_pFile = file;
            m_nKind = kind;
            ZwCUIFile f = file as ZwCUIFile;
            if (f == null)
            {
                return;
            }
            ZwTreeNode ws = Add("Workspaces");
            f.m_WorkSpaces.ForEach(w => ws.Add(w));
            ZwTreeNode qats = Add("Quick Access Toolbars");
            foreach (ZwQuickAccessToolbar q in f.m_QATs)
            {
                ZwTreeNode node = qats.Add(q);
                q.SubElements.ForEach(node.AddElement);
            }
            ZwTreeNode ribbon = Add("Ribbon");
            ZwTreeNode tabs = ribbon.Add("Tabs");
            f.m_Tabs.ForEach(tabs.AddTab);
            ZwTreeNode panels = ribbon.Add("Panels");
            f.m_Panels.ForEach(p => panels.AddPanel(p, true));
            if (kind == 1 && ZwCUIMainTree.Current != null && ZwCUIMainTree.Current.MainCuiFile == file)
            {
                partNode = Add("Partial Customization Files");
            }
        }
    }

    /// <summary>
    /// A workspace of the main file: its info (name, tabs) and the file that holds it.
    /// </summary>
    public class ZwCUIWorkSpace : ICUIWorkSpace
    {
        public ZwWorkSpaceInfo m_WSInfo;
        public ZwCUIFile m_pCuiFile;

        public ZwCUIWorkSpace(ZwWorkSpaceInfo info, ZwCUIFile file)
        {
            m_WSInfo = info;
            m_pCuiFile = file;
        }

        public IRibbonMenu GetRibbonMenu()
        {
            return new ZwRibbonMenu(this);
        }

        public void SetCurrent()
        {
            foreach (ZwWorkSpaceInfo w in m_pCuiFile.m_WorkSpaces)
            {
                w.bCurrent = w == m_WSInfo;
            }
        }

        public override string ToString()
        {
            return m_WSInfo.Name;
        }
    }

    /// <summary>
    /// The loaded customization files: the main file with its workspaces, the enterprise file
    /// and the partial files.
    /// </summary>
    public class ZwCUIMainTree : ICUIMainTree
    {
        /// <summary>The tree last created (the program has one).</summary>
        public static ZwCUIMainTree Current;

        private ICUIFile m_pMainFile;
        private ICUIFile m_pEnterpriseFile;
        private Dictionary<ICUIFile, string> m_CUIFiles = new Dictionary<ICUIFile, string>();
        private Dictionary<ICUIFile, string> m_PartFiles = new Dictionary<ICUIFile, string>();
        private List<ICUIWorkSpace> m_WS = new List<ICUIWorkSpace>();

        public ZwCUIMainTree()
        {
            Current = this;
            new ZwCUIMsgHandler(this);
        }

        public ICUIFile MainCuiFile { get { return m_pMainFile; } }
        public ICUIFile EnterpriseCuiFile { get { return m_pEnterpriseFile; } }
        public Dictionary<ICUIFile, string> CUIFiles { get { return m_CUIFiles; } }
        public Dictionary<ICUIFile, string> PartCUIFiles { get { return m_PartFiles; } }

        /// <summary>Loads the main file (replacing the last one) and the partial files it lists.</summary>
        public bool AddCUIFile(string sPath)
        {
            ZwCadCUIFile file = ZwCadCUIFile.Open(sPath);
            if (file == null)
            {
                return false;
            }
            m_CUIFiles.Clear();
            m_PartFiles.Clear();
            m_CUIFiles.Add(file, file.FullFileName);
            m_pMainFile = file;
            m_WS = file.m_WorkSpaces.ConvertAll(w => (ICUIWorkSpace)new ZwCUIWorkSpace(w, file));
            foreach (string s in file.m_PartFiles)
            {
                AddPartFile(Path.Combine(Path.GetDirectoryName(file.FullFileName), s));
            }
            return true;
        }

        public bool AddEnterpriseFile(string sPath)
        {
            ZwCadCUIFile file = ZwCadCUIFile.Open(sPath);
            if (file != null)
            {
                m_pEnterpriseFile = file;
            }
            return file != null;
        }

        /// <summary>
        /// Loads a partial file; a file not yet listed by the main file is added to its list.
        /// False when it is already loaded or cannot be read.
        /// </summary>
        public bool AddPartFile(string sPath)
        {
            ZwCadCUIFile file = FindFile(sPath) == null ? ZwCadCUIFile.Open(sPath) : null;
            if (file == null)
            {
                return false;
            }
            m_PartFiles.Add(file, file.FullFileName);
            ZwCUIFile main = m_pMainFile as ZwCUIFile;
            if (main != null && PartIndex(main, file.FullFileName) < 0)
            {
                main.m_PartFiles.Add(file.FullFileName);
                main.SetModified();
            }
            return true;
        }

        /// <summary>Finds a loaded file by full path, or by name without extension.</summary>
        public ICUIFile FindFile(string sPath)
        {
            List<ICUIFile> files = new List<ICUIFile>(m_CUIFiles.Keys);
            files.AddRange(m_PartFiles.Keys);
            files.Add(m_pEnterpriseFile);
            return files.Find(f => f != null && (string.Compare((f as ZwCUIFile).FullFileName, Path.GetFullPath(sPath), true) == 0
                || string.Compare((f as ZwCUIFile).MenuFileName, Path.GetFileNameWithoutExtension(sPath), true) == 0));
        }

        /// <summary>Unloads a partial file (dropping it from the main file's list) or the enterprise file.</summary>
        public void UnLoadFile(ICUIFile file)
        {
            if (file == m_pEnterpriseFile)
            {
                m_pEnterpriseFile = null;
            }
            else if (m_PartFiles.Remove(file))
            {
                ZwCUIFile main = m_pMainFile as ZwCUIFile;
                int i = PartIndex(main, (file as ZwCUIFile).FullFileName);
                if (i >= 0)
                {
                    main.m_PartFiles.RemoveAt(i);
                    main.SetModified();
                }
            }
        }

        private static int PartIndex(ZwCUIFile main, string sFullName)
        {
            string sDir = Path.GetDirectoryName(main.FullFileName);
            return main.m_PartFiles.FindIndex(s => string.Compare(Path.GetFullPath(Path.Combine(sDir, s)), sFullName, true) == 0);
        }

        public ICUIWorkSpace GetCurrentWS()
        {
            return m_WS.Find(w => (w as ZwCUIWorkSpace).m_WSInfo.bCurrent) ?? (m_WS.Count > 0 ? m_WS[0] : null);
        }

        public List<ICUIWorkSpace> GetWS()
        {
            return m_WS;
        }

        public List<ZwWorkSpaceConfig> GetWSConfig()
        {
            return m_WS.ConvertAll(w => new ZwWorkSpaceConfig(w.ToString(), (w as ZwCUIWorkSpace).m_WSInfo.bDisplay));
        }

        public INode GetTreeNode(ICUIWorkSpace pWS)
        {
            ZwCUIWorkSpace ws = pWS as ZwCUIWorkSpace;
            return new ZwRootNode(ws != null ? ws.m_pCuiFile : m_pMainFile, 1);
        }

        /// <summary>The workspace's contents: its quick access toolbars and its tabs with their panels.</summary>
        public INode GetWSTreeNode(ICUIWorkSpace pWS)
        {
            ZwCUIWorkSpace ws = pWS as ZwCUIWorkSpace;
            ZwTreeNode root = new ZwTreeNode(pWS);
            if (ws == null)
            {
                return root;
            }
            ZwTreeNode qats = root.Add("Quick Access Toolbar");
            ws.m_pCuiFile.m_QATs.ForEach(q => qats.Add(q));
            ZwTreeNode tabs = root.Add("Ribbon Tabs");
            foreach (string sId in ws.m_WSInfo.TabIds)
            {
                ZwRibbonTabSource t = FindTab(sId);
                if (t != null)
                {
                    tabs.AddTab(t);
                }
            }
            return root;
        }

        private List<ZwCUIFile> AllFiles()
        {
            List<ZwCUIFile> files = new List<ZwCUIFile>();
            foreach (ICUIFile f in m_CUIFiles.Keys)
            {
                files.Add(f as ZwCUIFile);
            }
            foreach (ICUIFile f in m_PartFiles.Keys)
            {
                files.Add(f as ZwCUIFile);
            }
            if (m_pEnterpriseFile != null)
            {
                files.Add(m_pEnterpriseFile as ZwCUIFile);
            }
            return files;
        }

        /// <summary>The first non-null get(f): the given file first, then main, partial, enterprise.</summary>
        private static T Find<T>(ZwCUIFile file, Func<ZwCUIFile, T> get) where T : class
        {
            List<ZwCUIFile> files = Current == null ? new List<ZwCUIFile>() : Current.AllFiles();
            files.Insert(0, file);
            foreach (ZwCUIFile f in files)
            {
                T o = f == null ? null : get(f);
                if (o != null)
                {
                    return o;
                }
            }
            return null;
        }

        /// <summary>A tab of the main, a partial or the enterprise file, by UID.</summary>
        public ZwRibbonTabSource FindTab(string sId)
        {
            return Find(null, f => f.m_Tabs.Find(s => string.Compare(s.UID, sId, true) == 0));
        }

        public static ZwRibbonPanelSource FindPanel(ZwCUIFile file, string sId)
        {
            return Find(file, f => f.m_Panels.Find(s => string.Compare(s.UID, sId, true) == 0));
        }

        public static ZwMenuMacro FindMacro(ZwCUIFile file, string sId)
        {
            return Find(file, f => f.GetMacroById(sId));
        }

        /// <summary>Writes every loaded file that has unsaved changes.</summary>
        public void SaveModifiedFiles()
        {
            foreach (ZwCUIFile f in AllFiles())
            {
                try
                {
                    if (f.m_bModified)
                    {
                        f.Save(string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // The file stays marked as changed.
                    Console.WriteLine("Cannot save " + f.FullFileName + ": " + ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// The host's side of the customize dialog: saves the changed files and runs the
    /// customize-workspace mode, in which a ribbon tab chosen in the file tree joins or leaves
    /// the workspace the contents tree shows.
    /// </summary>
    public class ZwCUIMsgHandler : IZwWpfMsg
    {
        private ZwCUIMainTree m_pTree;
        private ZwCUIWorkSpace m_CustomWS;

        public ZwCUIMsgHandler(ZwCUIMainTree tree)
        {
            m_pTree = tree;
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SAVE_USED_FILES);
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, MsgType.ID_MSG_CUIProfileSave);
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_CTRL);
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE);
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, MsgType.SELECT_WORKSPACE_CHANGED);
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SELECTED_NODE_CHANGE);
        }

        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            if (nId == (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SAVE_USED_FILES || nId == MsgType.ID_MSG_CUIProfileSave)
            {
                m_pTree.SaveModifiedFiles();
            }
            else if (nId == MsgType.TYPE_CUSTOMIZE_WORKSPACE_CTRL)
            {
                m_CustomWS = wParam as ZwCUIWorkSpace;
            }
            else if (nId == MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE)
            {
                m_CustomWS = null;
            }
            else if (nId == MsgType.SELECT_WORKSPACE_CHANGED)
            {
                // While customizing, the workspace changed is the one the contents tree shows.
                if (m_CustomWS != null)
                {
                    m_CustomWS = wParam as ZwCUIWorkSpace;
                }
            }
            else if (m_CustomWS != null)
            {
                // CUI_SELECTED_NODE_CHANGE: wParam is the selected tree item.
                HeaderedItemsControl item = wParam as HeaderedItemsControl;
                ZwRibbonTabSource tab = item == null ? null : item.Header as ZwRibbonTabSource;
                if (tab == null)
                {
                    return;
                }
                List<string> ids = m_CustomWS.m_WSInfo.TabIds;
                int i = ids.FindIndex(s => string.Compare(s, tab.UID, true) == 0);
                if (i >= 0)
                {
                    ids.RemoveAt(i);
                }
                else
                {
                    ids.Add(tab.UID);
                }
                m_CustomWS.m_pCuiFile.SetModified();
                SendMessage(this, null, MsgType.CUSTOMWORKSPACE_REFRESH, m_CustomWS, null);
            }
        }
    }
}
