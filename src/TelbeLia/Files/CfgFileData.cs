/*
 * Holds one configuration entry as three strings, a group, a name and its data, each starting
 * empty.
 */
namespace TelbeLia.Files
{
    public class CfgFileData    
    {
        public string Group = string.Empty, Name = string.Empty, Data = string.Empty;

        public CfgFileData()
        {
        }

        public CfgFileData(string Group, string Name, string Data)
        {
            this.Group = Group;
            this.Name = Name;
            this.Data = Data;
        }
    }

}
