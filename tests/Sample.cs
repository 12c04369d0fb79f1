/*
 * Test target with the shapes the invoker has to handle: two constructors, and read-write,
 * read-only and array properties. Its methods cover a default parameter with a params parameter, a
 * ref parameter and a method that throws.
 */
using System;

namespace PBDotNetFrameworkInvoker.Tests
{
    // The .NET class that the tests' host calls through the invoker.
    public class Sample
    {
        public Sample()
        {
        }

        public Sample(string strName, int nCount)
        {
            Name = strName;
            Count = nCount;
        }

        public string Name { get; set; }
        public int Count { get; set; }
        public DateTime Day { get; set; }
        public string Fixed { get { return "fixed"; } }
        /// <summary>
        /// Numbers holds 3 elements and Grid is 2 by 3 for the 1-based index tests; Empty stays
        /// null.
        /// </summary>
        public int[] Numbers { get; set; } = new int[3];
        public string[,] Grid { get; set; } = new string[2, 3];
        public int[] Empty { get; set; }

        public int Add(int nFirst, int nSecond)
        {
            return nFirst + nSecond;
        }

        public string Join(string strSeparator = ",", params string[] arrParts)
        {
            return strSeparator + string.Join(strSeparator, arrParts);
        }

        public void Twice(ref int nValue)
        {
            nValue *= 2;
        }

        public void Fail()
        {
            throw new InvalidOperationException("failed on purpose");
        }
    }
}
