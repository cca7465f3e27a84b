using System;
using System.Net.Sockets;
using System.Text;

namespace TelbeLia.Utilities
{
    #region JobServiceMsg
    public class JobServiceMsg
    {
        #region Versions
        public const string VER_4_0_0_0 = "004.000.000.000";
        #endregion

        #region private
        private const int m_versionLen = 15;
        private const int m_typeLen = 1;                // Single Ascii Digit
        #endregion

        public enum Types
        {
            JobStateChanged = 1,
            ShowDialog = 2,
            RunJob = 3,
        };
        private const int m_jobLen = 10;                // Number of Digits in JobID

        public string m_version;
        public long m_type = 0;
        public long m_jobID = 0;

        #region Public Methods

        /// <summary>
        /// Initialize a message.
        /// </summary>
        public JobServiceMsg()
        {
        }

        /// <summary>
        /// Initialize a message.
        /// </summary>
        /// <param name="type">The message type to send.</param>
        /// <param name="version">The version of the assembly.</param>
        /// <param name="jobID">The job ID.</param>
        public JobServiceMsg(Types type, string version, long jobID)
        {
            SetMessage(type, version, jobID);
        }

        /// <summary>
        /// Let the threads know that a job state has been changed.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="jobID"></param>
        public void SetJobStateChanged(string version, long jobID)
        {
            SetMessage(Types.JobStateChanged, version, jobID);
        }

        /// <summary>
        /// Let the threads know that they should display the config dialog.
        /// </summary>
        /// <param name="version"></param>
        public void SetShowDialog(string version)
        {
            SetMessage(Types.ShowDialog, version, 0);
        }

        /// <summary>
        /// Let the threads know that they should run a job.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="jobID"></param>
        public void SetRunJob(string version, long jobID)
        {
            SetMessage(Types.RunJob, version, jobID);
        }

        /// <summary>
        /// Set the message items without sending it.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="version"></param>
        /// <param name="jobID"></param>
        public void SetMessage(Types type, string version, long jobID)
        {
            m_type = (int)type;
            m_version = version;
            m_jobID = jobID;
        }

        #region socket
        /// <summary>
        /// Get a message from a socket 
        /// </summary>
        /// <param name="networkStream">The socket.</param>
        /// <returns>False if there was a problem reading.</returns>
        public bool FromSocket(Socket networkStream)
        {
            byte[] buffer = new byte[m_versionLen];
            int readBytes = ReceiveAll(networkStream, buffer);
            if (readBytes == 0)
                return false;

            m_version = System.Text.Encoding.ASCII.GetString(buffer);
            buffer = new byte[1];
            readBytes = ReceiveAll(networkStream, buffer);
            if (readBytes == 0)
                return false;

            m_type = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(buffer));
            buffer = new byte[m_jobLen];
            readBytes = ReceiveAll(networkStream, buffer);
            if (readBytes == 0)
                return false;

            m_jobID = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(buffer));
            return true;
        }

        private static int ReceiveAll(Socket socket, byte[] buffer)
        {
            int total = 0;
            while (total < buffer.Length)
            {
                int n = socket.Receive(buffer, total, buffer.Length - total, SocketFlags.None);
                if (n == 0)
                    return 0;
                total += n;
            }
            return total;
        }
        #endregion

        #region stream
        /// <summary>
        /// Get a message from a stream.
        /// </summary>
        /// <param name="networkStream">The stream.</param>
        /// <returns>False if there was a problem reading.</returns>
        public bool FromStream(NetworkStream networkStream)
        {
            try
            {
                byte[] buffer = new byte[m_versionLen];
                int readBytes = ReadAll(networkStream, buffer);
                if (readBytes == 0)
                    return false;

                m_version = System.Text.Encoding.ASCII.GetString(buffer);
                buffer = new byte[1];
                readBytes = ReadAll(networkStream, buffer);
                if (readBytes == 0)
                    return false;

                m_type = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(buffer));
                buffer = new byte[m_jobLen];
                readBytes = ReadAll(networkStream, buffer);
                if (readBytes == 0)
                    return false;

                m_jobID = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(buffer));
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.Message);
                return false;
            }

            return true;
        }

        private static int ReadAll(NetworkStream stream, byte[] buffer)
        {
            int total = 0;
            while (total < buffer.Length)
            {
                int n = stream.Read(buffer, total, buffer.Length - total);
                if (n == 0)
                    return 0;
                total += n;
            }
            return total;
        }

        /// <summary>
        /// Send a message to a stream.
        /// </summary>
        /// <param name="networkStream">The stream.</param>
        /// <returns>False if there was a problem writing.</returns>
        public bool ToStream(NetworkStream networkStream)
        {
            try
            {
                // Write the version
                string versionPad = m_version;
                if (m_version.Length > m_versionLen)
                    versionPad = m_version.Substring(0, m_versionLen);
                else
                {
                    for (int i = m_version.Length; i < m_versionLen; i++)
                        versionPad = versionPad + "0";
                }

                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(versionPad);
                networkStream.Write(buffer, 0, buffer.Length);

                // Write the type
                buffer = System.Text.Encoding.ASCII.GetBytes(m_type.ToString());
                networkStream.Write(buffer, 0, buffer.Length);

                // Write the job id
                string jobPad = "";
                for (int i = 0; i < m_jobLen; i++)
                    jobPad = jobPad + "0";

                buffer = System.Text.Encoding.ASCII.GetBytes(m_jobID.ToString(jobPad));
                networkStream.Write(buffer, 0, buffer.Length);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.Message);
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
    #endregion
}
