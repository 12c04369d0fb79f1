/*
 * Picks and calls a public constructor of a given type, using a native argument list. Invoke
 * converts the arguments to a managed array and tries ExactLookUpMethod, then FuzzyLookUpMethod,
 * and invokes the first constructor either one accepts. Both lookups scan constructors in
 * GetConstructors order and stop at the first match. On a match they may replace the argument
 * array, by reference, with converted or default-adjusted values.
 */
using System;
using System.Linq;
using System.Reflection;
using DotNetNS;
namespace DotNetFrameworkInvokerNS
{
    public class CConstructorMethod:IDisposable
    {
        private Type m_typClass;
        private ConstructorInfo[] m_arrAllConstructors;

        public CConstructorMethod(Type typClass)
        {
            m_typClass = typClass;
            m_arrAllConstructors = null;
            if (typClass != null)
            {
                // Only public instance constructors are returned, so non-public ones are never
                // candidates; a null type leaves the array null.
                m_arrAllConstructors = typClass.GetConstructors();
            }
        }


        public unsafe Object Invoke(IPBArgumentList* pInArgList)
        {
            ConstructorInfo infoConstructior = null;
            Object[] arrParams = null;
            Object objReturnValue = null;

            arrParams = CCSArgumentList.FromPBArgumentList(pInArgList).ToArray();
            // ExactLookUpMethod reassigns arrParams only when it finds a match, so on failure the
            // fuzzy pass receives the original arguments.
            infoConstructior = ExactLookUpMethod(ref arrParams);
            if (infoConstructior == null)
            {
                infoConstructior = FuzzyLookUpMethod(ref arrParams);
            }

            if (infoConstructior != null)
            {

                // Null is returned when no constructor matched; an exception thrown by the
                // constructor itself reaches the caller wrapped in a TargetInvocationException.
                objReturnValue = infoConstructior.Invoke(arrParams);
            }

            return objReturnValue;


        }
        public ConstructorInfo ExactLookUpMethod(ref Object[] arrParam)
        {
            int iLoop;
            ConstructorInfo[] arrConstructors = m_arrAllConstructors;
            ParameterInfo[] arrParamInfos;
            ConstructorInfo infoConstructor;

            ConstructorInfo infoMethodExactFind = null;

            for (iLoop = 0; iLoop < arrConstructors.Length; iLoop++)
            {
                infoConstructor = arrConstructors[iLoop];
                arrParamInfos = infoConstructor.GetParameters();

                if (CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrParam, 1) != 0)
                {
                    // When the constructor declares more parameters than were supplied, for
                    // example three against two arguments, DealDefaultArgumentList rewrites the
                    // list before it is returned by reference.
                    if (arrParamInfos.Length > arrParam.Length)
                    {
                        CArgumentHelper.DealDefaultArgumentList(arrParamInfos,ref arrParam);
                    }
                    infoMethodExactFind = infoConstructor;
                    break;
                }
            }

            return infoMethodExactFind;
        }
        public ConstructorInfo FuzzyLookUpMethod(ref Object[] arrParam)
        {
            int iLoop;
            ParameterInfo[] arrParamInfos;
            ConstructorInfo[] arrConstructors = m_arrAllConstructors;
            ConstructorInfo infoConstructor;
            ConstructorInfo infoMethodExactFind = null;
            for (iLoop = 0; iLoop < arrConstructors.Length; iLoop++)
            {
                infoConstructor = arrConstructors[iLoop];
                arrParamInfos = infoConstructor.GetParameters();
                if (CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrParam, 0) != 0)
                {
                    // Arguments are converted before the length check, so the default handling
                    // works on the converted list.
                    CArgumentHelper.DealFuzzyArgumentList(arrParamInfos,ref arrParam);

                    if (arrParamInfos.Length > arrParam.Length)
                    {    
                        CArgumentHelper.DealDefaultArgumentList(arrParamInfos, ref arrParam);
                    }

                    infoMethodExactFind = infoConstructor;
                    break;
                }
            }

            return infoMethodExactFind;
        }
        
        /// <summary>
        /// Runs the same match, conversion and default handling as the fuzzy pass against one
        /// parameter list. Returns 1 on a match and 0 otherwise; on 0, arrPBParames is not
        /// reassigned.
        /// </summary>
        public int HandleParamsFuzzyEqual(ParameterInfo[] arrRealParam, ref Object[] arrPBParames)
        {
            int iResult = 0;
            if (CArgumentHelper.ArguemntListIsMatch(arrRealParam, arrPBParames, 0) != 0)
            {
                iResult = 1;
                CArgumentHelper.DealFuzzyArgumentList(arrRealParam, ref arrPBParames);
                if (arrRealParam.Length > arrPBParames.Length)
                {
                    CArgumentHelper.DealDefaultArgumentList(arrRealParam, ref arrPBParames);
                }
            }
            return iResult;
        }

        #region IDisposable Members

        /// <summary>
        /// Holds no unmanaged state, so there is nothing to release here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
