/*
 * Calls a named method on one target object, with arguments that arrive as a native list, and
 * hands back the return value and the final argument array as native objects. InvokeMethod frees
 * the previous results, converts the inputs and delegates to InvokeRealMethod. InvokeRealMethod
 * tries an exact parameter match, then a fuzzy one, and finally calls the first method with that
 * name using the raw arguments. The native results belong to this instance and stay valid only
 * until the next InvokeMethod or Release.
 */
using System;
using DotNetNS;
using System.Reflection;

namespace DotNetFrameworkInvokerNS
{
    public class CMethod
    {
        private object                       m_clsClass;
        /// <summary>
        /// Public methods of the target's runtime type, in GetMethods order; names are compared
        /// ignoring case, so among overloads the first accepted entry wins.
        /// </summary>
        private MethodInfo[]                 m_allMehods;
        /// <summary>
        /// Recorded after each call so InvokeMethod can attach the declared return type to a null
        /// result.
        /// </summary>
        private MethodInfo                   m_CurrentInvokerMethod;
        private unsafe IPBArgumentList*      m_pOutArgList;
        private unsafe IPBValue*             m_pReturnValue;

        public unsafe CMethod(object objClass)
        {
            m_clsClass = objClass;

            if (null != objClass)
            {
                Type typClass = objClass.GetType();
                m_allMehods = typClass.GetMethods();
            }
            m_CurrentInvokerMethod = null;
            m_pOutArgList = null;
            m_pReturnValue = null;

        }
        public unsafe int InvokeMethod(char* pMethodName, IPBArgumentList* pInArgList, 
                                IPBArgumentList** ppOutArgList, IPBValue** ppReturnValue)
        {
            Object[] arrOutParameters = null;
            Object objReturnValue = null;
            ICSValue iReturnValue;
            int iFuncReturn;

            // Frees the previous call's results first; pointers handed out earlier become invalid
            // here, so callers must be done with them before calling again.
            Release();
            iFuncReturn = InvokeRealMethod(pMethodName, CCSArgumentList.FromPBArgumentList(pInArgList).ToArray(), 
                                           ref arrOutParameters, ref objReturnValue);
            if (iFuncReturn == 1)
            {
                iReturnValue = new CCSValue();
                iReturnValue.SetValue(objReturnValue);
                // A null result carries no type, so the declared return type is attached; a void
                // method returns null and is typed as System.Void.
                if (iReturnValue.IsNull() != 0)
                {
                    iReturnValue.SetCSType(m_CurrentInvokerMethod.ReturnType);
                }
                m_pReturnValue = CCSValue.ToPBValue(iReturnValue);
                // Built from the same array that was passed to Invoke, which reflection updates
                // with ref and out values, so the method's writes come back to the caller.
                m_pOutArgList = CCSArgumentList.ToPBArgumentList(arrOutParameters);
                *ppReturnValue = m_pReturnValue;
                *ppOutArgList = m_pOutArgList;
            }
            return iFuncReturn;
        }

        public unsafe void Release()
        {
            IPBValue.Delete(m_pReturnValue);
            IPBArgumentList.Delete(m_pOutArgList);
            m_pReturnValue = null;
            m_pOutArgList = null;
        }

        private unsafe int InvokeRealMethod(char* pMethodName, Object[] arrInParameters, 
                                ref Object[] arrOutParameters, ref Object objReturnValue)
        {
            MethodInfo infoMethod = null;         //要调用的方法信息
            Object[] arrParam = null;             //参数数组

            int iFuncReturn = 1;                  //返回值
            // Reads the native name up to its terminating null character.
            string sMethodName = new string(pMethodName);
            int bMethodNameFind = 0;

            arrParam = null;
            m_CurrentInvokerMethod = null;

            infoMethod = ExactLookUpMethod(sMethodName, arrInParameters, ref arrParam);
            if (infoMethod == null)
            {
                infoMethod = FuzzyLookUpMethod(sMethodName, arrInParameters, ref arrParam);
            }


    
	        if (infoMethod != null)
	        {
                objReturnValue = infoMethod.Invoke(m_clsClass, arrParam);
            }
	        else
	        {
                // Neither lookup accepted the arguments, so the first method whose name matches is
                // called with a copy of the raw inputs; reflection throws if they don't fit its
                // parameters.
                foreach (MethodInfo mtd in m_allMehods)
                {
                    if (sMethodName.Equals(mtd.Name, StringComparison.OrdinalIgnoreCase))
                    {    
                        bMethodNameFind = 1;
                        arrParam = (object[])arrInParameters.Clone();
                        objReturnValue =mtd.Invoke(m_clsClass, arrParam);
                        infoMethod = mtd;

                        break;
                    }

                }
            }

            if (infoMethod != null)
            {
                m_CurrentInvokerMethod = infoMethod;
                arrOutParameters = arrParam;
            }
            else
            {
                if (bMethodNameFind == 1)
                {
                    iFuncReturn = 1;
                }
                else
                {
                    // -9 means no public method has the requested name; 1 means a call was made.
                    iFuncReturn = -9;
                }
            }
            return iFuncReturn;

        }
        private MethodInfo ExactLookUpMethod(string strMethodName, object[] arrInParam, ref Object[] arrOutParam)
        {
            int iLoop;
            ParameterInfo[] arrParamInfos;
            MethodInfo[] arrMethods = m_allMehods;
            MethodInfo infoMethod;
            MethodInfo infoMethodExactFind = null;

            // Works on a clone, so default handling never alters the caller's array and the fuzzy
            // pass can start again from the original inputs.
            arrOutParam = (object[])arrInParam.Clone();

            for (iLoop = 0; iLoop < arrMethods.Length; iLoop++)
            {
                infoMethod = arrMethods[iLoop];
                if (strMethodName.Equals(infoMethod.Name, StringComparison.OrdinalIgnoreCase))
                {
                    arrParamInfos = infoMethod.GetParameters();

                    if (CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrOutParam, 1) != 0)
                    {
                        if (arrParamInfos.Length > arrOutParam.Length)
                        {

                            CArgumentHelper.DealDefaultArgumentList(arrParamInfos, ref arrOutParam);
                        }
                        infoMethodExactFind = infoMethod;
                        break;
                    }
                }
            }

            return infoMethodExactFind;
        }
        private MethodInfo FuzzyLookUpMethod(string strMethodName, object[] arrInParam, ref Object[] arrOutParam)
        {
            int iLoop;
            ParameterInfo[] arrParamInfos;
            MethodInfo[] arrMethods = m_allMehods;
            MethodInfo infoMethod;
            MethodInfo infoMethodExactFind = null;

            arrOutParam =(object[])arrInParam.Clone();

            for (iLoop = 0; iLoop < arrMethods.Length; iLoop++)
            {
                infoMethod = arrMethods[iLoop];
                if (strMethodName.Equals(infoMethod.Name, StringComparison.OrdinalIgnoreCase))
                {
                    arrParamInfos = infoMethod.GetParameters();
                    // Uses the helper's mode 0, where the exact pass uses 1; arguments are
                    // converted before any default handling.
                    if (CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrOutParam, 0) != 0)
                    {
                        CArgumentHelper.DealFuzzyArgumentList(arrParamInfos, ref arrOutParam);

                        if (arrParamInfos.Length > arrOutParam.Length)
                        {
                            CArgumentHelper.DealDefaultArgumentList(arrParamInfos, ref arrOutParam);
                        }

                        infoMethodExactFind = infoMethod;
                        break;
                    }
                }
            }

            return infoMethodExactFind;

        }

        /// <summary>
        /// Applies the fuzzy match, conversion and default handling to one parameter list,
        /// returning 1 on a match and 0 otherwise.
        /// </summary>
        private int HandleParamsFuzzyMatch(ParameterInfo[] arrRealParam, ref object[] arrPBParames)
        {
            int iResult = 0;
            //如果相同或者是，可以相容的话
            if (CArgumentHelper.ArguemntListIsMatch(arrRealParam, arrPBParames, 0) != 0)
            {
                iResult = 1;
                CArgumentHelper.DealFuzzyArgumentList(arrRealParam, ref arrPBParames);
                //补充缺少的参数，处理可变参数
                if (arrRealParam.Length > arrPBParames.Length)
                {
                    CArgumentHelper.DealDefaultArgumentList(arrRealParam, ref arrPBParames);
                }
            }
            return iResult;
        }
    }
}
