/*
 * Runs a self-contained demonstration of the invoker. It builds native names, values and argument
 * lists by hand and points a CDotNetObjectReal at the Counter class in this same assembly. It then
 * drives construction, method calls, property access, array element access and a failing call in
 * turn, printing each return code with any value. Every step shares the one dotNetObject and the
 * pValue and pOutArgList slots, which each call refills. The assembly path and class name are set
 * before CreateObject, and Dispose runs before the app domain context is unloaded.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using DotNetFrameworkInvokerNS;
using DotNetNS;

namespace InvokerExample
{
    // The .NET class that the example creates through the invoker.
    public class Counter
    {
        /// <summary>
        /// Main's CreateObject passes a string and a short 10 for these two parameters, so Total
        /// starts at 10.
        /// </summary>
        public Counter(string strName, int nStart)
        {
            Name = strName;
            Total = nStart;
        }

        public string Name { get; set; }
        public int Total { get; set; }
        /// <summary>
        /// Three-element array that Main writes and reads at index 2.
        /// </summary>
        public int[] History { get; set; } = new int[3];
        /// <summary>
        /// Two-by-two string grid that Main addresses with the indexes 2 and 1.
        /// </summary>
        public string[,] Board { get; set; } = new string[2, 2];

        /// <summary>
        /// Adds both arguments to the running Total and returns the new total; after construction
        /// with 10, Add(2, 3) gives 15.
        /// </summary>
        public int Add(int nFirst, int nSecond)
        {
            Total += nFirst + nSecond;
            return Total;
        }

        /// <summary>
        /// Doubles its by-reference argument and returns nothing, so 21 becomes 42.
        /// </summary>
        public void Twice(ref int nValue)
        {
            nValue *= 2;
        }
    }

    // Does the PowerBuilder runtime's part: hands the invoker native names and values and reads
    // back the return codes, the values and the error text.
    public static unsafe class Program
    {
        /// <summary>
        /// Copies the string into unmanaged memory as UTF-16 and hands back the raw pointer, the
        /// form the invoker's name parameters take.
        /// </summary>
        private static char* Name(string strName)
        {
            return (char*)Marshal.StringToHGlobalUni(strName);
        }

        /// <summary>
        /// Wraps each pointer from Value into a new native argument list in the order given, so
        /// position i holds the i-th value.
        /// </summary>
        private static IPBArgumentList* Args(params IntPtr[] arrValues)
        {
            IPBArgumentList* pArgList = IPBArgumentList.Create(arrValues.Length);
            for (int iLoop = 0; iLoop < arrValues.Length; iLoop++)
            {
                pArgList->SetAt(iLoop, (IPBValue*)arrValues[iLoop]);
            }
            return pArgList;
        }

        private static IntPtr Value(int nType, Object objValue)
        {
            return (IntPtr)IPBValue.Create(nType, 0, objValue);
        }

        private static void Print(string strStep, int nResult, IPBValue* pValue)
        {
            // A null value pointer prints only the step and the result code; otherwise the value
            // is appended after a space, formatted with the invariant culture.
            string strValue = (pValue == null) ? "" : " " + Convert.ToString(pValue->GetValue(), CultureInfo.InvariantCulture);
            Console.WriteLine("{0}: {1}{2}", strStep, nResult, strValue);
        }

        public static int Main()
        {
            IPBValue* pValue = null;
            IPBArgumentList* pOutArgList = null;

            CDotNetObjectReal dotNetObject = CAppDomainContext.GetInstance().CreateInstanceAndUnwrap<CDotNetObjectReal>(0);
            dotNetObject.SetIsUseAppDomain(0);
            dotNetObject.SetAssemblyPath(typeof(Program).Assembly.Location);
            dotNetObject.SetClassName("InvokerExample.Counter");
            Print("CreateObject(\"demo\", 10)", dotNetObject.CreateObject(Args(Value(DataTypeDef.DATATYPE_STRING, "demo"), Value(DataTypeDef.DATATYPE_INTEGER, (short)10))), null);

            int nResult = dotNetObject.InvokeMethod(Name("Add"), Args(Value(DataTypeDef.DATATYPE_LONG, 2), Value(DataTypeDef.DATATYPE_INTEGER, (short)3)), &pOutArgList, &pValue);
            Print("Add(2, 3)", nResult, pValue);
            // Built directly instead of through Value so that the second Create argument is 1
            // rather than 0.
            nResult = dotNetObject.InvokeMethod(Name("Twice"), Args((IntPtr)IPBValue.Create(DataTypeDef.DATATYPE_LONG, 1, 21)), &pOutArgList, &pValue);
            // Twice returns void, so the doubled number is read from the first slot of the
            // out-argument list instead of pValue.
            Print("Twice(ref 21)", nResult, pOutArgList->GetAt(0));

            Print("SetProperty Name", dotNetObject.SetProperty(Name("Name"), (IPBValue*)Value(DataTypeDef.DATATYPE_STRING, "renamed")), null);
            Print("GetProperty Name", dotNetObject.GetProperty(Name("Name"), &pValue), pValue);
            Print("SetOneDimensionalArrayProperty History[2]", dotNetObject.SetOneDimensionalArrayProperty(Name("History"), 2, (IPBValue*)Value(DataTypeDef.DATATYPE_LONG, 7)), null);
            Print("GetOneDimensionalArrayProperty History[2]", dotNetObject.GetOneDimensionalArrayProperty(Name("History"), 2, &pValue), pValue);
            Print("SetTwoDimensionalArrayProperty Board[2,1]", dotNetObject.SetTwoDimensionalArrayProperty(Name("Board"), 2, 1, (IPBValue*)Value(DataTypeDef.DATATYPE_STRING, "x")), null);
            Print("GetTwoDimensionalArrayProperty Board[2,1]", dotNetObject.GetTwoDimensionalArrayProperty(Name("Board"), 2, 1, &pValue), pValue);

            // Counter has no Subtract method, so this call passes no argument list and the example
            // prints the result code together with the text from GetErrorText.
            nResult = dotNetObject.InvokeMethod(Name("Subtract"), null, &pOutArgList, &pValue);
            Console.WriteLine("Subtract(): {0} \"{1}\"", nResult, new string(dotNetObject.GetErrorText()));

            dotNetObject.Dispose();
            CAppDomainContext.GetInstance().UnLoad();
            return 0;
        }
    }
}
