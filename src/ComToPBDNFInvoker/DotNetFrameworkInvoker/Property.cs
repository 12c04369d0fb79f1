/*
 * Reads and writes public properties of one target object by name, for callers that pass native
 * values. SetProperty converts the incoming value, finds the property ignoring case and checks for
 * a public setter. It also converts the value when the helper reports a compatible but different
 * type. GetProperty reads the value and returns it as a native object owned by this instance until
 * the next read or Release. Both return 1 on success and negative status codes otherwise.
 */
using System;
using System.Reflection;
using DotNetNS;

namespace DotNetFrameworkInvokerNS
{
    public class CProperty
    {
        private object                       m_clsClass;
        private PropertyInfo[]               m_allProperties;
        /// <summary>
        /// Native value from the latest successful GetProperty; freed by Release or by the next
        /// read.
        /// </summary>
        private unsafe IPBValue*             m_pPBValue;

        public unsafe CProperty(object objClass)
        {
            m_clsClass = objClass;
 
            if (null != objClass)
            {
                Type typClass = objClass.GetType();
                m_allProperties = typClass.GetProperties();
            }
            m_pPBValue = null;
            
        }

        public unsafe int SetProperty(char *lpPropertyName, IPBValue * pValue)
        {
            if (m_clsClass != null && m_allProperties != null)
            {
                string    strPropertyName = new string(lpPropertyName);
                PropertyInfo infoProperty;
                object objToSet;
                int iStatus;
                MethodInfo infoMethod;
                ICSValue iValue;

                iValue = CCSValue.FromPBValue(pValue);
                if (null == iValue)
                {
                    // Status codes: -13 means the native value could not be converted, -11 means
                    // no property has that name, -18 means there is no public setter, and -5 means
                    // there is no target object.
                    return -13;
                }
                
                objToSet = iValue.GetValue();
                infoProperty = FindPropertyInfo(strPropertyName);
                if (infoProperty == null)
                { 
                    return -11;
                }

                infoMethod = infoProperty.GetSetMethod();
                if (infoMethod == null || !infoMethod.IsPublic)
                {
                    return -18;                                        
                }

                if (objToSet != null)
                {
                    Object objParamFuzzy = null;
                    // Status 2 requests a scalar conversion and 3 an array conversion. Any other
                    // status, or a conversion that returns null, leaves the original value to be
                    // set unchanged.
                    iStatus = CArgumentHelper.ObjectTypeIsEqualWithFuzzy(infoProperty.PropertyType, objToSet.GetType());
                    if (iStatus == 2)
                    {
                        objParamFuzzy = CArgumentHelper.ConvertToObjectFromObject(objToSet, infoProperty.PropertyType);
                    }
                    else if (iStatus == 3)
                    {
                        objParamFuzzy = CArgumentHelper.ConvertToArrayObjectFromArrayObject(objToSet, infoProperty.PropertyType);
                    }

                    if (null != objParamFuzzy)
                    {
                        objToSet = objParamFuzzy;
                    }
                }


                // A null value skips conversion and goes straight to the setter; exceptions from
                // the setter propagate.
                infoProperty.SetValue(m_clsClass, objToSet, null);
                return 1;
            }
            return -5;
        }


        public unsafe int GetProperty(char *lpPropertyName, IPBValue** ppReturnValue)
        {
            if (m_clsClass != null && m_allProperties != null)
            {
                string    strPropertyName = new string(lpPropertyName);
                PropertyInfo infoProperty;
                MethodInfo infoMethod;
                ICSValue iValue;

                infoProperty = FindPropertyInfo(strPropertyName);
                if (infoProperty == null)
                { 
                    return -11;
                }

                infoMethod = infoProperty.GetGetMethod();
                if (infoMethod == null || !infoMethod.IsPublic)
                {
                    return -18;                                        
                }

                iValue = new CCSValue();
                iValue.SetValue(infoProperty.GetValue(m_clsClass, null));
                // A null value is typed with the declared property type, so the native side still
                // knows what it holds.
                if (iValue.IsNull() != 0)
                {
                    iValue.SetCSType(infoProperty.PropertyType);
                }

                // Freed only after the getter succeeds, so if GetValue throws, the previously
                // returned pointer stays valid.
                Release();
                m_pPBValue = CCSValue.ToPBValue(iValue);
                *ppReturnValue = m_pPBValue;
                return 1;
            }
            return -5;
        }

        public unsafe void Release()
        {
            IPBValue.Delete(m_pPBValue);
            m_pPBValue = null;
        }

        private PropertyInfo FindPropertyInfo(string sPropertyName)
        {
            int iLoop;
            PropertyInfo[] arrProperties = m_allProperties;
            PropertyInfo pInfo; 
            for (iLoop = 0; iLoop < arrProperties.Length; iLoop++)
            {
                pInfo = arrProperties[iLoop];
                // Returns the first property whose name matches ignoring case, e.g. "count" finds
                // Count; a null result makes the callers return -11.
                if (sPropertyName.Equals(pInfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return pInfo;
                }
            }

            return null;
        }
        
    }
}
