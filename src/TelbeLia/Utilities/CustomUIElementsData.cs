#if WINDOWS_BUILD
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System;
using System.Data;
using System.IO;
using System.Management;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class CustomUIElementsData : MultiCfgiListData
    {
        #region Public properties

        new public List<CustomUIElementsData> Areas
        {
            get
            {
                string[] Names = GetGroups();
                List<CustomUIElementsData> arr = new List<CustomUIElementsData>();

                if (Names == null) return null;
                for (int i = 0; i < Names.Length; i++)
                {
                    LinkedListNode<MultiCfgiListData> node = FindGroupNode(Names[i]);
                    if (node == null) continue;

                    CustomUIElementsData Child = FromMultiCfgData(node.Value);
                    if (Child == null) continue;
                    if (Child.GetData(CustomUIElement.STR_TYPE) != string.Empty) continue;
                    if (Child.GroupName == string.Empty) continue;

                    if (Child.GetData(CustomUIElement.STR_NAME) == string.Empty)
                        Child.SetData(CustomUIElement.STR_NAME, Child.GroupName);

                    arr.Add(new CustomUIElementsData(Child));
                }
                return arr;
            }
        }

        public List<CustomUIElement> Elements
        {
            get
            {
                string[] Names = GetGroups();
                if (Names == null) return null;
                List<CustomUIElement> arr = new List<CustomUIElement>();

                for (int i = 0; i < Names.Length; i++)
                {
                    LinkedListNode<MultiCfgiListData> node = FindGroupNode(Names[i]);
                    if (node == null) continue;

                    CustomUIElementsData Child = FromMultiCfgData(node.Value);
                    if (Child == null) continue;

                    CustomUIElement Element = Child.Element;
                    if (Element != null)
                        arr.Add(Element);
                }
                return arr;
            }
        }

        private static string m_MainGlobalWorkDir = @"Global\Illustrations";
        public static string MainGlobalWorkDir
        {
            get { return m_MainGlobalWorkDir; }
            set { m_MainGlobalWorkDir = value; }
        }

        private static bool m_CreateIllustrationDir = false;
        public static bool CreateIllustrationDir
        {
            get { return m_CreateIllustrationDir; }
            set { m_CreateIllustrationDir = value; }
        }

        public string Key { get { return GroupName; } }
        public string Name { get { return GetData(CustomUIElement.STR_NAME); } }
        public CustomUIElement Element { get { return CustomUIElement.CreateFromData(this); } }

        protected Bitmap m_IllustrationImage = null;
        #endregion
        #region Operations

        public CustomUIElementsData() : base() { }
        public CustomUIElementsData(CustomUIElementsData originalData)
            : base(originalData) { }

        protected internal static string STR_ILLUSTRATION = ".jpg";
        public Bitmap GetIllustrationImage()
        {
            FileSupport.ResolveWorkingDir();
            string path = MainGlobalWorkDir + CrossPlatform.OsUtils.DirSepStr;
            string Parent = ParentGroups.Replace(GroupSeparatorStr, "_");
            Parent = Parent.Trim('_') + "_" + GroupName;
            Parent = Parent.Trim('_') + STR_ILLUSTRATION;

            return GetImage(path + Parent);
        }

        public Bitmap GetIllustrationImage(CustomUIElement element)
        {
            if (element == null) return null;

            string path = MainGlobalWorkDir + CrossPlatform.OsUtils.DirSepStr;
            string Parent = element.FullPath.Replace(CrossPlatform.OsUtils.DirSepChr, '_');
            Parent += STR_ILLUSTRATION;

            return GetImage(path + Parent);
        }

        public Bitmap GetImage(string FileName)
        {
            return ImageUtil.SafeOpenBitmap(FileName);
        }

        public CustomUIElementsData FindByTreeNode(TreeNode node)
        {
            if (node == null) return null;

            List<string> runner = new List<string>();
            runner.Add(node.Name);
            TreeNode parent = node.Parent;
            while (parent != null)
            {
                runner.Insert(0, parent.Name);
                parent = parent.Parent;
            }

            CustomUIElementsData data = FindAreaRecursive(runner.ToArray());
            return data;
        }

        new public CustomUIElement FindElement(string Key)
        {
            CustomUIElement element = null;
            List<CustomUIElement> elements = Elements;
            for (int i = 0; elements != null && i < elements.Count && element == null; i++)
            {
                if (elements[i].Name == Key)
                {
                    element = elements[i];
                }
            }
            return element;
        }

        new public CustomUIElementsData FindArea(string Key)
        {
            CustomUIElementsData area = null;
            List<CustomUIElementsData> areas = Areas;
            for (int i = 0; areas != null && i < areas.Count && area == null; i++)
            {
                if (areas[i].Key == Key)
                {
                    area = areas[i];
                }
            }
            return area;
        }

        public CustomUIElementsData FindAreaRecursive(string[] Areas)
        {
            MultiCfgiListData data = GetGroupRecursive(Areas);
            if (data == null) return null;
            return FromMultiCfgData(data);
        }

        public static CustomUIElementsData FromMultiCfgData(MultiCfgiListData data)
        {
            if (data == null) return null;

            CustomUIElementsData re = new CustomUIElementsData();
            re.m_ChildGroupList = data.m_ChildGroupList;
            re.m_GroupName = data.m_GroupName;
            re.m_LocalDataList = data.m_LocalDataList;
            re.m_LocalNameList = data.m_LocalNameList;
            re.m_ParentGroup = data.m_ParentGroup;
            re.m_ParentGroupsName = data.m_ParentGroupsName;
            re.m_HasSaved = data.m_HasSaved;

            if (re.Name != string.Empty && m_CreateIllustrationDir)
            {
                try
                {
                    // Create the directory based on all current groups
                    string path = MainGlobalWorkDir + CrossPlatform.OsUtils.DirSepStr;
                    path += re.ParentGroups.Replace(GroupSeparatorStr, CrossPlatform.OsUtils.DirSepStr);
                    path = path.Trim(CrossPlatform.OsUtils.DirSepChr) + CrossPlatform.OsUtils.DirSepStr + re.GroupName;
                    Directory.CreateDirectory(path);
                    // Done creating the directory
                }
                catch { /* Doesn't matter if this fails */ }
            }

            return re;
        }

        public bool SaveElement(CustomUIElement element)
        {
            if (element == null) return false;
            if (element.TypeString() == string.Empty) return false;

            string[] Path = element.FullPathArr;
            CfgFileData[] cfgArr = element.SaveData();
            if (cfgArr == null) return false;
            for (int i = 0; i < cfgArr.Length; i++)
            {
                SetData(Path, cfgArr[i].Name, cfgArr[i].Data);
            }

            return true;
        }
        #endregion
    }
}
#endif
