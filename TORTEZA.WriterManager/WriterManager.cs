/*
 * Loads a writer plug-in from a DLL path at run time and returns whatever its factory method
 * produces. CreateInstance checks the arguments and the file, then getWriter loads the assembly
 * and scans its types for the first concrete class that has a base class named IWriterFactory
 * somewhere above it and whose direct base is abstract. process then finds a public method named
 * CreateInstance that matches the argument types, builds the class through its parameterless
 * constructor and invokes the method under a per-manager lock. Failures are logged through the
 * shared ExceptionLogger and reach the caller as a null result, not an exception.
 */
using System;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using Logger;


namespace TORTEZA.WriterManager
{
    /// <summary>
    /// The constructor sets the logger and the lock, and every method depends on both.
    /// </summary>
    public class WriterManager
    {
        /// <summary>
        /// All methods send their errors here and then return null or false instead of rethrowing.
        /// </summary>
        private ExceptionLogger m_LogFileObj;

        /// <summary>
        /// Serializes factory method calls made through this manager; separate WriterManager
        /// instances each have their own lock and do not block each other.
        /// </summary>
        private object m_LockObj;

        #region " Methods "

        #region  " CreateInstance "
        /// <summary>
        /// Returns the object made by the plug-in's CreateInstance method, or null if the arguments
        /// are null, the file is missing or any later step fails. An empty array is allowed and
        /// selects a parameterless method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object CreateInstance(string p_DllPATH, object[] p_objParams)
        {
            object objResponder = null;
            try
            {
                if(p_objParams == null)
                {
                    m_LogFileObj.LogError("WriterManager", "CreateInstance","p_objParams is null");
                    return null;
                }

                // getWriter repeats this check; this one logs the problem under the CreateInstance
                // name.
                if (File.Exists(p_DllPATH))
                {
                    objResponder = getWriter(p_DllPATH, "CreateInstance", p_objParams);
                }
                else
                {
                    m_LogFileObj.LogError("WriterManager", "CreateInstance", "unable to find dll at location '" + p_DllPATH + "'");
                }


            }
            catch (Exception ex)
            {
                m_LogFileObj.LogError("WriterManager", "CreateInstance", ex);
            }
            return objResponder;
        }
        #endregion

        #region " getWriter "
        /// <summary>
        /// Loads the assembly and passes the first qualifying type to process along with the method
        /// name; returns null if no type qualifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object getWriter(string p_dllPath, string MethodName, object[] p_objParams)
        {
            Assembly objAssembly = null;
            object objResponder = null;
            try
            {
                if (string.IsNullOrEmpty(MethodName))
                {
                    m_LogFileObj.LogError("WriterManager", "getWriter", "Method name is null.");
                    return null;
                }

                if (!File.Exists(p_dllPath))
                {
                    m_LogFileObj.LogError("WriterManager", "getWriter", "unable to find dll at location: '" + p_dllPath + "'");
                    return null;
                }

                try
                {
                    // A load failure is logged here and leaves objAssembly null, so the outer
                    // catch then ends the search with a null result.
                    objAssembly = Assembly.LoadFile(p_dllPath);
                }
                catch (Exception exp_1)
                {
                    m_LogFileObj.LogError("WriterManager", "getWriter", exp_1);
                }

                Type[] objTypes = objAssembly.GetTypes();
                foreach (Type item in objTypes)
                {
                    try
                    {
                        // The first type that passes all checks is handed to process and its
                        // result returned at once, even if it is null, so later types are not
                        // tried; an exception for one type is logged and the loop moves on.
                        if (!item.IsInterface && item.IsClass)
                        {
                            if (checkBaseType(item))
                            {
                                if (item.BaseType != null && item.BaseType.IsAbstract)
                                {
                                    objResponder = process(item, MethodName, p_objParams);
                                    return objResponder;
                                }
                            }

                        }
                    }
                    catch (Exception exp_1)
                    {
                        m_LogFileObj.LogError("WriterManager", "getWriter", exp_1);
                    }
                }
            }
            catch (Exception ex)
            {
                m_LogFileObj.LogError("WriterManager", "getWriter", ex);
            }
            finally
            {
                objAssembly = null;
            }

            return null;
        }
        #endregion

        #region " process "
        /// <summary>
        /// Calls the named method on a fresh instance of p_TypeObj, passing p_ParameterForMethod
        /// unchanged, and returns the method's result or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object process(Type p_TypeObj, string p_MethodName, object[] p_ParameterForMethod)
        {
            Type[] arrType = null;
            MethodInfo methodInfo = null;
            ConstructorInfo objConstructor = null;
            Type cls = p_TypeObj;
            object objFactory = null;
            object objResponder = null;
            int iPos = 0;
            try
            {
                // GetUpperBound(0) + 1 is the array length: two arguments give an upper bound of 1
                // and a two-slot array.
                arrType = new Type[p_ParameterForMethod.GetUpperBound(0) + 1];
                foreach (object objParam in p_ParameterForMethod)
                {
                    try
                    {
                        if (objParam != null)
                            arrType[iPos] = objParam.GetType();
                        // iPos also advances for null arguments, so every type stays at the same
                        // index as its argument.
                        iPos++;
                    }
                    catch (Exception exp_1)
                    {
                        m_LogFileObj.LogError("WriterManager", "Process", exp_1);
                    }
                }
                // a null parameter has no type to match: the method is then found by its name alone
                methodInfo = Array.IndexOf(arrType, null) < 0 ? cls.GetMethod(p_MethodName, arrType) : cls.GetMethod(p_MethodName);
                if (methodInfo == null)
                {
                    m_LogFileObj.LogError("WriterManager", "Process", "Method not found. MethodName:'" + p_MethodName + "'");
                    return null;
                }

                // Only a public parameterless constructor is accepted; a class that takes only
                // constructor arguments is rejected here.
                objConstructor = cls.GetConstructor(Type.EmptyTypes);
                if (objConstructor == null)
                {
                    m_LogFileObj.LogError("WriterManager", "Process", "Constructor not found.");
                    return null;
                }

                // A new instance is built on every call, even when the method found is static, in
                // which case Invoke ignores it.
                objFactory = objConstructor.Invoke(null);
                if (objFactory == null)
                {
                    m_LogFileObj.LogError("WriterManager", "Process", "Responder not found.");
                    return null;
                }


                lock (m_LockObj)
                {
                    objResponder = methodInfo.Invoke(objFactory, p_ParameterForMethod);
                }

                // A factory method that returns null, or is void, counts as a failure.
                if (objResponder == null)
                {
                    m_LogFileObj.LogError("WriterManager", "Process", "Unable to get object.");
                    return null;
                }

            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("WriterManager", "Process", exp);
            }
            finally
            {
                methodInfo = null;
                objConstructor = null;
                objFactory = null;
                cls = null;
                arrType = null;
            }
            return objResponder;
        }
        #endregion

        #region " checkBaseType "
        /// <summary>
        /// Walks up the base class chain by simple name only, so namespaces and implemented
        /// interfaces are ignored. It returns true at a base named exactly IWriterFactory, and
        /// false at a type named object in any letter case or a type with no base. Example: for
        /// Writer : WriterBase : IWriterFactory, WriterBase does not match and the check recurses,
        /// then IWriterFactory matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkBaseType(Type p_typeObj)
        {
            try
            {
                if (p_typeObj != null)
                {
                    if (p_typeObj.BaseType != null)
                    {
                        if (p_typeObj.BaseType.Name.ToLower().CompareTo("object") != 0)
                        {
                            if (p_typeObj.BaseType.Name.CompareTo("IWriterFactory") == 0)
                                return true;
                            else
                                return checkBaseType(p_typeObj.BaseType);
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    m_LogFileObj.LogError("WriterManager", "checkBaseType", "Type  object is null");
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_LogFileObj.LogError("WriterManager", "checkBaseType", ex);
            }
            return false;
        }
        #endregion



        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WriterManager()
        {
            m_LogFileObj = new ExceptionLogger(String.Empty);
            m_LockObj = new object();
        }
        #endregion



    }
}
