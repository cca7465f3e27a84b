/*
 * Holds one lab operator's id, display name, login name, password and permission. Clean resets all
 * five fields, Copy overwrites all five from another instance, and IsEqual compares all five.
 */
namespace TelbeLia.Objects
{
    public class LabOperatorData
    {
        public enum PermissionTypes { Admin = 1, Standard=2 };
        protected long m_id = 0;
        protected string m_displayName = "";
        protected string m_loginName = "";
        protected string m_password = "";
        /// <summary>
        /// Both the initializer and Clean make a new operator an Admin, not Standard.
        /// </summary>
        protected PermissionTypes m_permission = PermissionTypes.Admin;

        public LabOperatorData()
        {
            Clean();
        }

        /// <summary>
        /// Field initializers run first, then Copy overwrites all five fields. A null data throws
        /// NullReferenceException.
        /// </summary>
        public LabOperatorData(LabOperatorData data)
        {
            Copy(data);
        }

        public void Clean()
        {
            m_id = 0;
            m_displayName = "";
            m_loginName = "";
            m_password = "";
            m_permission = PermissionTypes.Admin;
        }

        public void Copy(LabOperatorData data)
        {
            m_id = data.m_id;
            m_displayName = data.m_displayName;
            m_loginName = data.m_loginName;
            m_password = data.m_password;
            m_permission = data.m_permission;
        }

        /// <summary>
        /// Returns true only when all five fields match. String != in C# compares contents, so two
        /// separate but equal strings count as equal. A null data throws NullReferenceException.
        /// </summary>
        public bool IsEqual(LabOperatorData data)
        {
            if (m_id != data.m_id ||
                m_displayName != data.m_displayName ||
                m_loginName != data.m_loginName ||
                m_password != data.m_password ||
                m_permission != data.m_permission) return false;
            else return true;
        }

        public long ID { get { return m_id; } set { m_id = value; } }
        public string DisplayName { get { return m_displayName; } set { m_displayName = value; } }
        public string LoginName { get { return m_loginName; } set { m_loginName = value; } }
        public string Password { get { return m_password; } set { m_password = value; } }
        public PermissionTypes Permission { get { return m_permission; } set { m_permission = value; } }
    }
}
