/*
 * Holds a command's internal name, display name and description; of these, only the display name
 * can change after construction.
 */
using System.Windows.Forms;

using IXVEVO.Controls;
using System.Security.Permissions;


namespace PelsaTor.WwanDiagnostics
{
    internal class HPCommand
    {
        private string m_strInternalName;
        private string m_strDisplayName;
        private string m_strDescription;
        public HPCommand(string strInternalName, string strDisplayName, string strDescription)
        {
            this.m_strInternalName = strInternalName;
            this.m_strDisplayName = strDisplayName;
            this.m_strDescription = strDescription;
        }
        /// <summary>
        /// The one name becomes both internal and display name, so the two match until DisplayName
        /// is set.
        /// </summary>
        public HPCommand(string strName, string strDescription)
        {
            this.m_strInternalName = strName;
            this.m_strDisplayName = strName;
            this.m_strDescription = strDescription;
        }
        /// <summary>
        /// The only settable member; changing it leaves InternalName as it was, so the two names
        /// can diverge.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.m_strDisplayName;
            }
            set
            {
                this.m_strDisplayName = value;
            }
        }
        public string InternalName
        {
            get
            {
                return this.m_strInternalName;
            }
        }
        public string Description
        {
            get
            {
                return this.m_strDescription;
            }
        }
    }
}
