/*
 * Keeps a process-wide table of named objects and runs methods on them, or on types, from text
 * calls of the form "target:method". CreateClass and RegisterClass fill the table. Every
 * Run*Method call goes through RunLogedTypedMethod, which logs the call and hands it to
 * RunTypedMethod. RunTypedMethod resolves the target with GetVClass, walking any "|"-separated
 * property chain, then invokes the method by reflection through InvokeMethod. Outcomes come back
 * through ref messageStr and messageCode, with 0 meaning success, and the typed wrappers convert
 * the returned object or fall back to an empty or zero value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using TelbeLia.Files;

namespace ObdeVan
{
    internal class ElmeFen  
    {
        /// <summary>
        /// Registered objects keyed by name. It is static, so every caller shares it for the life
        /// of the process. IndexOfKey gives the position that is then used to read Values.
        /// </summary>
        private static SortedList<string, ObdeVanClass> m_classes = new SortedList<string, ObdeVanClass>();
        /// <summary>
        /// Log names handed on by the short RunLogedTypedMethod overload.
        /// </summary>
        private static System.String[] m_defaultLogFiles = new string[] { "ElmeFen", "ElmeFenWithXCode" };

        #region object Construction        
        /// <summary>
        /// Builds a new object of classTypeName through ObdeVanClass.Create and stores it under
        /// className, ending with messageCode 0 on success. A name already in the table leaves the
        /// table unchanged and returns VSMB_MSG_INC_MSG with a message naming the existing type.
        /// </summary>
        public static void CreateClass(string className, string classTypeName, object[] parameters, ref string messageStr, ref int messageCode)
        {
            try
            {
                // Preset so that the duplicate-name return, and any null return from Create that
                // leaves the code alone, report a non-zero code.
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                // A null argument list becomes an empty array before it reaches Create.
                if (parameters == null) parameters = new object[] { };

                int index = m_classes.IndexOfKey(className);
                if (index != -1)
                {
                    messageStr = className + ": Class allready exists as " + m_classes.Values[index].ClassType.ToString();
                    return;
                }

                // Create reports its own failure through the ref arguments, so a null result just
                // returns them as Create left them.
                ObdeVanClass newObject = ObdeVanClass.Create(className, classTypeName, parameters, false, ref messageStr, ref messageCode);
                if (newObject == null) return;

                // The key is newObject.Name, not className. If that name is already present, Add
                // throws and the catch below reports VSMB_MSG_API_CUSTOM.
                m_classes.Add(newObject.Name, newObject);
                messageCode = 0;
            }
            catch (Exception e)
            {
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                messageStr = "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Wraps an instance that already exists, rather than constructing one, and stores it under
        /// className with the same duplicate check as CreateClass. Unlike CreateClass, failures
        /// here, exceptions included, report VSMB_MSG_INC_MSG.
        /// </summary>
        public static void RegisterClass(string className, object classInstance, ref string messageStr, ref int messageCode)
        {
            try
            {
                int index = m_classes.IndexOfKey(className);
                if (index != -1)
                {
                    messageStr = className + ": Class allready exists as " + m_classes.Values[index].ClassType.ToString();
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                    return;
                }

                ObdeVanClass newObject = ObdeVanClass.Create(className, classInstance, ref messageStr, ref messageCode);
                if (newObject == null) return;

                m_classes.Add(newObject.Name, newObject);
                messageCode = 0;
            }
            catch (Exception e)
            {
                messageStr = className + ": Error registring class: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
            }
        }

        /// <summary>
        /// Runs methodName like RunObjectMethod and stores the returned object under registerName,
        /// so later calls can address it as "(registerName)". The text form of that object is
        /// returned in result.
        /// </summary>
        public static void RunStringMethodAndRegister(string registerName, string methodName, object[] parameters,
             ref string result, ref string messageStr, ref int messageCode)
        {
            
            object objResult = null;
            RunObjectMethod(methodName, parameters, ref objResult, ref messageStr, ref messageCode);
            // A failed run or a null return leaves result as passed in and registers nothing.
            if (messageCode != 0) return;            
            if (objResult == null) return;

            // Registration uses its own message pair, so a successful registration cannot clear
            // the run's outcome. Only a non-empty message or a non-zero code from it overwrites
            // the caller's values.
            string messageStr1 = string.Empty;
            int messageCode1 = 0;
            RegisterClass(registerName, objResult, ref messageStr1, ref messageCode1);
            if (!string.IsNullOrEmpty(messageStr1))
            {
                messageStr = messageStr1;
            }
            if (messageCode1 != 0)
            {
                messageCode = messageCode1;
            }

            // result is filled even when registration failed, for example because registerName was
            // already taken. Convert.ToString is tried first, and if it throws, plain ToString is
            // used.
            try
            {
                result = Convert.ToString(objResult);
            }
            catch (Exception e)
            {
                string m = e.Message;
                result = objResult.ToString();
            }
        }
 
        #endregion

        #region methods Invocation
        

        /// <summary>
        /// Returns the raw object from the call with no conversion. result is null on any failure
        /// or on a null return.
        /// </summary>
        public static void RunObjectMethod(string methodName, object[] parameters, ref object result, ref string messageStr, ref int messageCode)
        {
            // Preset to 1 so that a path which never assigns the code still counts as a failure.
            // RunTypedMethod and InvokeMethod overwrite it on the paths they handle.
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = null;
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = null;
                    return;
                }

                result = retStr;
                return;
            }
            catch (Exception e)
            {
                result = null;
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }


        /// <summary>
        /// Same flow as RunObjectMethod, but returns ToString() of the result, and string.Empty on
        /// failure or a null return.
        /// </summary>
        public static void RunStringMethod(string methodName, object[] parameters, ref string result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = string.Empty;
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = string.Empty;
                    return;
                }
                
                result = retStr.ToString();
                return;
            }
            catch (Exception e)
            {
                result = string.Empty;
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Converts the result to int. Failure, a null return or a failed conversion all give 0.
        /// </summary>
        public static void RunIntMethod(string methodName, object[] parameters, ref int result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = 0;
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = 0;
                    return;
                }

                // IntPtr is not IConvertible, so Convert.ToInt32 would throw on it and ToInt32 is
                // used instead. A 64-bit handle value outside the int range makes ToInt32 throw
                // OverflowException, which the catch turns into result 0 with VSMB_MSG_API_CUSTOM.
                if (retStr is IntPtr)
                    result = ((IntPtr)retStr).ToInt32();
                else
                    result = Convert.ToInt32(retStr);

               
                return;
            }
            catch (Exception e)
            {
                result = 0;
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Converts the result to double. Failure or a null return gives 0.
        /// </summary>
        public static void RunDoubleMethod(string methodName, object[] parameters, ref double result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = 0;
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = 0;
                    return;
                }

                // A string result is parsed with the current culture, so a non-numeric string such
                // as "abc" throws and ends in 0 with VSMB_MSG_API_CUSTOM.
                result = Convert.ToDouble(retStr);
                return;
            }
            catch (Exception e)
            {
                result = 0;
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Converts the result to bool. Failure or a null return gives false.
        /// </summary>
        public static void RunBoolMethod(string methodName, object[] parameters, ref bool result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = false;
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = false;
                    return;
                }

                // Convert.ToBoolean maps any non-zero number to true and parses only the strings
                // "True" and "False", ignoring case. A result of "1" throws FormatException and
                // ends in false with VSMB_MSG_API_CUSTOM.
                result = Convert.ToBoolean(retStr);
                return;
            }
            catch (Exception e)
            {
                result = false;
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Returns the result as a byte array, or an empty array on failure or a null return.
        /// </summary>
        public static void RunArrayByteMethod(string methodName, object[] parameters, ref byte[] result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = new byte[] { };
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = new byte[] { };
                    return;
                }
                
                // A plain cast, so the returned object must itself be a byte[]. Any other type,
                // such as a List<byte>, throws and yields an empty array.
                result = (byte[])retStr;
                return;
            }
            catch (Exception e)
            {
                result = new byte[] { };
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Same pattern as RunArrayByteMethod, but the result must already be a string[].
        /// </summary>
        public static void RunArrayStringMethod(string methodName, object[] parameters, ref string[] result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = new string[] { };
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = new string[] { };
                    return;
                }
               
                result = (string[])retStr;
                return;
            }
            catch (Exception e)
            {
                result = new string[] { };
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Same pattern as RunArrayByteMethod, but the result must already be an int[].
        /// </summary>
        public static void RunArrayIntMethod(string methodName, object[] parameters, ref int[] result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = new int[] { };
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = new int[] { };
                    return;
                }
                
                result = (int[])retStr;
                return;
            }
            catch (Exception e)
            {
                result = new int[] { };
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Same pattern as RunArrayByteMethod, but the result must already be a double[].
        /// </summary>
        public static void RunArrayDoubleMethod(string methodName, object[] parameters, ref double[] result, ref string messageStr, ref int messageCode)
        {
            messageCode = 1;
            object retStr = RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            if (messageCode != 0)
            {
                result = new double[] { };
                return;
            }

            try
            {
                if (retStr == null)
                {
                    result = new double[] { };
                    return;
                }
                
                result = (double[])retStr;
                return;
            }
            catch (Exception e)
            {
                result = new double[] { };
                messageStr = "Error converting result: " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return;
            }
        }

        /// <summary>
        /// Looks up methodName on the resolved object and calls it on vObject.Instance with
        /// parameters as given, so their count and types must suit the MethodInfo. A failed lookup
        /// returns null with the message and code GetMethod set.
        /// </summary>
        private static object InvokeMethod(ObdeVanClass vObject, string methodName, object[] parameters, ref string messageStr, ref int messageCode)
        {
            MethodInfo method = vObject.GetMethod(methodName, ref messageStr, ref messageCode);
            if (method == null) return null;

            object result = null;
            try
            {
                // Invoke wraps an exception thrown inside the called method in
                // TargetInvocationException. Its ToString, used in the catch below, includes the
                // inner exception.
                result = method.Invoke(vObject.Instance, parameters);
                // The called code reports its outcome through the Tracer's last error and code.
                // They are copied out and then cleared, so the next call does not inherit them.
                messageStr = CrossPlatform.Tracer.GetLastError();
                messageCode = CrossPlatform.Tracer.GetLastCode();
                CrossPlatform.Tracer.SetLastError((string)null);
            }

            catch (Exception e)
            {
                messageStr = "Method " + methodName + ": " + e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
            }

            return result;
        }

        public static object RunLogedTypedMethod(string methodName, object[] parameters, ref string messageStr, ref int messageCode)
        {
            return RunLogedTypedMethod(methodName, parameters, ref messageStr, ref messageCode, m_defaultLogFiles);
        }

        /// <summary>
        /// Logs the call and its parameters, then the result, code and message, around
        /// RunTypedMethod. Each logging step has its own catch, so a logging problem never stops
        /// the call.
        /// </summary>
        public static object RunLogedTypedMethod(string methodName, object[] parameters, ref string messageStr, ref int messageCode, String[] defaultLogFiles)
        {
            string logText = string.Empty;
            try
            {
                if (methodName == null) methodName = string.Empty;
                // The heading is the name underlined with '=' of the same length. For example,
                // "Acc:Get" with parameters 5 and "x" gives "Acc:Get\r\n=======\r\nParameters: '5'
                // , 'x'".
                logText = methodName + "\r\n" + string.Empty.PadLeft(methodName.Length, '=') + "\r\n";
                
                logText = logText + "Parameters: ";
                if (parameters == null)
                {
                    logText = logText + "NULL";
                }
                else
                {
                    for (int i = 0; i < parameters.Length; ++i)
                    {
                        if (i > 0)
                        {
                            logText = logText + " , ";
                        }

                        // A null element throws here. The catch then replaces the whole text with
                        // an error note, and the call still runs.
                        logText = logText + "'" + parameters[i].ToString() + "'";
                    }
                }

            }
            catch (Exception e)
            {
                logText = methodName + ": ERROR ON LOGGING (Before Run)>>\r\n" + e.ToString();
            }

            // The pre-invoke entry is written at level 1, and only when
            // CrossPlatform.OsUtils.IsOriginalApplicationStartupPath is false.
            if (!CrossPlatform.OsUtils.IsOriginalApplicationStartupPath)
                LogWriter.WriteLog("PreInvokeTrace", logText, 1);

            
            object result = RunTypedMethod(methodName, parameters, ref messageStr, ref messageCode);

            try
            {
                logText = logText + "\r\nResult: ";
                if (result == null)
                {
                    logText = logText + "NULL";
                }
                else
                {

                    logText = logText + result.ToString();
                }
                
                logText = logText + "\r\nResultCode: " + messageCode.ToString();
                logText = logText + "\r\nResultMessage: " + messageStr;
            }
            catch (Exception e)
            {
                // If this step fails, the text is replaced, so the pre-run part is dropped from
                // the final log entry.
                logText = methodName + ": ERROR ON LOGGING>>\r\n" + e.ToString();
            }

            try
            {
                // Failures of the log writer are swallowed, so they never change the returned
                // result or codes.
                LogWriter.WriteLog("ElmeFen", logText, 0);
            }
            catch (Exception exLog)
            {
                string message = exLog.Message;
            }

            return result;
        }

        /// <summary>
        /// Splits methodName at ':' into a target and an optional method name. With a method part,
        /// that method is invoked on the resolved target. Without one, the target's instance itself
        /// is returned with code 0, so "(acc)" returns the object registered as "acc".
        /// </summary>
        private static object RunTypedMethod(string methodName, object[] parameters, ref string messageStr, ref int messageCode)
        {
            object retObj = null;
            try
            {
                // Clears the Tracer first, so an error left by an earlier call is not read back as
                // this one's.
                CrossPlatform.Tracer.SetLastError((string)null);
                if (string.IsNullOrEmpty(methodName))
                {
                    methodName = string.Empty;
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                    messageStr = "Error: methodName is empty";
                    return null;
                }

                // Trimmed before GetVClass tests the first character, so leading spaces do not
                // turn "(name)" into a type name.
                methodName = methodName.Trim();

                // Empty pieces are dropped, so "a::b" still calls "b". Only the piece after the
                // first ':' is used as the method, so with "a:b:c", "c" is ignored.
                string[] methodParts = methodName.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                ObdeVanClass vObject = GetVClass(methodName, ref messageStr, ref messageCode);
                // When resolving left no message, the Tracer's last error and code become the
                // outcome. This picks up anything reported while the object was created or its
                // properties were read.
                if (string.IsNullOrEmpty(messageStr))
                {
                    messageStr = CrossPlatform.Tracer.GetLastError();
                    messageCode = CrossPlatform.Tracer.GetLastCode();
                    CrossPlatform.Tracer.SetLastError((string)null);
                }
	
                if (vObject == null)
                {
                    return null;
                }

                if (methodParts.Length > 1)
                {
                    return InvokeMethod(vObject, methodParts[1], parameters, ref messageStr, ref messageCode);
                }

                messageCode = 0;
                retObj = vObject.Instance;

            }
            catch (Exception e)
            {
                messageStr = e.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return null;
            }

            return retObj;
        }
        #endregion

        /// <summary>
        /// Resolves the target the way RunTypedMethod does, ignoring any ':' part, and here without
        /// trimming. It returns MethodNames plus one signature string per MethodInfos entry, and on
        /// failure both arrays stay as passed in.
        /// </summary>
        public static void GetClassMethods(string methodName, ref string[] methods, ref string[] methodTypes, ref string messageStr, ref int messageCode)
        {
            try
            {
                ObdeVanClass vObject = GetVClass(methodName, ref messageStr, ref messageCode);
				if (vObject == null) return;
				methods = vObject.MethodNames;
				MethodInfo[] infos = vObject.MethodInfos;
                methodTypes = new string[infos.Length];
				for (int i = 0; i < infos.Length; i++)
				{
					methodTypes[i] = infos[i].ToString();
				}
				messageCode = 0;
			}
			catch (Exception e)
			{
				messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
				messageStr = methodName + ": Error getting methods >> " + e.ToString();
			}
        }

        /// <summary>
        /// Resolves the target text before the first ':'. A leading '(' makes the first name a key
        /// in m_classes; otherwise that name goes to ObdeVanClass.Create as both name and type,
        /// with the flag set to true. Each further name, separated by '|', '(' or ')', is then read
        /// as a property of the current object. For example, "(acc)|Owner|Address" looks up "acc",
        /// then reads Owner and then Address.
        /// </summary>
        private static ObdeVanClass GetVClass(string methodName, ref string messageStr, ref int messageCode)
        {
            try
            {
                ObdeVanClass vObject = null;

                // A null methodName, an empty one or one made only of colons throws on this line
                // or the next. The catch then reports VSMB_MSG_API_CUSTOM.
                string[] methodParts = methodName.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> classChainParts = new List<string>(methodParts[0].Split(new char[] { '|', '(', ')' }, StringSplitOptions.RemoveEmptyEntries));
                if (classChainParts.Count == 0)
                {
                    messageStr = methodName + ": no class name is specified";
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                    return null;
                }

                // Only a '(' in the first position selects the table. "x|(acc)" treats "x" as a
                // type name and "acc" as a property.
                if (methodName[0] == '(')
                {
                    string vickClassName = classChainParts[0];

                    int index = m_classes.IndexOfKey(vickClassName);
                    if (index == -1)
                    {
                        messageStr = "Error: could not find class '" + vickClassName + "'";
                        messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                        return null;
                    }

                    vObject = m_classes.Values[index];
                }
                else
                {
                    if (classChainParts.Count < 1)                    {
                        messageStr = "Error: missing static / object refference before :";
                        messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                        return null;
                    }

                    vObject = ObdeVanClass.Create(classChainParts[0], classChainParts[0], null, true, ref messageStr, ref messageCode);
                    if (vObject == null) return null;
                }

                // The first name has now been used, so the rest are property names.
                classChainParts.RemoveAt(0);
                int i = 0;
                while (i < classChainParts.Count)
                {
                    string vickPropertyName = classChainParts[i];
                    vickPropertyName = vickPropertyName.Trim();
                    // Names made only of spaces are skipped, so "(acc)| |Owner" reads Owner
                    // directly from acc.
                    if (vickPropertyName == string.Empty)
                    {
                        i++;
                        continue;
                    }

                    // Each step replaces vObject with the wrapper GetProperty returns. A failed
                    // lookup stops the walk with GetProperty's message and code.
                    vObject = vObject.GetProperty(vickPropertyName, ref messageStr, ref messageCode);
                    if (vObject == null) return null;
                    ++i;
                }

                return vObject;
            }
            catch (Exception e)
            {
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                messageStr = "Error getting class information for " + methodName + " >> " + e.ToString();
                return null;
            }
        }
    }
}
