using System;
using System.Runtime.InteropServices;
using DotNetFrameworkInvokerNS;
using DotNetNS;

namespace PBDotNetFrameworkInvoker.Tests
{
    // What the PowerBuilder runtime would hand the invoker: names as UTF-16 char*, values and lists
    // made with the stand-in. The memory is left to the end of the test run.
    internal static unsafe class Native
    {
        public static char* Name(string strName)
        {
            // StringToHGlobalUni makes a null-terminated UTF-16 copy, which is never freed here.
            return (char*)Marshal.StringToHGlobalUni(strName);
        }

        public static IPBValue* Value(int nType, Object objValue)
        {
            // The 0 marks the value as not passed by reference.
            return IPBValue.Create(nType, 0, objValue);
        }

        /// <summary>
        /// Callers cast their pointers to IntPtr. Each value fills the slot of its position.
        /// </summary>
        public static IPBArgumentList* Args(params IntPtr[] arrValues)
        {
            IPBArgumentList* pArgList = IPBArgumentList.Create(arrValues.Length);
            for (int iLoop = 0; iLoop < arrValues.Length; iLoop++)
            {
                pArgList->SetAt(iLoop, (IPBValue*)arrValues[iLoop]);
            }
            return pArgList;
        }

        public static CDotNetObjectReal Invoker(Object objClass)
        {
            // Builds the invoker without a domain and hands it the object directly, so no
            // CreateObject is needed. A null object is allowed here to reach the -5 paths.
            CDotNetObjectReal dotNetObject = CAppDomainContext.GetInstance().CreateInstanceAndUnwrap<CDotNetObjectReal>(0);
            dotNetObject.SetDotNetClass(objClass);
            return dotNetObject;
        }
    }
}
