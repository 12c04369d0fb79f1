/*
 * Checks CArgumentHelper against Sample's parameter lists. ArguemntListIsMatch returns 1 or 0:
 * with a last argument of 1 the values must already fit the parameter types, and with 0
 * convertible values also pass. DealFuzzyArgumentList and DealDefaultArgumentList then rewrite the
 * array through ref, either converting values or appending defaults. The Convert methods give null
 * rather than throwing.
 */
using System;
using System.Reflection;
using DotNetFrameworkInvokerNS;
using Xunit;

namespace PBDotNetFrameworkInvoker.Tests
{
    public class ArgumentHelperTests
    {
        private static ParameterInfo[] Parameters(string strMethodName)
        {
            return typeof(Sample).GetMethod(strMethodName).GetParameters();
        }

        [Fact]
        public void ExactLookUpWantsTheTypesFuzzyConverts()
        {
            ParameterInfo[] arrParamInfos = Parameters("Add");
            Object[] arrParams = new Object[] { (short)2, "3" };

            Assert.Equal(1, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { 2, 3 }, 1));
            // A short and a string for two int parameters fail with flag 1 but pass with flag 0.
            Assert.Equal(0, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrParams, 1));
            Assert.Equal(1, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrParams, 0));
            Assert.Equal(0, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { new Object(), 3 }, 0));
            // Too few or too many arguments fail even with flag 0, as Add has no defaults, and
            // null fails for an int parameter.
            Assert.Equal(0, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { 2 }, 0));
            Assert.Equal(0, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { 2, 3, 4 }, 0));
            Assert.Equal(0, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { null, 3 }, 0));

            CArgumentHelper.DealFuzzyArgumentList(arrParamInfos, ref arrParams);

            Assert.Equal(new Object[] { 2, 3 }, arrParams);
        }

        [Fact]
        public void DefaultAndParamsParametersAreFilledIn()
        {
            ParameterInfo[] arrParamInfos = Parameters("Join");
            Object[] arrParams = new Object[0];

            // Join matches with no arguments at all, since its separator has a default and its
            // last parameter is params.
            Assert.Equal(1, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, arrParams, 1));
            Assert.Equal(1, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { null }, 1));

            CArgumentHelper.DealDefaultArgumentList(arrParamInfos, ref arrParams);

            Assert.Equal(",", arrParams[0]);
            Assert.Equal(new string[0], arrParams[1]);
        }

        [Fact]
        public void ByRefParameterIsComparedByItsElementType()
        {
            ParameterInfo[] arrParamInfos = Parameters("Twice");
            Object[] arrParams = new Object[] { (short)4 };

            // Twice's parameter type is int by reference. Yet an int argument matches with flag 1
            // and a short gets status 2, so the element type is what gets compared.
            Assert.Equal(1, CArgumentHelper.ArguemntListIsMatch(arrParamInfos, new Object[] { 4 }, 1));
            Assert.Equal(2, CArgumentHelper.ObjectTypeIsEqualWithFuzzy(arrParamInfos[0].ParameterType, typeof(short)));

            CArgumentHelper.DealFuzzyArgumentList(arrParamInfos, ref arrParams);

            Assert.Equal(4, arrParams[0]);
        }

        [Fact]
        public void StatusOfEachKindOfType()
        {
            // Status 1 is for an assignable type, 2 for a convertible scalar, and 3 for a
            // convertible array of the same rank. Status 0 is for differing ranks or no
            // conversion.
            Assert.Equal(1, CArgumentHelper.ObjectTypeIsEqualWithFuzzy(typeof(Object), typeof(string)));
            Assert.Equal(2, CArgumentHelper.ObjectTypeIsEqualWithFuzzy(typeof(int?), typeof(string)));
            Assert.Equal(3, CArgumentHelper.ObjectTypeIsEqualWithFuzzy(typeof(DateTime[,]), typeof(string[,])));
            Assert.Equal(0, CArgumentHelper.ObjectTypeIsEqualWithFuzzy(typeof(int[]), typeof(short[,])));
            Assert.Equal(0, CArgumentHelper.ObjectTypeIsEqualWithFuzzy(typeof(Sample), typeof(string)));
        }

        [Fact]
        public void ConvertsValuesAndArraysOrGivesNull()
        {
            Assert.Equal(new DateTime(2024, 2, 29), CArgumentHelper.ConvertToObjectFromObject("2024-02-29", typeof(DateTime)));
            Assert.Equal(5, CArgumentHelper.ConvertToObjectFromObject((short)5, typeof(int?)));
            // A string that won't parse gives null. In an array, one bad element makes the whole
            // result null, while a null element stays null for int?.
            Assert.Null(CArgumentHelper.ConvertToObjectFromObject("many", typeof(int)));
            Assert.Equal(new int[,] { { 1, 2 }, { 3, 4 } }, CArgumentHelper.ConvertToArrayObjectFromArrayObject(new short[,] { { 1, 2 }, { 3, 4 } }, typeof(int[,])));
            Assert.Equal(new int?[] { 1, null }, CArgumentHelper.ConvertToArrayObjectFromArrayObject(new string[] { "1", null }, typeof(int?[])));
            Assert.Null(CArgumentHelper.ConvertToArrayObjectFromArrayObject(new string[] { "1", "x" }, typeof(int[])));
        }
    }
}
