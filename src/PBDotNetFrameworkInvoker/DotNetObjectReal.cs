/*
 * Wraps one .NET object created by reflection from an assembly path and class name, and exposes
 * its properties, methods and array elements to native callers through IPBValue pointers and int
 * status codes. The helpers CProperty, CMethod and CArrayProperty are built together once the
 * object exists, and every public accessor returns -5 until then. Each call clears the stored
 * error text and forwards to a helper. Any exception becomes -13 plus a message readable through
 * GetErrorText. Deriving from MarshalByRefObject lets another application domain use an instance
 * through a proxy.
 */
using System;
using System.Reflection;

using msclr.interop;

using DotNetNS;

namespace DotNetFrameworkInvokerNS
{
    /// <summary>
    /// Call SetAssemblyPath and SetClassName before CreateObject, or attach an existing object with
    /// SetDotNetClass.
    /// </summary>
    public class CDotNetObjectReal : MarshalByRefObject, IDisposable
    {
        private CProperty m_property;
        private CArrayProperty m_arrayProperty;
        private CMethod m_method;
        /// <summary>
        /// Owns the native strings produced by GetErrorText and is disposed in Dispose.
        /// </summary>
        private marshal_context m_marshalContext;

        private string m_strErrorText;
        private string m_strAssemblyPath;
        private string m_strClassName;

        /// <summary>
        /// Stored and returned unchanged; no code in this class acts on it.
        /// </summary>
        private int m_bIsUseAppDomain;

        public CDotNetObjectReal()
        {
            this.m_property = null;
            this.m_arrayProperty = null;
            this.m_method = null;
            this.m_bIsUseAppDomain = 0;
            this.m_marshalContext = new marshal_context();
        }

        private void ReleaseMembers()
        {
            if (this.m_method != null)
            {
                this.m_method.Release();
            }
            if (this.m_property != null)
            {
                this.m_property.Release();
            }
            if (this.m_arrayProperty != null)
            {
                this.m_arrayProperty.Release();
            }
        }

        public int GetIsUseAppDomain()
        {
            return this.m_bIsUseAppDomain;
        }

        public void SetIsUseAppDomain(int bIsUseAppDomain)
        {
            this.m_bIsUseAppDomain = bIsUseAppDomain;
        }

        /// <summary>
        /// A null object leaves the existing helpers in place, while a non-null one replaces all
        /// three at once so they always refer to the same target.
        /// </summary>
        public void SetDotNetClass(object objClass)
        {
            if (null != objClass)
            {
                this.m_property = new CProperty(objClass);
                this.m_method = new CMethod(objClass);
                this.m_arrayProperty = new CArrayProperty(objClass);
            }
        }

        public unsafe int CreateObject(IPBArgumentList* pArgList)
        {
            // Stays -5 when the constructor call returns null instead of throwing.
            int result = -5;
            try
            {
                this.ClearErrorText();
                Assembly assembly = Assembly.LoadFrom(this.m_strAssemblyPath);
                // With throwOnError true a missing class raises an exception and lands in the
                // catch as -13 rather than giving a null type, and ignoreCase true matches the
                // class name regardless of case.
                Type typClass = assembly.GetType(this.m_strClassName, true, true);
                object objClass = new CConstructorMethod(typClass).Invoke(pArgList);
                if (null != objClass)
                {
                    this.SetDotNetClass(objClass);
                    result = 1;
                }
            }
            catch (Exception exceptionText)
            {
                // Failures from loading, type lookup or the constructor are kept as text and
                // reported as -13.
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public unsafe int SetProperty(char* lpPropertyName, IPBValue* pValue)
        {
            // Returns -5 when no object has been created or attached; otherwise the helper's own
            // code passes through unchanged.
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_property)
                {
                    result = this.m_property.SetProperty(lpPropertyName, pValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public unsafe int GetProperty(char* lpPropertyName, IPBValue** ppReturnValue)
        {
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_property)
                {
                    result = this.m_property.GetProperty(lpPropertyName, ppReturnValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public unsafe int InvokeMethod(char* lpMethodName, IPBArgumentList* pInArgList, IPBArgumentList** ppOutArgList, IPBValue** ppReturnValue)
        {
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_method)
                {
                    result = this.m_method.InvokeMethod(lpMethodName, pInArgList, ppOutArgList, ppReturnValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        /// <summary>
        /// nIndex is 1-based, and CArrayProperty subtracts one before indexing.
        /// </summary>
        public unsafe int SetOneDimensionalArrayProperty(char* lpPropertyName, int nIndex, IPBValue* pValue)
        {
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_arrayProperty)
                {
                    result = this.m_arrayProperty.SetOneDimensionalArrayProperty(lpPropertyName, nIndex, pValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public unsafe int GetOneDimensionalArrayProperty(char* lpPropertyName, int nIndex, IPBValue** ppReturnValue)
        {
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_arrayProperty)
                {
                    result = this.m_arrayProperty.GetOneDimensionalArrayProperty(lpPropertyName, nIndex, ppReturnValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public unsafe int SetTwoDimensionalArrayProperty(char* lpPropertyName, int nFirstIndex, int nSecondIndex, IPBValue* pValue)
        {
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_arrayProperty)
                {
                    result = this.m_arrayProperty.SetTwoDimensionalArrayProperty(lpPropertyName, nFirstIndex, nSecondIndex, pValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public unsafe int GetTwoDimensionalArrayProperty(char* lpPropertyName, int nFirstIndex, int nSecondIndex, IPBValue** ppReturnValue)
        {
            int result = -5;
            try
            {
                this.ClearErrorText();
                if (null != this.m_arrayProperty)
                {
                    result = this.m_arrayProperty.GetTwoDimensionalArrayProperty(lpPropertyName, nFirstIndex, nSecondIndex, ppReturnValue);
                }
            }
            catch (Exception exceptionText)
            {
                this.HandleErrorText(exceptionText);
                result = -13;
            }
            return result;
        }

        public void SetAssemblyPath(string strAssemblyPath)
        {
            this.m_strAssemblyPath = strAssemblyPath;
        }

        public void SetClassName(string strClassName)
        {
            this.m_strClassName = strClassName;
        }

        public unsafe char* GetErrorText()
        {
            char* pErrorText = null;
            // A native copy of the current error text is registered on the marshal context's
            // clean-up list and its address returned, so the pointer's lifetime is tied to the
            // context and each call adds another entry.
            this.m_marshalContext._clean_up_list.AddLast(new NativeStringHandle(&pErrorText, this.m_strErrorText));
            return pErrorText;
        }

        private void ClearErrorText()
        {
            // Runs at the start of every public operation, so the text describes only the most
            // recent failure and is empty after a success.
            this.m_strErrorText = "";
        }

        private void HandleErrorText(Exception exceptionText)
        {
            // Reflection wraps exceptions thrown by invoked code in TargetInvocationException, so
            // the inner message, when present, is the one kept; only one level is unwrapped.
            if (exceptionText.InnerException != null)
            {
                this.m_strErrorText = exceptionText.InnerException.Message;
            }
            else
            {
                this.m_strErrorText = exceptionText.Message;
            }
        }

        /// <summary>
        /// Only the disposing path releases anything, and the false path does nothing.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                // Frees the last value each helper handed out, so pointers returned by earlier get
                // or invoke calls become invalid.
                this.ReleaseMembers();
                this.m_marshalContext.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
