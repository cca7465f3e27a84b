/*
 * Has one property, TermNo, whose getter always returns an empty string and whose setter discards
 * the value, so the class holds no state.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using TelbeLia.Utilities;

namespace TelbeLia.Utilities
{
    public class PelecardUtility
    {
        public string TermNo
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
    }
}
