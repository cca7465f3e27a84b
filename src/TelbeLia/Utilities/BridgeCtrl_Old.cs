/*
 * Computes transfer statistics and carries status messages from the transfer code to the user
 * interface. TransferStatistics holds stateless static helpers: a rate from two timestamps and two
 * counters, a remaining time projected from progress so far, the mean of two spans, and a
 * localized hours/minutes/seconds string. GUIUpdate sends every kind of message through
 * SendNewMessage. SendNewMessage packs the text and its category values into an
 * FTPManagerMessageArgs and raises NewMessage on the caller's thread. The only state GUIUpdate
 * keeps is the last update text, which it uses to drop repeats.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;
using System.Web;
using System.Security.Cryptography;

using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class TransferStatistics
    {
        /// <summary>
        /// Every member is static, and the private constructor keeps code outside the class from
        /// creating instances.
        /// </summary>
        private TransferStatistics()
        { }

        /// <summary>
        /// Returns the average units per second between two samples, or 0 when nothing moved or no
        /// time passed. Example: FromBite 1,000 and ToBite 501,000 over 2.5 s give 500,000 / 2.5 =
        /// 200,000 per second. The cast drops any fraction.
        /// </summary>
        public static UInt64 TransferRatePerSec(DateTime FromTime, DateTime ToTime, UInt64 FromBite, UInt64 ToBite)
        {
            // The counters are unsigned, so subtracting a larger FromBite would wrap around to a
            // huge value. Raising ToBite to FromBite makes the difference 0 instead, and the check
            // below then returns 0.
            if (FromBite > ToBite) ToBite = FromBite;
            TimeSpan elapsedTime = ToTime.Subtract(FromTime);
            ulong totalBitTransfered = ToBite - FromBite;
            // These checks keep the division from producing infinity or NaN. A ToTime earlier than
            // FromTime gives a negative span, which also returns 0.
            if (totalBitTransfered == 0 || elapsedTime.TotalSeconds <= 0)
                return 0;

            // A ulong divided by a double is computed in double arithmetic, so the rate is not
            // rounded until this cast.
            UInt64 rawTransferRate = (UInt64)(totalBitTransfered / elapsedTime.TotalSeconds);

            LogWriter.WriteLog("Debug", "Transfer rate (Raw) Is " + rawTransferRate, (int)LogLevels.Details);
            return rawTransferRate;
        }
        /// <summary>
        /// Projects the remaining time by assuming the pace so far continues. It scales the elapsed
        /// time by BitesOverall / BitesTransfered and subtracts the time already elapsed. Example:
        /// 10 s elapsed with 25 of 100 done gives 400 ms per unit and 40,000 ms in total, so 30 s
        /// remain.
        /// </summary>
        public static TimeSpan TimeLeft(DateTime FromTime, DateTime ToTime, UInt64 BitesTransfered, UInt64 BitesOverall)
        {
            LogWriter.WriteLog("Debug", "Calculating Time Left", (int)LogLevels.Details);

            // Progress at or past the total reports zero rather than a negative span.
            if (BitesTransfered >= BitesOverall) //File already transfered OR order finished
            {
                return new TimeSpan(0);
            }
            //Avoid Exceptions!
            if (BitesTransfered == 0)
            {
                // With nothing transferred there is no pace to project from, so a fixed two-day
                // span is returned. ToTimeLeftStr renders it as 48 hours.
                return TimeSpan.FromDays(2.0);
            }
            TimeSpan elapsedTime = ToTime.Subtract(FromTime);

            double MSPerBiteToTransfer = (double)((double)elapsedTime.TotalMilliseconds / BitesTransfered);
            double MSLeftToTransfer = MSPerBiteToTransfer * BitesOverall;

            TimeSpan timeLeftToTransfer = TimeSpan.FromMilliseconds(MSLeftToTransfer).Subtract(elapsedTime);
            return timeLeftToTransfer;
        }

        /// <summary>
        /// Takes the arithmetic mean of the two spans at millisecond precision. Example: 10 s and
        /// 20 s give 15 s.
        /// </summary>
        public static TimeSpan TimeAvrege(TimeSpan t1, TimeSpan t2)
        {
            LogWriter.WriteLog("Debug", "Calculating Averege time", (int)LogLevels.Details);
            double msT1 = t1.TotalMilliseconds;
            double msT2 = t2.TotalMilliseconds;
            TimeSpan timeAvrege = TimeSpan.FromMilliseconds((msT1 + msT2) / 2);
            return timeAvrege;
        }

        /// <summary>
        /// Builds the text from whole units with localized unit words. Days are folded into hours.
        /// Minutes appear only when above zero, and seconds only when the hour count is zero, so
        /// longer spans drop their seconds. Milliseconds are ignored. Example: 1 day 2 h 5 min 30 s
        /// gives 26 hours and 5 minutes, 0 h 0 min 7 s gives 7 seconds, and a zero span gives 0
        /// seconds.
        /// </summary>
        public static string ToTimeLeftStr(TimeSpan time)
        {
            int totalHours = time.Days * 24 + time.Hours;
            int totalMinutes = time.Minutes;
            int totalSeconds = time.Seconds;
            string strTime = string.Empty;
            if (totalHours > 0)
            {
                strTime = totalHours.ToString() + " " + EnumEx.ToLangString(FTPAgent.LocalLanguage.STATISTICS_HOUR) + "  ";
            }
            if (totalMinutes > 0)
            {
                strTime = strTime + totalMinutes.ToString() + " " + EnumEx.ToLangString(FTPAgent.LocalLanguage.STATISTICS_MIN) + " ";
            }
            if (totalHours == 0)
            {
                strTime = strTime + totalSeconds.ToString() + " " + EnumEx.ToLangString(FTPAgent.LocalLanguage.STATISTICS_SEC) + " ";
            }
            // Removes the trailing separator left by whichever unit was appended last.
            strTime = strTime.Trim();
            LogWriter.WriteLog("Debug", "Calculated time left string for " + time.TotalMinutes + " min. remaining time is " + strTime, (int)LogLevels.Details);
            return strTime;
        }
    }
    public class GUIUpdate
    {
        public delegate void NewMessageHandler(FTPManagerMessageArgs status);

        /// <summary>
        /// Raised synchronously from SendNewMessage. When there are no subscribers, messages are
        /// discarded.
        /// </summary>
        public event NewMessageHandler NewMessage;

        /// <summary>
        /// Holds the text of the previous SendUpdateMessage call. The other send methods neither
        /// read nor change it, so an update matching the previous update is dropped even if other
        /// messages were sent in between.
        /// </summary>
        string lastMessage = string.Empty;

        /// <summary>
        /// Errors carry the caller's recommendation, so the receiver can tell closing, a message
        /// box and a plain update apart.
        /// </summary>
        public void SendErrorMessage(string Message, FTPManagerMessageArgs.Recomendation recomendation)
        {
            SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.Error, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.TimeLeft, recomendation);
        }
        public void SendMessageBoxMessage(string Message)
        {
            SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.General, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.TimeLeft, FTPManagerMessageArgs.Recomendation.ShowMessageBox);
        }
        public void SendUpdateMessage(string Message)
        {
            //Sending duplicate Update messages freezes the UI
            if (lastMessage != Message)
            {
                // The text is stored before the event is raised, so a handler that sends the same
                // update again from inside its callback is dropped too.
                lastMessage = Message;
                SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.General, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.TimeLeft, FTPManagerMessageArgs.Recomendation.Update);
            }
        }
        /// <summary>
        /// Event messages are General messages whose meaning lies in EventType. They skip the
        /// repeat check, so each call reaches subscribers even when the text repeats.
        /// </summary>
        public void SendEventMessage(FTPManagerMessageArgs.EventType EventType, string Message)
        {
            SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.General, EventType, FTPManagerMessageArgs.Statistics.Percentage, FTPManagerMessageArgs.Recomendation.Update);
        }
        /// <summary>
        /// This is the only helper that lets the caller pick MessageIndex. All the others send -1.
        /// </summary>
        public void SendItemMessage(string Message, int MessageIndex)
        {
            SendNewMessage(Message, MessageIndex, FTPManagerMessageArgs.MessageType.Item, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.TimeLeft, FTPManagerMessageArgs.Recomendation.Update);
        }
        /// <summary>
        /// The three statistic helpers differ only in the Statistics value, which tells subscribers
        /// which statistic the text belongs to.
        /// </summary>
        public void SendTransferRateMessage(string Message)
        {
            SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.Statistic, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.TransferRate, FTPManagerMessageArgs.Recomendation.Update);
        }
        public void SendPercentageMessage(string Message)
        {
            SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.Statistic, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.Percentage, FTPManagerMessageArgs.Recomendation.Update);
        }
        public void SendTimeLeftMessage(string Message)
        {
            SendNewMessage(Message, -1, FTPManagerMessageArgs.MessageType.Statistic, FTPManagerMessageArgs.EventType.Null, FTPManagerMessageArgs.Statistics.TimeLeft, FTPManagerMessageArgs.Recomendation.Update);
        }

        /// <summary>
        /// All the helpers end here. Every field is assigned explicitly, so the field defaults of
        /// FTPManagerMessageArgs never apply on this path.
        /// </summary>
        public void SendNewMessage(string Message, int MessageIndex, FTPManagerMessageArgs.MessageType messageType, FTPManagerMessageArgs.EventType eventType, FTPManagerMessageArgs.Statistics statistics, FTPManagerMessageArgs.Recomendation recomendation)
        {
            FTPManagerMessageArgs SendMsg = new FTPManagerMessageArgs();
            SendMsg.Message = Message;
            SendMsg.MessageIndex = MessageIndex;
            SendMsg.messageType = messageType;
            SendMsg.statistics = statistics;
            SendMsg.recomendation = recomendation;
            SendMsg.eventType = eventType;
            // Handlers run on the calling thread. A Windows Forms handler reached from a worker
            // thread must marshal to the UI thread itself before it touches controls.
            if (NewMessage != null)
                NewMessage(SendMsg);
        }

    }
    /// <summary>
    /// A plain carrier with public fields. Its defaults apply only when an instance is built
    /// directly rather than through SendNewMessage.
    /// </summary>
    public class FTPManagerMessageArgs
    {
        public enum MessageType
        {
            General = 0,
            Item = 1,
            Statistic = 2,
            Error = 3
        }
        public enum Statistics
        {
            TimeLeft = 0,
            TransferRate = 1,
            Percentage = 2
        }
        public enum Recomendation
        {
            NeedsToClose = 0,
            ShowMessageBox = 1,
            Update = 2,
        }
        public enum EventType
        {
            Null = 0,
            Connection_Error = 1,
            Connection_Error_Restore = 2,
            CanceledOrder = 3,
            SwitchedOrder = 4,
            StartedOrder = 5,
            FinishedOrder = 6,
            FinishedFiles = 7
        }
        public MessageType messageType = MessageType.General;
        public Recomendation recomendation = Recomendation.Update;
        public Statistics statistics = Statistics.Percentage;
        public EventType eventType = EventType.Null;
        public string Message = string.Empty;
        /// <summary>
        /// A value of -1 means the message is not tied to an item.
        /// </summary>
        public int MessageIndex = -1;
    }
}
