using System;
using System.Collections.Generic;

namespace TelbeLia.Files
{
	/// <summary>
	/// Class stores configuration data in a tree format. There are local
	/// names for each group, and Data for each name, then there are Children
	/// groups for each group. The group names are seperated with (GroupSeparatorStr) string
	/// </summary>
	public class MultiCfgiListData
	{
		/// <summary>
		/// Construct an object and initialize in a sane state.
		/// </summary>
		public MultiCfgiListData()
		{
			m_ParentGroupsName = string.Empty;
			m_HasSaved = true;
			m_GroupName = string.Empty;
		}

		/// <summary>
		/// Construct a new object and copy from an original.
		/// </summary>
		public MultiCfgiListData(MultiCfgiListData OriginalData)
		{
			m_ParentGroupsName = OriginalData.m_ParentGroupsName;
			m_GroupName = OriginalData.m_GroupName;

			if (OriginalData.m_ParentGroup != null)
				m_ParentGroup = new MultiCfgiListData(OriginalData.m_ParentGroup);

			LinkedListNode<string> LocalDataLBound = OriginalData.m_LocalDataList.First;
			LinkedListNode<string> LocalNameLBound = OriginalData.m_LocalNameList.First;
			LinkedListNode<MultiCfgiListData> ChildListLBound = OriginalData.m_ChildGroupList.First;

			//Loop until all three lists are equal to null
			while (!((LocalDataLBound == null)
				&& (LocalNameLBound == null)
				&& (ChildListLBound == null)))
			{
				if (LocalDataLBound != null)
				{
					m_LocalDataList.AddLast(LocalDataLBound.Value);
					LocalDataLBound = LocalDataLBound.Next;
				}

				if (LocalNameLBound != null)
				{
					m_LocalNameList.AddLast(LocalNameLBound.Value);
					LocalNameLBound = LocalNameLBound.Next;
				}

				if (ChildListLBound != null)
				{
					m_ChildGroupList.AddLast(ChildListLBound.Value);
					ChildListLBound = ChildListLBound.Next;
				}
			}
			return;
		}

		/// <summary>
		/// Get a complete sub-tree of values from current level (or sub level).
		/// </summary>
		/// <param name="GroupNameStr">The FlattenList of levels to traverse, a string seperated by (GroupSeparatorStr).</param>
		/// <returns>A complete object containing all the nodes for the requested level.</returns>
		public MultiCfgiListData GetGroupRecursive(string GroupNameStr)
		{
			return GetGroupRecursive(ParseWildCharName(GroupNameStr));
		}

		/// <summary>
		/// Get a complete sub-tree of values from current level (or sub level).
		/// </summary>
		/// <param name="GroupName">The FlattenList of levels to traverse.</param>
		/// <returns>A complete object containing all the nodes for the requested level.</returns>
		public MultiCfgiListData GetGroupRecursive(string[] GroupName)
		{
			if (GroupName.Length == 0)
				return null;

			LinkedListNode<MultiCfgiListData> NewGroupName = FindGroupNode(GroupName[0]);
			int i = 1;
			while ((i < GroupName.Length) && (NewGroupName != null))
			{
				NewGroupName = NewGroupName.Value.FindGroupNode(GroupName[i]);
				i++;
			}

			if (NewGroupName != null)
				return new MultiCfgiListData(NewGroupName.Value);
			
			return null;
		}

        /// <summary>
        /// Get the sub group under current level with the required name.
        /// </summary>
        /// <param name="GroupName">The child level to retrieve.</param>
        public MultiCfgiListData GetGroup(string GroupName)
        {
            LinkedListNode<MultiCfgiListData> FoundGroup = FindGroupNode(GroupName);
            
            if (FoundGroup != null)
                return new MultiCfgiListData(FoundGroup.Value);
            
            return null;
        }

        public CfgFileData[] GetDataArr()
        {
            List<CfgFileData> DataArr = new List<CfgFileData>();

            LinkedListNode<string> Data = m_LocalDataList.First;
            LinkedListNode<string> Name = m_LocalNameList.First;
            while ((Data != null) && (Name != null))
            {
                DataArr.Add(new CfgFileData(GroupName, Name.Value, Data.Value));
                Name = Name.Next;
                Data = Data.Next;
            }

            return DataArr.ToArray();
        }

		/// <summary>
		/// Get the Data for desired variable name.
		/// </summary>
		/// <param name="Name">The name attached to data to retrieve.</param>
		/// <returns>The data for desired Name (variable).</returns>
		public string GetData(string GroupNamesStr, string Name)
		{
            return GetData(ParseWildCharName(GroupNamesStr), Name);
		}
		

		/// <summary>
		/// Get the Data for desired variable name.
		/// </summary>
		/// <param name="Name">The name attached to data to retrieve.</param>
		/// <returns>The data for desired Name (variable).</returns>
        public string GetData(string[] GroupNames, string Name)
        {
            MultiCfgiListData SubTree = GetGroupRecursive(GroupNames);
            if (SubTree != null)
                return SubTree.GetData(Name);            
            
            return string.Empty;            
        }

        /// <summary>
		/// Get the Data for desired variable name.
		/// </summary>
		/// <param name="Name">The name attached to data to retrieve.</param>
		/// <returns>The data for desired Name (variable).</returns>
		public string GetData(string Name)
		{
			LinkedListNode<string>[] FoundValue = FindDataNode(Name);
			if (FoundValue != null)
				return FoundValue[1].Value;

			return string.Empty;
		}

        public void SetData(string GroupNamesStr, string Name, string Data)
        {
            SetData(ParseWildCharName(GroupNamesStr), Name, Data);
        }

        public void SetData(string[] GroupNames, string Name, string Data)
        {
            LinkedListNode<MultiCfgiListData> CurrentLevel = new LinkedListNode<MultiCfgiListData>(this);
            for (int i = 0; i < GroupNames.Length; i++)
            {
                LinkedListNode<MultiCfgiListData> TemporaryNode = CurrentLevel.Value.FindGroupNode(GroupNames[i]);
                if (TemporaryNode == null)
                {
                    MultiCfgiListData Tmp = new MultiCfgiListData();
                    Tmp.m_GroupName = GroupNames[i];
                    CurrentLevel.Value.SetGroup(Tmp);
                    TemporaryNode = CurrentLevel.Value.m_ChildGroupList.Last;
                }
                CurrentLevel = TemporaryNode;
            }

            CurrentLevel.Value.SetData(Name, Data);
            m_HasSaved = false;
        }

		/// <summary>
		/// Set data for desired Group/VariableName, If it exists it will
		/// over-right the data. If no match is found it will create a new Name/Data pair.
		/// </summary>
		/// <param name="Name">The name of the data to replace.</param>
		/// <param name="Data">The data to save.</param>
		public void SetData(string Name, string Data)
		{
			LinkedListNode<string>[] FoundValue = FindDataNode(Name);
			if (FoundValue != null)
				FoundValue[1].Value = Data;
			else
			{
				m_LocalNameList.AddLast(Name);
				m_LocalDataList.AddLast(Data);
			}
			m_HasSaved = false;
			return;
		}
		
		/// <summary>
		/// Set a new group under the current group.
		/// </summary>
		/// <param name="NewGroup">The new group to attach below current node.</param>
		public void SetGroup(MultiCfgiListData NewGroup)
		{
			if (NewGroup == null)
				return;

			NewGroup.m_ParentGroup = this;
			//Set group name according to scope - no guarantees it will work.
			if (m_ParentGroupsName != string.Empty)
				NewGroup.m_ParentGroupsName = m_ParentGroupsName + GroupSeparatorStr;
			else
				NewGroup.m_ParentGroupsName = string.Empty;
            NewGroup.m_ParentGroupsName += m_GroupName;

			LinkedListNode<MultiCfgiListData> OldGroup = FindGroupNode(NewGroup.GroupName);
			if (OldGroup == null)
			{
				m_ChildGroupList.AddLast(NewGroup);
			}
			else
			{
				OldGroup.Value = NewGroup;
			}
			
			m_HasSaved = false;
			return;
		}

		/// <summary>
		/// Get a list of all the child groups below current group.
		/// </summary>
		/// <returns>The array of children group names.</returns>
		public string[] GetGroups()
		{
			LinkedListNode<MultiCfgiListData> RunningNode = m_ChildGroupList.First;
			List<string> ChildGroups = new List<string>();
			while (RunningNode != null)
			{
				ChildGroups.Add(RunningNode.Value.GroupName);
				RunningNode = RunningNode.Next;
			}

			return ChildGroups.ToArray();
		}

        /// <summary>
        /// Parse a WildCharName string to an array of names.
        /// </summary>
        /// <param name="WildCharName">The WildCharName string in format of [GroupName]GroupSeparatorStr[GroupName]GroupSeparatorStr.....[GroupName].</param>
        /// <returns>And array of [GroupName] strings, each one is a extra level matching the WildCharName string.</returns>
        public string[] ParseWildCharName(string WildCharName)
        {
            return WildCharName.Split(new string[] { GroupSeparatorStr }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The string used to seperate levels of groups (ie the slash in file systems).
        /// </summary>
        public static string GroupSeparatorStr = "===>";

		//Variables
		protected internal MultiCfgiListData m_ParentGroup = null;
		protected internal LinkedList<string> m_LocalNameList = new LinkedList<string>();
		protected internal LinkedList<string> m_LocalDataList = new LinkedList<string>();
		protected internal LinkedList<MultiCfgiListData> m_ChildGroupList = new LinkedList<MultiCfgiListData>();
		
		protected internal string m_ParentGroupsName = string.Empty;
		protected internal bool m_HasSaved = true;
		protected internal string m_GroupName = string.Empty;


		/// <summary>
		/// The parent group of this group, for use in traversing the tree structure.
		/// </summary>
		public MultiCfgiListData Parent
		{
			get
			{
				return m_ParentGroup;
			}
		}

		/// <summary>
		/// The names of the parent groups of this group, the group names are (GroupSeparatorStr) seperated.
		/// </summary>
		public string ParentGroups
		{
			get
			{
				return m_ParentGroupsName;
			}
		}

        /// <summary>
        /// The first derivative of ParentGroups, splits the names to match each level.
        /// </summary>
        public string[] ParentGroupsArr
        {
            get
            {
                return ParseWildCharName(m_ParentGroupsName);
            }
        }

		/// <summary>
		/// Has the data been left unchanged? Set to false by any change.
		/// </summary>
		public bool HasSaved
		{
			get
			{
				return m_HasSaved;
			}
		}

		/// <summary>
		/// The name of this group, works just like the file name on a windows PC (sub directory).
		/// </summary>
		public string GroupName
		{
			get
			{
				return m_GroupName;
			}
		}

		/// <summary>
		/// Search for a single-level group node (not recursive) in the current group.
		/// </summary>
		/// <param name="GroupName">Name of the sub group to find.</param>
		protected internal LinkedListNode<MultiCfgiListData> FindGroupNode(string GroupName)
		{
			LinkedListNode<MultiCfgiListData> FoundNode = null;

			LinkedListNode<MultiCfgiListData> BeginValue = m_ChildGroupList.First;
			while ((FoundNode == null) && (BeginValue != null))
			{
				if (BeginValue.Value.GroupName == GroupName)
					FoundNode = BeginValue;
				
				BeginValue = BeginValue.Next;
			}

			return FoundNode;
		}

		/// <summary>
		/// Search for Data or a Name in the current group.
		/// </summary>
		/// <param name="Name">The data to be found.</param>
		protected internal LinkedListNode<string>[] FindDataNode(string Name)
		{
			LinkedListNode<string> NameLBound = m_LocalNameList.First;
			LinkedListNode<string> DataLBound = m_LocalDataList.First;
			bool Found = false;

			while ((NameLBound != null)
				 && (DataLBound != null)
				 && (Found == false))
			{
				if (NameLBound.Value == Name)
					Found = true;
				else
				{
					NameLBound = NameLBound.Next;
					DataLBound = DataLBound.Next;
				}
			}
            if(Found) return new LinkedListNode<string>[] { NameLBound, DataLBound }; else return null;
		}
	}
}
