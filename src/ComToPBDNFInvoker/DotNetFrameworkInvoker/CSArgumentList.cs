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
            if (pArgList != null)
            {
                for (iLoop = 0; iLoop < pArgList->GetCount(); iLoop++)
                {
                    listArguments.Add(CCSValue.FromPBValue(pArgList->GetAt(iLoop)).GetValue());
                }
            }
            return listArguments;
        }
    }
}
