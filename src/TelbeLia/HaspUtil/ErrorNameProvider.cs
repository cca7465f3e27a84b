/*
 * Turns an Error value into a user-facing message by looking up a numbered entry in the shared
 * ApplicationTexts.Global text table, so the wording lives in that table rather than in this
 * switch.
 */
using TelbeLia.Utilities;

namespace TelbeLia.HaspUtil
{
    public class ErrorNameProvider
    {
        /// <summary>
        /// Static and stateless. Each listed case returns its own text id, and the ids run from
        /// 6080 to 6094 in the order the cases appear, so adding an Error case also means choosing
        /// a free id in that table.
        /// </summary>
        public static string GetErrorMessage(Error error)
        {
            switch (error)
            {
                case Error.ReadVersion:
                    return ApplicationTexts.Global.Text(6080);

                case Error.ReadExecutionNumber:
                    return ApplicationTexts.Global.Text(6081);

                case Error.ReadDateLastExecution:
                    return ApplicationTexts.Global.Text(6082);

                case Error.ReadDateEnd:
                    return ApplicationTexts.Global.Text(6083);


		        case Error.ReadDateInstall:
                       return ApplicationTexts.Global.Text(6084);

                case Error.ReadDateControl:
                        return ApplicationTexts.Global.Text(6085);

                case Error.ReadWarrantyPeriod:
                        return ApplicationTexts.Global.Text(6086);

                case Error.ReadAddOnModules:
                    return ApplicationTexts.Global.Text(6087);

                case Error.InstallDateLessControlDate:
                    return ApplicationTexts.Global.Text(6088);

                case Error.InstallDateMoreEndDate:
                        return ApplicationTexts.Global.Text(6089);

                case Error.InstallDateMoreLastDate:
                        return ApplicationTexts.Global.Text(6090);

                case Error.InstallDateMoreNow:
                        return ApplicationTexts.Global.Text(6091);

                case Error.LastDateLessControlDate:
                        return ApplicationTexts.Global.Text(6092);

                case Error.LastDateMoreEndDate:
                        return ApplicationTexts.Global.Text(6093);

                case Error.LastDateMoreNow:
                        return ApplicationTexts.Global.Text(6094);                
                // Any Error value without its own case, including an integer cast to Error, gets
                // the catch-all text 6095, so every input reaches a return.
                default:
                    return ApplicationTexts.Global.Text(6095);
            }
        }
    }
}
