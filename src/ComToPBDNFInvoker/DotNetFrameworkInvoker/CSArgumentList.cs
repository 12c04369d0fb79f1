/*
 * Converts argument lists both ways between the native IPBArgumentList and a managed list of plain
 * objects, one element at a time through CCSValue, keeping element order.
 */
using System;
using System.Collections.Generic;
using DotNetNS;

namespace DotNetFrameworkInvokerNS
{
    public class CCSArgumentList : List<Object>
    {
        public static unsafe CCSArgumentList FromPBArgumentList(IPBArgumentList* pArgList)
        {
            int iLoop;
            CCSArgumentList listArguments = new CCSArgumentList();
            // A null native list gives an empty managed list rather than failing.
            if (pArgList != null)
            {
                for (iLoop = 0; iLoop < pArgList->GetCount(); iLoop++)
                {
                    listArguments.Add(CCSValue.FromPBValue(pArgList->GetAt(iLoop)).GetValue());
                }
            }
            return listArguments;
        }

        public static unsafe IPBArgumentList* ToPBArgumentList(Object[] arrValues)
        {
            int iLoop;
            ICSValue iValue;
            // The native list gets exactly one slot per object, each filled from a fresh CCSValue.
            IPBArgumentList* pArgList = IPBArgumentList.Create(arrValues.Length);
            for (iLoop = 0; iLoop < arrValues.Length; iLoop++)
            {
                iValue = new CCSValue();
                iValue.SetValue(arrValues[iLoop]);
                pArgList->SetAt(iLoop, CCSValue.ToPBValue(iValue));
            }
            return pArgList;
        }
    }
}
