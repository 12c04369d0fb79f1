/*
 * Matches .NET parameter lists against loosely typed argument arrays and converts the arguments so
 * reflection can accept them. ArguemntListIsMatch decides whether an argument array fits a
 * parameter list, either exactly or through the graded type check in ObjectTypeIsEqualWithFuzzy.
 * DealFuzzyArgumentList then converts the arguments that only fit loosely, and
 * DealDefaultArgumentList pads the missing trailing ones. Both Deal methods index parameters by
 * argument position, so they assume an argument array no longer than the parameter list, which a
 * successful match check ensures. By-ref parameter types are unwrapped to their element type
 * throughout.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace DotNetFrameworkInvokerNS
{
    public static class CArgumentHelper
    {
        /// <summary>
        /// Grades how well a source type fits a target: 1 when directly assignable, 2 when both are
        /// simple convertible types (short into int), 3 when both are arrays of equal rank whose
        /// element types grade 1 or 2 (short[] into int[]), and 0 otherwise. Only the target is
        /// unwrapped from by-ref. Element types grading 3 do not count, so short[][] into int[][]
        /// gives 0.
        /// </summary>
        public static int ObjectTypeIsEqualWithFuzzy(Type tTarget, Type tSource)
        {
            int iElementStatus;
            tTarget = GetRealType(tTarget);
            if (tTarget.IsAssignableFrom(tSource))
            {
                return 1;
            }
            if (IsConvertibleType(tTarget) && IsConvertibleType(tSource))
            {
                return 2;
            }
            if (tTarget.IsArray && tSource.IsArray && tTarget.GetArrayRank() == tSource.GetArrayRank())
            {
                iElementStatus = ObjectTypeIsEqualWithFuzzy(tTarget.GetElementType(), tSource.GetElementType());
                if (iElementStatus == 1 || iElementStatus == 2)
                {
                    return 3;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 when the arguments fit the parameters and 0 otherwise. With bExact nonzero
        /// each non-null argument's runtime type must equal the parameter type, so even a derived
        /// class fails; with it zero any nonzero fuzzy grade is accepted.
        /// </summary>
        public static int ArguemntListIsMatch(ParameterInfo[] arrParamInfos, Object[] arrParams, int bExact)
        {
            int iLoop;
            Type tParam;
            if (arrParams.Length > arrParamInfos.Length)
            {
                return 0;
            }
            // Parameters beyond the supplied arguments must be optional or a params array, since
            // DealDefaultArgumentList can fill only those.
            for (iLoop = arrParams.Length; iLoop < arrParamInfos.Length; iLoop++)
            {
                if (!arrParamInfos[iLoop].IsOptional && !IsParamArray(arrParamInfos[iLoop]))
                {
                    return 0;
                }
            }
            for (iLoop = 0; iLoop < arrParams.Length; iLoop++)
            {
                tParam = GetRealType(arrParamInfos[iLoop].ParameterType);
                // A null argument fits any reference type or Nullable<T>, but not a plain value
                // type such as int.
                if (arrParams[iLoop] == null)
                {
                    if (tParam.IsValueType && Nullable.GetUnderlyingType(tParam) == null)
                    {
                        return 0;
                    }
                }
                else if (bExact != 0 ? arrParams[iLoop].GetType() != tParam : ObjectTypeIsEqualWithFuzzy(tParam, arrParams[iLoop].GetType()) == 0)
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Replaces arguments graded 2 or 3 with converted copies in place; arguments graded 1 or
        /// 0, nulls, and conversions that fail and give null keep their original object.
        /// </summary>
        public static void DealFuzzyArgumentList(ParameterInfo[] arrParamInfos, ref Object[] arrParams)
        {
            int iLoop;
            int iStatus;
            Type tParam;
            Object objParamFuzzy;
            for (iLoop = 0; iLoop < arrParams.Length; iLoop++)
            {
                if (arrParams[iLoop] != null)
                {
                    objParamFuzzy = null;
                    tParam = GetRealType(arrParamInfos[iLoop].ParameterType);
                    iStatus = ObjectTypeIsEqualWithFuzzy(tParam, arrParams[iLoop].GetType());
                    if (iStatus == 2)
                    {
                        objParamFuzzy = ConvertToObjectFromObject(arrParams[iLoop], tParam);
                    }
                    else if (iStatus == 3)
                    {
                        objParamFuzzy = ConvertToArrayObjectFromArrayObject(arrParams[iLoop], tParam);
                    }

                    if (null != objParamFuzzy)
                    {
                        arrParams[iLoop] = objParamFuzzy;
                    }
                }
            }
        }

        /// <summary>
        /// Grows the array to the parameter count, which is why it is passed by ref, and fills each
        /// new slot. A params parameter gets an empty array of its element type, and any other
        /// parameter gets its declared default, otherwise Type.Missing. For (int a, int b = 5,
        /// params string[] c) called with one argument the result is { a, 5, empty string[] }.
        /// </summary>
        public static void DealDefaultArgumentList(ParameterInfo[] arrParamInfos, ref Object[] arrParams)
        {
            int iLoop = arrParams.Length;
            ParameterInfo infoParam;
            Array.Resize(ref arrParams, arrParamInfos.Length);
            for (; iLoop < arrParamInfos.Length; iLoop++)
            {
                infoParam = arrParamInfos[iLoop];
                if (IsParamArray(infoParam))
                {
                    arrParams[iLoop] = Array.CreateInstance(infoParam.ParameterType.GetElementType(), 0);
                }
                else
                {
                    arrParams[iLoop] = infoParam.HasDefaultValue ? infoParam.DefaultValue : Type.Missing;
                }
            }
        }

        /// <summary>
        /// Converts with the invariant culture after unwrapping by-ref and Nullable&lt;T&gt;; any
        /// exception gives null, so "12" to int yields 12 and "abc" yields null.
        /// </summary>
        public static Object ConvertToObjectFromObject(Object objValue, Type tType)
        {
            tType = GetRealType(tType);
            try
            {
                return Convert.ChangeType(objValue, Nullable.GetUnderlyingType(tType) ?? tType, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies a rank-1 or rank-2 array into a new array of the target element type with the
        /// same lengths. It converts only elements that are non-null and not already of that type,
        /// and one failed element makes the whole result null.
        /// </summary>
        public static Object ConvertToArrayObjectFromArrayObject(Object objValue, Type tType)
        {
            int iLoop;
            int[] arrIndex;
            Object objElement;
            Array arrSource = (Array)objValue;
            Type tElement = GetRealType(tType).GetElementType();
            Array arrTarget = (arrSource.Rank == 2) ? Array.CreateInstance(tElement, arrSource.GetLength(0), arrSource.GetLength(1))
                                                   : Array.CreateInstance(tElement, arrSource.Length);
            for (iLoop = 0; iLoop < arrSource.Length; iLoop++)
            {
                // Maps the flat position to row-major indexes; for a 2 by 3 source, position 4
                // becomes [1, 1].
                arrIndex = (arrSource.Rank == 2) ? new int[] { iLoop / arrSource.GetLength(1), iLoop % arrSource.GetLength(1) }
                                                 : new int[] { iLoop };
                objElement = arrSource.GetValue(arrIndex);
                if (objElement != null && !tElement.IsInstanceOfType(objElement))
                {
                    objElement = ConvertToObjectFromObject(objElement, tElement);
                    if (objElement == null)
                    {
                        return null;
                    }
                }
                arrTarget.SetValue(objElement, arrIndex);
            }
            return arrTarget;
        }

        private static Type GetRealType(Type tType)
        {
            return tType.IsByRef ? tType.GetElementType() : tType;
        }

        private static bool IsParamArray(ParameterInfo infoParam)
        {
            return infoParam.IsDefined(typeof(ParamArrayAttribute), false);
        }

        /// <summary>
        /// Counts bool, char and the numeric primitives except IntPtr and UIntPtr, plus decimal,
        /// string and DateTime, after unwrapping Nullable&lt;T&gt;.
        /// </summary>
        private static bool IsConvertibleType(Type tType)
        {
            tType = Nullable.GetUnderlyingType(tType) ?? tType;
            return (tType.IsPrimitive && tType != typeof(IntPtr) && tType != typeof(UIntPtr))
                   || tType == typeof(decimal) || tType == typeof(string) || tType == typeof(DateTime);
        }
    }
}
