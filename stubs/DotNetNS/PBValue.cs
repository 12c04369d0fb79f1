// Stand-in for the PowerBuilder runtime's native value and argument list (DotNetNS.IPBValue,
// DotNetNS.IPBArgumentList). The runtime can't be had here: these unmanaged structs hold what
// it hands the invoker, the type code, the ref flag and the value through a GCHandle.
using System;
using System.Runtime.InteropServices;

namespace DotNetNS
{
    public unsafe struct IPBValue
    {
        private int m_nType;
        private int m_bIsRef;
        private IntPtr m_hValue;

        public static IPBValue* Create(int nType, int bIsRef, Object objValue)
        {
            IPBValue* pValue = (IPBValue*)Marshal.AllocHGlobal(sizeof(IPBValue));
            pValue->m_nType = nType;
            pValue->m_bIsRef = bIsRef;
            pValue->m_hValue = GCHandle.ToIntPtr(GCHandle.Alloc(objValue));
            return pValue;
        }

        public static void Delete(IPBValue* pValue)
        {
            if (pValue != null)
            {
                GCHandle.FromIntPtr(pValue->m_hValue).Free();
                Marshal.FreeHGlobal((IntPtr)pValue);
            }
        }

        public int GetDataType()
        {
            return m_nType;
        }

        public int IsRef()
        {
            return m_bIsRef;
        }

        public Object GetValue()
        {
            return GCHandle.FromIntPtr(m_hValue).Target;
        }
    }

    public unsafe struct IPBArgumentList
    {
        private int m_nCount;
        private IPBValue** m_ppValues;

        public static IPBArgumentList* Create(int nCount)
        {
            IPBArgumentList* pArgList = (IPBArgumentList*)Marshal.AllocHGlobal(sizeof(IPBArgumentList));
            pArgList->m_nCount = nCount;
            pArgList->m_ppValues = (IPBValue**)Marshal.AllocHGlobal(nCount * sizeof(IPBValue*));
            for (int iLoop = 0; iLoop < nCount; iLoop++)
            {
                pArgList->m_ppValues[iLoop] = null;
            }
            return pArgList;
        }

        public static void Delete(IPBArgumentList* pArgList)
        {
            if (pArgList != null)
            {
                for (int iLoop = 0; iLoop < pArgList->m_nCount; iLoop++)
                {
                    IPBValue.Delete(pArgList->m_ppValues[iLoop]);
                }
                Marshal.FreeHGlobal((IntPtr)pArgList->m_ppValues);
                Marshal.FreeHGlobal((IntPtr)pArgList);
            }
        }

        public int GetCount()
        {
            return m_nCount;
        }

        public IPBValue* GetAt(int iIndex)
        {
            return m_ppValues[iIndex];
        }

        public void SetAt(int iIndex, IPBValue* pValue)
        {
            m_ppValues[iIndex] = pValue;
        }
    }
}
