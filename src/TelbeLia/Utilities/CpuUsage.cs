/*
 * Samples per-process CPU usage from Windows performance counters on a background thread and
 * publishes snapshots for other threads to read. StartCpuUsageEngine stops any earlier run, counts
 * logical processors, builds one ProcessData and one "% Processor Time" counter per selected
 * process instance, then starts a loop. Each pass of the loop reads every counter, divides the
 * reading by the core count and copies names, ids, current and average usage into parallel static
 * lists under m_SyncRoot. ProcessesDataArr, CpuLoad and GetProcessUsage read those lists under the
 * same lock. Machine load is 100 minus the usage of the "Idle" instance.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;



namespace TelbeLia.Utilities
{    
    /// <summary>
    /// Holds one process's name, id and latest usage, plus a rolling history of samples fed by the
    /// CpuUsage setter.
    /// </summary>
    public class ProcessData
    {
		private string m_ProcessName = null;
		public string ProcessName
		{
			get
			{
				// A null or empty name reads back as string.Empty, so callers never get null.
				if (string.IsNullOrEmpty(m_ProcessName))
					return string.Empty;

				return m_ProcessName;
			}
			set
			{
				m_ProcessName = value;
			}
		}

		private int m_ProcessId = 0;
		public int ProcessId
		{
			get
			{
				return m_ProcessId;
			}
			set
			{
				m_ProcessId = value;
			}
		}

		private double m_CpuUsage = 0;
		public double CpuUsage
		{
			get
			{
				return m_CpuUsage;
			}
			set
			{
				// Clamps to 0..100 before storing and recording, e.g. 130 is stored as 100 and -5
				// as 0.
				if (value > 100)
					value = 100;

				if (value < 0)
					value = 0;

				m_CpuUsage = value;

				// Removes one sample only when the count equals the limit, so with the default of
				// 10 the history holds the last 10 samples.
				if (m_OldCpuUsageList.Count == m_OldCpuUsageHistorySize)
					m_OldCpuUsageList.RemoveAt(0);

				m_OldCpuUsageList.Add(m_CpuUsage);
			}
		}

		private int m_OldCpuUsageHistorySize = 10;

		public string CpuUsageString
		{
			get
			{
				// Concatenates the raw double with no rounding, e.g. 12.5 gives "12.5%".
				return m_CpuUsage + "%";
			}
		}

		public int OldCpuUsageHistorySize
		{
			get
			{
				return m_OldCpuUsageHistorySize;
			}
			set
			{
				m_OldCpuUsageHistorySize = value;
			}
		}

		private List<double> m_OldCpuUsageList = new List<double>();

		public double[] OldCpuUsage
		{
			get
			{
				return m_OldCpuUsageList.ToArray();
			}
		}

		
		/// <summary>
		/// Mean of the history, e.g. samples 10, 20 and 30 give 20. An empty history or a zero sum
		/// returns 0 without dividing.
		/// </summary>
		public double AvregeCpuUsage
		{
			get
			{
				double SumVal = 0;

				for (int i = 0; i < m_OldCpuUsageList.Count; i++)
					SumVal += m_OldCpuUsageList[i];

				if (SumVal > 0)
					SumVal /= m_OldCpuUsageList.Count;

				return SumVal;
			}

			// Replaces the whole history with one sample, so the next read returns exactly this
			// value; CpuUsage is left unchanged.
			set
			{
				m_OldCpuUsageList.Clear();
				m_OldCpuUsageList.Add(value);
			}
		}

		public ProcessData()
		{
			
		}

		/// <summary>
		/// Writes the fields directly, bypassing clamping and history, so the new object has an
		/// empty OldCpuUsage and an average of 0.
		/// </summary>
		public ProcessData(string name, int id, double load)
		{
			m_ProcessName = name;
			m_ProcessId = id;
			m_CpuUsage = load;
		}
    }
    
    public class CpuUsageUtilEngine
    {
		public delegate void NewProcessEvent(ProcessData TempProcess);
		public delegate void ProcessCloseEvent(ProcessData TempProcess);
		public delegate void ProcessUpdateEvent(ProcessData TempProcess);

		/// <summary>
		/// m_SyncRoot guards the snapshot lists and the load values that the public getters read
		/// from other threads.
		/// </summary>
		static private Thread m_UsageThread = null;
		static private object m_SyncRoot = new object();
		static private bool m_IsRunning = false;
		static public bool IsRunning
		{
			get
			{
				return m_IsRunning;
			}
		}

		/// <summary>
		/// Index-aligned with m_ProcessCounter: counter i feeds m_ProcessList[i]. Both lists are
		/// built only in UpdateProcessesToCheck.
		/// </summary>
		static private List<ProcessData> m_ProcessList = new List<ProcessData>();
		static private List<PerformanceCounter> m_ProcessCounter = new List<PerformanceCounter>();

		/// <summary>
		/// Parallel snapshot lists, also index-aligned, cleared and refilled on every pass of the
		/// sampling loop.
		/// </summary>
		static private List<string> m_ProcessNames = new List<string>();
		static private List<int> m_ProcessId = new List<int>();
		static private List<double> m_ProcessUsage = new List<double>();
		static private List<double> m_ProcessAvrageUsage = new List<double>();

		/// <summary>
		/// Stays -1 until UpdateNumOfCores runs; after that it is at least 1.
		/// </summary>
		static private int m_NumOfCores = -1;

		static private double m_CpuLoad = 0;
		static private double m_AvrageCpuLoad = 0;

		static private List<string> m_ProcessesToCheckNames = null;
		static private List<int> m_ProcessesToCheckId = null;

		static public ProcessData[] ProcessesDataArr
		{
			get
			{
                // Returns copies built from the snapshot lists. The copies carry no history, so
                // their average reads 0.
                if (!m_IsRunning) return new ProcessData[0];

				List<ProcessData> Result = new List<ProcessData>();

				lock (m_SyncRoot)
				{
					for (int i = 0; i < m_ProcessNames.Count; i++)
					{
						Result.Add(new ProcessData(m_ProcessNames[i], m_ProcessId[i], m_ProcessUsage[i]));
					}
				}

				return Result.ToArray();
			}
		}

		static public int NumOfCores
		{
			get
			{
				return m_NumOfCores;
			}
		}

		static public double CpuLoad
		{
			get
			{
				lock (m_SyncRoot)
				{
					return m_CpuLoad;
				}
			}
		}

		static public double AvrageCpuLoad
		{
			get
			{
				lock (m_SyncRoot)
				{
					return m_AvrageCpuLoad;
				}
			}
		}

		/// <summary>
		/// A null or empty array leaves that filter as it was, so it does not clear it. The filter
		/// is read only in UpdateProcessesToCheck, so it applies at the next StartCpuUsageEngine.
		/// </summary>
		static public void SetProcessesToCheck(string[] processesNames, int[] processesId)
		{
			if (processesNames != null)
			{
				if (processesNames.Length > 0)
				{
					m_ProcessesToCheckNames = new List<string>();

					for (int i = 0; i < processesNames.Length; i++)
						m_ProcessesToCheckNames.Add(processesNames[i]);
				}
			}

			if (processesId != null)
			{
				if (processesId.Length > 0)
				{
					m_ProcessesToCheckId = new List<int>();

					for (int i = 0; i < processesId.Length; i++)
						m_ProcessesToCheckId.Add(processesId[i]);
				}
			}
		}

		/// <summary>
		/// With both filters null, the next start selects every process instance.
		/// </summary>
		static public void ClearProcessesToCheck()
		{
			m_ProcessesToCheckId = null;
			m_ProcessesToCheckNames = null;
		}
		
		/// <summary>
		/// refreshRate is the sleep between samples in milliseconds. Init must finish before the
		/// thread starts, because the thread uses the counter lists and core count that Init
		/// builds.
		/// </summary>
		static public void StartCpuUsageEngine(int refreshRate)
		{
			StopCpuUsageEngine();

			Init();
			m_IsRunning = true;

			m_UsageThread = new Thread (CpuUsageThreadFunc);
			m_UsageThread.IsBackground = true;
			m_UsageThread.Start(refreshRate);
		}

		/// <summary>
		/// Once m_IsRunning is false, the getters return empty results or false, even though the
		/// snapshot lists keep their last contents.
		/// </summary>
		static public void StopCpuUsageEngine()
		{
			if (m_UsageThread != null)
			{
				try
				{
					m_UsageThread.Abort();
				}
				catch (Exception ex)
				{
					string message = ex.Message;
				}
				
				m_UsageThread = null;
			}

			m_IsRunning = false;

			foreach (PerformanceCounter processCounter in m_ProcessCounter)
				processCounter.Dispose();
			m_ProcessCounter.Clear();
		}

		static private void UpdateNumOfCores()
		{
			try
			{
				PerformanceCounterCategory cat =
					new PerformanceCounterCategory("Processor");

				// Counts instances whose names parse as integers, e.g. "0", "1" and "_Total" give
				// 2.
				string [] instanceNames = cat.GetInstanceNames();

				m_NumOfCores = 0;
				for (int i = 0; i < instanceNames.Length; i++)
				{
					int value = 0;
					if (null != instanceNames[i])
						if (int.TryParse(instanceNames[i], out value))
							m_NumOfCores++;
				}

				// The fallback to 1 keeps the later division by m_NumOfCores from ever using 0.
				if (m_NumOfCores < 1)
					m_NumOfCores = 1;
			}
			catch (Exception ex)
			{
                string message = ex.Message;
				m_NumOfCores = 1;
			}
		}

		/// <summary>
		/// The first pass reads each Process instance's "ID Process" counter to pair instance names
		/// with process ids, skipping any instance whose read throws. The second pass chooses which
		/// instances get a usage counter.
		/// </summary>
		static private void UpdateProcessesToCheck()
		{
			List<string> processesNames = new List<string>();
			List<int> processesId = new List<int>();


			string category_name = "Process";
			string counter_name = "ID Process";
			string counter_name2 = "% Processor Time";

			try
			{
				PerformanceCounterCategory CatGood;


				CatGood = new PerformanceCounterCategory(category_name);
				string[] instanceNames = CatGood.GetInstanceNames();

				for (int i = 0; i < instanceNames.Length; i++)
				{
					float CounterValue = -1;
					try
					{
						using (PerformanceCounter counter = new PerformanceCounter())
						{
							counter.CategoryName = category_name;
							counter.InstanceName = instanceNames[i];
							counter.CounterName = counter_name;

							CounterValue = counter.NextValue();
						}
					}
					catch (Exception ex)
					{
						string message = ex.Message;
						CounterValue = -1;
					}

					// -1 marks a failed read. Such an instance is left out of both lists, which
					// keeps them aligned.
					if (CounterValue != -1)
					{
						processesNames.Add(instanceNames[i]);
						processesId.Add((int)CounterValue);
					}
				}
			}
			catch (Exception ex)
			{
				string message = ex.Message;
			}

			m_ProcessList.Clear();
			// Counters from a previous run were already disposed by StopCpuUsageEngine, which
			// StartCpuUsageEngine calls first.
			m_ProcessCounter.Clear();

			for (int i = 0; i < processesId.Count; i++)
			{
				bool checkProccess = false;

				// An id of 0 is kept whatever the filters say, which on Windows keeps the Idle
				// instance that CpuLoad is derived from.
				if (processesId[i] == 0)
					checkProccess = true;
				else
				{
					if ((m_ProcessesToCheckId == null) &&
						(m_ProcessesToCheckNames == null))
						checkProccess = true;
				}

				if (checkProccess == false)
				{
					if (m_ProcessesToCheckId != null)
					{
						if (m_ProcessesToCheckId.Contains(processesId[i]))
							checkProccess = true;
					}

					// Names are matched exactly, so repeated instances such as "svc#1" must be
					// listed one by one.
					if (m_ProcessesToCheckNames != null)
					{
						if (m_ProcessesToCheckNames.Contains(processesNames[i]))
							checkProccess = true;
					}
				}

				if (checkProccess)
				{
					ProcessData tempProcess = new ProcessData();

					PerformanceCounter counter
						= new PerformanceCounter();

					counter.CategoryName = category_name;
					counter.InstanceName = processesNames[i];
					counter.CounterName = counter_name2;

					tempProcess.ProcessName = processesNames[i];
					tempProcess.ProcessId = processesId[i];

					m_ProcessList.Add(tempProcess);
					m_ProcessCounter.Add(counter);
				}
			}
		}
		
		static private void Init()
		{
			UpdateNumOfCores();
			UpdateProcessesToCheck();
		}
		
        /// <summary>
        /// A null rate becomes 1000 ms and anything below 10 becomes 10. The loop runs until
        /// StopCpuUsageEngine aborts the thread.
        /// </summary>
        static private void CpuUsageThreadFunc(object refreshRateArg)
        {
			if (refreshRateArg == null)
                refreshRateArg = 1000;

			if ((int)refreshRateArg < 10)
                refreshRateArg = 10;

			while (true)
            {
				// Counters are sampled outside the lock; only the copy into the snapshot lists
				// holds it.
				UpdateProcessList();

				lock (m_SyncRoot)
				{
					m_ProcessId.Clear();
					m_ProcessUsage.Clear();
					m_ProcessNames.Clear();
					m_ProcessAvrageUsage.Clear();

					for (int i = 0; i < m_ProcessList.Count; i++)
					{
						if (m_ProcessList[i] != null)
						{
							m_ProcessNames.Add(m_ProcessList[i].ProcessName);
							m_ProcessId.Add(m_ProcessList[i].ProcessId);
							m_ProcessUsage.Add(m_ProcessList[i].CpuUsage);
							m_ProcessAvrageUsage.Add(m_ProcessList[i].AvregeCpuUsage);


							// e.g. Idle at 75 gives CpuLoad 25.
							if( m_ProcessList[i].ProcessName == "Idle" )
							{
								m_CpuLoad = 100 - m_ProcessList[i].CpuUsage;
								m_AvrageCpuLoad = 100 - m_ProcessList[i].AvregeCpuUsage;
							}
						}
					}
				}

				Thread.Sleep((int)refreshRateArg);
            }
        }

		/// <summary>
		/// The counter reports up to 100 per core, so the reading is divided by the core count,
		/// e.g. 200 on 4 cores becomes 50. A read that throws stores 0 for that process.
		/// </summary>
		static private void UpdateProcessList()
		{
			for (int i = 0; i < m_ProcessCounter.Count; i++)
			{
				try
				{
					double CpuUsage = m_ProcessCounter[i].NextValue();

					if (CpuUsage > 0.0)
						CpuUsage /= m_NumOfCores;

					m_ProcessList[i].CpuUsage = CpuUsage;

					if (m_ProcessList[i].ProcessName == "Idle")
						m_CpuLoad = 100 - m_ProcessList[i].CpuUsage;
				}
				catch (Exception ex)
				{
					m_ProcessList[i].CpuUsage = 0;
					string message = ex.Message;
				}
			}
		}

		/// <summary>
		/// Looks up the first snapshot entry with this process id. Returns false when the engine is
		/// stopped or the id is absent.
		/// </summary>
		public static bool GetProcessUsage(int Id, bool avrage, out double result)
		{
			result = 0;

			if (!m_IsRunning)
				return false;

			int id = 0;

			lock (m_SyncRoot)
			{
				id = m_ProcessId.IndexOf(Id);
				if (id == -1) return false;

				if (avrage)
					result = m_ProcessAvrageUsage[id];
				else
					result = m_ProcessUsage[id];
			}

			return true;
		}

		/// <summary>
		/// Sums the instances named name, name#1, name#2 and so on, stopping at the first missing
		/// suffix. For example, "svc" at 3 and "svc#1" at 4 give 7. If the base name is absent, it
		/// returns false even when "svc#1" exists.
		/// </summary>
		public static bool GetProcessUsage(string name, bool avrage, out double result)
		{
			result = 0;

			if (!m_IsRunning)
				return false;

			int id = 0;

			lock (m_SyncRoot)
			{
				int cnt = 0;

				while(true)
				{
					string tempName = (cnt == 0) ? name : name + "#" + cnt;

					id = m_ProcessNames.IndexOf(tempName);

					if (id == -1)
						break;

					if (avrage)
						result += m_ProcessAvrageUsage[id];
					else
						result += m_ProcessUsage[id];

					cnt++;
				}

				if (cnt == 0)
					return false;
			}

			return true;
		}
    }
}
