/*
 * Calls a public method on an object by name through reflection, optionally on a background thread
 * with a time limit in seconds. It also formats byte counts for display. With a timeout, the
 * calling thread polls the worker about every 80 ms. A method still running at the deadline is
 * aborted and the call returns null. An exception from the method is stored by the worker and
 * rethrown on the calling thread.
 */
using System;
using System.Reflection;
using System.Threading;

namespace TelbeLia.Utilities
{
	public class GeneralUtilities
	{
		private GeneralUtilities()
		{
		}

		public static object InvokeCommand(
			object   target,
			string   CommandName,
			object[] CommandParameters)
		{
			return InvokeCommand(target, CommandName, CommandParameters, 0);
		}

		/// <summary>
		/// Returns null for an empty name, a null target or no matching method. The timeout is in
		/// seconds, and 0 means a direct call on the current thread.
		/// </summary>
		public static object InvokeCommand(
			object   target,
			string   CommandName,
			object[] CommandParameters,
			uint     timeout)
		{
			if (CommandName == string.Empty || target == null)
				return null;

			Type type = target.GetType();

			Type[] argIds = null;
			if (CommandParameters != null)
			{
				argIds = new Type[CommandParameters.Length];
				for (int i = 0; i < CommandParameters.Length; i++ )
				{
					argIds[i] = CommandParameters[i] == null ? null : CommandParameters[i].GetType();
				}
			}
			else
			{
				argIds = new Type[0];
			}

			// a null argument has no type: any method of the name whose parameter there takes null
			MethodInfo mi = Array.IndexOf(argIds, null) < 0 ? type.GetMethod(CommandName, argIds) :
				Array.Find(type.GetMethods(), m => m.Name == CommandName && m.GetParameters().Length == argIds.Length &&
					Array.TrueForAll(m.GetParameters(), p => argIds[p.Position] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsAssignableFrom(argIds[p.Position])));
			if (mi == null)
				return null;
			object result = null;

			if (timeout == 0)
			{
				// As with any MethodInfo.Invoke, an exception from the method arrives wrapped in
				// TargetInvocationException, on this path and the threaded one.
				result = mi.Invoke(target, CommandParameters);
			}
			else
			{
				Exception methodException = null;
				Thread th = new Thread(delegate()
				{
					try
					{
						result = mi.Invoke(target, CommandParameters);
					}
					catch (Exception E)
					{
						methodException = E;
					}
				});
				// A background thread cannot keep the process alive if the call never returns.
				th.IsBackground = true;
				th.Start();

				DateTime startTime = DateTime.Now;

				// Example: timeout 5 allows 5000 ms from the start time.
				while (startTime + TimeSpan.FromMilliseconds(timeout * 1000) > DateTime.Now)
				{
					if ((th.ThreadState & ThreadState.Stopped) != 0)
						break;
					Thread.Sleep(80);
				}
				if ((th.ThreadState & ThreadState.Stopped) == 0)
				{
					try
					{
						th.Abort();
						th.Abort();
						int attempt = 60;
						while (th.IsAlive)
						{
							Thread.Sleep(50);
							attempt--;
							if (attempt < 0)
								break;
						}
					}
					catch (Exception E)
					{
						string msg = E.Message;
						try
						{
							th.Interrupt();
						}
						catch (Exception E2)
						{
							string msg2 = E2.Message;
						}
					}
					// A timed-out call returns null, and any later result from the worker is
					// discarded.
					return null;
				}
				if (methodException != null)
				{
					throw methodException;
				}
			}

			return result;
		}

		/// <summary>
		/// Below 1024 the raw count is printed with "bytes". Below 1048576 the count is divided by
		/// 1024 and labelled Kb; anything larger is divided by 1048576 and labelled Mb. Both
		/// quotients go to CultureSupport.FromDoubleLocalFormat with 1. Example: 1536 gives
		/// quotient 1.5 with " Kb".
		/// </summary>
		public static string SizeToSizeStr(long size)
		{
			string result = "0";
			string resultType = "Kb";
			if (size < 1024)
			{
				result = size.ToString();
				resultType = "bytes";
			}
			else if (size >= 1024 && size < 1048576)
			{
				result = CultureSupport.FromDoubleLocalFormat((double)size / 1024, 1);
				resultType = "Kb";
			}
			else
			{
				result = CultureSupport.FromDoubleLocalFormat((double)size / 1048576, 1);
				resultType = "Mb";
			}
			result += " " + resultType;
			return result;
		}
	}
}
