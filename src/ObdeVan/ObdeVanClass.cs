/*
 * Wraps a .NET type so it can be called through reflection. The two Create factories resolve the
 * type in one of two ways: from its name, optionally building an instance through a constructor
 * chosen by argument count and types, or from an existing object. Both then index the type's
 * public methods by name. GetMethod looks up a MethodInfo by its index key. GetProperty evaluates
 * an expression such as Items[key][2] by calling the property getter and optionally indexing the
 * result, then wraps the value in a new instance of this class so calls can be chained. Detected
 * failures fill the ref messageStr and messageCode and return null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ObdeVan
{
    /// <summary>
    /// Contains a class' name, SortedList of the class' methods and 
    /// an object representing the class' instance
    /// </summary>
    class ObdeVanClass
    {  
        /**
         * Data
         */

        private string                                  m_name          = string.Empty;
        /// <summary>
        /// Stays null when the first Create runs with isStatic true, so GetProperty then passes
        /// null as the invocation target, which reflection accepts only for static members.
        /// </summary>
        private Type                                    m_classType     = null;
        private object                                  m_instance      = null;
        /// <summary>
        /// Keys are method names, with overloads made unique by the '*n' suffix added in
        /// GetMethods; values are the matching public MethodInfo objects.
        /// </summary>
        private SortedList<string, MethodInfo>          m_methods       = new SortedList<string, MethodInfo>();
        
        
        /**
         * Getters
         */


        public string Name
        {
            get { return m_name; }
        }
        public Type ClassType
        {
            get { return m_classType; }
        }
        public object Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Keys come out in the list's sorted order, so index i here lines up with index i of
        /// MethodInfos.
        /// </summary>
        public string[] MethodNames
        {
            get
            {
                List<string> methods = new List<string>();
                for (int i = 0; i < m_methods.Keys.Count; i++)
                    methods.Add(m_methods.Keys[i]);

                return methods.ToArray();
            }
        }

        public MethodInfo[] MethodInfos
        {
            get
            {
                List<MethodInfo> methods = new List<MethodInfo>();
                for (int i = 0; i < m_methods.Values.Count; i++)
                    methods.Add(m_methods.Values[i]);

                return methods.ToArray();
            }
        }
        

        /**
         * Constructors
         */


        private ObdeVanClass()
        {
            
        }

        /// <summary>
        /// Resolves classTypeString with Type.GetType, builds an instance unless isStatic is true,
        /// then indexes the type's public methods; name is only stored. initParameters is read only
        /// when isStatic is false, and is then passed unchanged to the chosen constructor.
        /// </summary>
        public static ObdeVanClass Create(string name, string classTypeString, object[] initParameters, bool isStatic, ref string messageStr, ref int messageCode)
        {
            if (classTypeString == string.Empty)
            {
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                messageStr = "Error: class type is empty";
                return null;
            }   

            //Get the class name
            Type classType = Type.GetType(classTypeString, false);
            // GetType was asked not to throw, so a name it cannot resolve arrives here as null
            // rather than as an exception.
            if (classType == null)
            {
                messageStr = "Could not find class " + classTypeString;
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                return null;
            }

            //Instance

            object instance = null;

            if (!isStatic) 
            {
                //Get its constructor
               
                ConstructorInfo cInfo = null;
                
                try
                {
                    ConstructorInfo[] constructors = classType.GetConstructors();
                    // Only constructors whose parameter count equals initParameters.Length are
                    // considered. The first such constructor is taken even if the argument types
                    // differ, and each later one replaces it only when ParametersMatch passes. For
                    // example, with args { "x" } and constructors listed as (int) then (string),
                    // (int) is taken first and then replaced by (string).
                    for (int i = 0; i < constructors.Length; i++)
                    {
                        ParameterInfo[] cParameters = constructors[i].GetParameters();
                        if (cParameters.Length == initParameters.Length && (cInfo == null || ParametersMatch(cParameters, initParameters)))
                            cInfo = constructors[i];
                    }

                }
                catch (Exception ex)
                {
                    messageStr = "Error getting constructor: " + ex.ToString();
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                    return null;
                }

                if (cInfo == null)
                {
                    messageStr = "Could not find constructor of class " + classTypeString + " with " + initParameters.Length.ToString() + " parameters";
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                    return null;
                }

                try
                {
                    // Invoke wraps an exception thrown by the constructor in
                    // TargetInvocationException, so ex.ToString() also carries the inner
                    // exception.
                    instance = cInfo.Invoke(initParameters);
                }
                catch (Exception ex)
                {
                    messageStr = "Error invoking class " + classTypeString + " >> " + ex.ToString();
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                    return null;

                }

                if (instance == null)
                {
                    messageStr = "Error invoking class " + classTypeString + " >>> Recieved null instance" ;
                }
                
            }

            //Get its methods
            SortedList<string, MethodInfo> methods = GetMethods(classType, ref messageStr, ref messageCode);
            if (methods == null)
                return null;
            
            return new ObdeVanClass() { m_classType = classType, m_instance = instance, m_methods = methods, m_name = name };
        }
        
        public static ObdeVanClass Create(string name, object classInstance, ref string messageStr, ref int messageCode)
        {
            if (classInstance == null)
            {
                messageStr = name + "Cannot instance a NULL class";
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                return null;
            }

            //Get its type
            Type classType = classInstance.GetType();

            //Get its cMethods
            SortedList<string, MethodInfo> methods = GetMethods(classType, ref messageStr, ref messageCode);
            if (methods == null)
                return null;

            return new ObdeVanClass() { m_name = name, m_instance = classInstance, m_classType= classType, m_methods = methods };
        }

        /// <summary>
        /// Checks positionally that each non-null argument is an instance of its parameter's type;
        /// a null argument matches any parameter. The caller compares lengths first, so cParameters
        /// is never shorter than args.
        /// </summary>
        static private bool ParametersMatch(ParameterInfo[] cParameters, object[] args)
        {
            for (int j = 0; j < args.Length; j++)
                if (args[j] != null && !cParameters[j].ParameterType.IsInstanceOfType(args[j]))
                    return false;
            return true;
        }

        /// <summary>
        /// Indexes every public method from Type.GetMethods(), inherited ones included. Overloads
        /// share a name, so later ones get a suffix: three ToString overloads become ToString,
        /// ToString*1 and ToString*2, in the order GetMethods reports them.
        /// </summary>
        static private SortedList<string, MethodInfo> GetMethods(Type classType, ref string messageStr, ref int messageCode)
        {
            try
            {
                SortedList<string, MethodInfo> methods = new SortedList<string, MethodInfo>();
                MethodInfo[] mInfo = classType.GetMethods();
                for (int i = 0; i < mInfo.Length; i++)
                {
                    if (mInfo[i] != null)
                    {
                        string mInfoName = mInfo[i].Name;
                        string newMName = mInfoName;
                        
                        int counter = 1;
                        // The suffix is always rebuilt from the plain name, so the counter climbs
                        // until a free key is found instead of suffixes piling up.
                        while (methods.ContainsKey(mInfoName))
                        {
                            mInfoName = newMName + "*" + counter.ToString();
                            counter++;
                        }
                        methods.Add(mInfoName, mInfo[i]);
                    }
                }

                return methods;
            }
            catch (Exception ex)
            {
                messageStr = "Error getting class methods: " + ex.ToString();
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                return null;
            }
        }

        /// <summary>
        /// This is an exact key lookup, so any overload after the first must be requested with its
        /// '*n' suffix.
        /// </summary>
        public MethodInfo GetMethod(string name, ref string messageStr, ref int messageCode)
        {

            try
            {    
                int methodIndex = m_methods.IndexOfKey(name);
                if (methodIndex == -1)
                {
                    messageStr = ClassType.Name + " Could not find method " + name;
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                    return null;
                }
                else
                {
                    return m_methods.Values[methodIndex];
                }

            }

            catch (Exception ex)
            {
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                messageStr = ClassType.Name + ": Error getting " + name + " method info: " + ex.ToString();
                return null;
            }
        }
        
        /// <summary>
        /// Evaluates name as Property, Property[n], Property[key] or Property[key][n] against
        /// Instance. The value is returned wrapped as a new ObdeVanClass, so further GetProperty or
        /// GetMethod calls can continue from it.
        /// </summary>
        public ObdeVanClass GetProperty(string name, ref string messageStr, ref int messageCode)
        {
            try
            {
                int propertyArrayIndex = -1;
                string propertyKeyIndex = string.Empty;
                // Splitting on both brackets with empty entries removed turns Items[key][2] into
                // Items, key, 2, and turns Items[3] into Items, 3.
                string[] parameterSplitter = name.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                if (parameterSplitter.Length > 1)
                {
                    if (parameterSplitter[1] == string.Empty)
                    {
                        messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                        messageStr = name + ": Syntax error around '['";
                        return null;
                    }
                    // A numeric second segment becomes the collection index; anything else is used
                    // as a key into a SortedList<string, object>.
                    if (!int.TryParse(parameterSplitter[1], out propertyArrayIndex))
                    {
                        propertyArrayIndex = -1;
                        propertyKeyIndex = parameterSplitter[1];
                    }
                    // A third segment must be numeric and sets the index, replacing any number
                    // parsed from the second; Items[key][2] therefore looks up key and then takes
                    // element 2.
                    if (parameterSplitter.Length > 2)
                    {
                        if (!int.TryParse(parameterSplitter[2], out propertyArrayIndex))
                        {
                            messageStr = name + ": index " + parameterSplitter[2] + " is not numeric";
                            messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_OPC_NOT_FOUND;
                            return null;
                        }
                    }
                }


                // A property is reached through its compiler-generated getter, which GetMethods
                // indexed under get_ plus the property name, and it is invoked with no arguments.
                string getMethodName = "get_" + parameterSplitter[0];
                MethodInfo getMethod = GetMethod(getMethodName, ref messageStr, ref messageCode);
                if (getMethod == null)
                    return null;

                object pObject = getMethod.Invoke(Instance, null);
                if (pObject == null)
                {
                    messageStr = ClassType.Name + ": property " + parameterSplitter[0] + " returned NULL";
                    messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_OPC_NOT_FOUND;
                    return null;
                }

                if (!string.IsNullOrEmpty(propertyKeyIndex))
                {
                    // Key lookup requires exactly a SortedList<string, object>; other dictionary
                    // types are rejected here.
                    if (!(pObject is SortedList<string, object>))
                    {
                        messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                        messageStr = name + ": Is of type '" + pObject.GetType().Name + "' and cannot contain '" + propertyKeyIndex + "'";
                        return null;
                    }
                    SortedList<string, object> sortObj = null;
                    sortObj = (SortedList<string, object>)pObject;                    
                    int keyIndexed = sortObj.IndexOfKey(propertyKeyIndex);
                    if (keyIndexed < 0)
                    {
                        messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                        messageStr = name + ": " + parameterSplitter[0] + " does not contain '" + propertyKeyIndex + "' key";
                        return null;
                    }
                    pObject = sortObj.Values[keyIndexed];
                }

                if (propertyArrayIndex > -1)
                {
                    System.Collections.ArrayList arrLst = null;
                    // The value must implement ICollection, otherwise the cast throws and the
                    // catch below reports it. Copying into an ArrayList gives positional access in
                    // the collection's enumeration order.
                    arrLst = new System.Collections.ArrayList((System.Collections.ICollection)pObject);

                    // Only the upper bound needs checking, because this block runs only for an
                    // index of zero or more.
                    if (propertyArrayIndex >= arrLst.Count)
                    {
                        messageStr = name + ": Index outside of bounds (" + propertyArrayIndex.ToString() + " vs " + arrLst.Count + ")";
                        messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_INC_MSG;
                        return null;
                    }
                    pObject = arrLst[propertyArrayIndex];
                }
                
                // The wrapper's name keeps the full bracketed expression, and its type is the
                // value's runtime type.
                ObdeVanClass propertyClass = new ObdeVanClass();
                propertyClass.m_name = name;
                propertyClass.m_classType = pObject.GetType();
                propertyClass.m_instance = pObject;
                propertyClass.m_methods = GetMethods(propertyClass.m_classType, ref messageStr, ref messageCode);
                if (propertyClass.m_methods == null)
                    return null;

                return propertyClass;
            }

            catch (Exception ex)
            {
                messageCode = (int)ObdeVanUI.ReturnCode.VSMB_MSG_API_CUSTOM;
                messageStr = ClassType.Name + ": Error getting " + name + " property: " + ex.ToString();
                return null;
            }
        }
    }
}
