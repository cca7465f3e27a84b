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
    /// <summary>
    /// Online credit payment through the Pelecard clearing service, for the terminal TermNo.
    /// Stand-in: the clearing service is not part of this build, so no payment is ever sent;
    /// a configured terminal gets PayUtility's communication error, none a configuration error.
    /// </summary>
    public class PelecardUtility : PayUtility
    {
        private string m_termNo = string.Empty;

        public string TermNo
        {
            get
            {
                return m_termNo;
            }
            set
            {
                m_termNo = value;
            }
        }

        public override ReturnStatus Pay(OrderData payData, AnswerData answerData)
        {
            if (string.IsNullOrEmpty(m_termNo))
                return ReturnStatus.ConfigurationError;

            answerData.Clone(payData);
            return base.Pay(payData, answerData);
        }
    }
}
