/*
 * Reads and writes properties and array elements of a wrapped Sample by name and checks each
 * status code. 1 means success, -11 a property the class lacks, and -18 a property with no setter.
 * -12 means an array property that is null, -13 a value that can't be used or an index past the
 * end, and -5 that no .NET object is wrapped.
 */
using System;
using DotNetFrameworkInvokerNS;
using DotNetNS;
using Xunit;

namespace PBDotNetFrameworkInvoker.Tests
{
    public unsafe class PropertyTests
    {
        [Fact]
        public void SetThenGetProperty()
        {
            Sample sample = new Sample();
            CDotNetObjectReal dotNetObject = Native.Invoker(sample);
            IPBValue* pValue = null;

            // The lower-case name finds Count, and the Int16 7 is converted to int. Reading it
            // back reports DATATYPE_LONG, taken from the property's int type rather than the type
            // that was sent.
            Assert.Equal(1, dotNetObject.SetProperty(Native.Name("count"), Native.Value(DataTypeDef.DATATYPE_INTEGER, (short)7)));
            Assert.Equal(1, dotNetObject.GetProperty(Native.Name("Count"), &pValue));

            Assert.Equal(7, sample.Count);
            Assert.Equal(DataTypeDef.DATATYPE_LONG, pValue->GetDataType());
            Assert.Equal(7, pValue->GetValue());
        }

        [Fact]
        public void NullPropertyGoesBackWithItsType()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());
            IPBValue* pValue = null;

            // Name was never set, so the value is null, yet the returned value still carries
            // DATATYPE_STRING from the property's declared type.
            Assert.Equal(1, dotNetObject.GetProperty(Native.Name("Name"), &pValue));

            Assert.Null(pValue->GetValue());
            Assert.Equal(DataTypeDef.DATATYPE_STRING, pValue->GetDataType());
        }

        [Fact]
        public void SetThenGetOneDimensionalArrayElement()
        {
            Sample sample = new Sample();
            CDotNetObjectReal dotNetObject = Native.Invoker(sample);
            IPBValue* pValue = null;

            // Indexes are 1-based: index 2 writes Numbers[1], leaving {0, 42, 0}.
            Assert.Equal(1, dotNetObject.SetOneDimensionalArrayProperty(Native.Name("Numbers"), 2, Native.Value(DataTypeDef.DATATYPE_LONG, 42)));
            Assert.Equal(1, dotNetObject.GetOneDimensionalArrayProperty(Native.Name("Numbers"), 2, &pValue));

            Assert.Equal(new[] { 0, 42, 0 }, sample.Numbers);
            Assert.Equal(42, pValue->GetValue());
        }

        [Fact]
        public void SetThenGetTwoDimensionalArrayElement()
        {
            Sample sample = new Sample();
            CDotNetObjectReal dotNetObject = Native.Invoker(sample);
            IPBValue* pValue = null;

            // Row 2, column 3 is Grid[1, 2], the last cell of the 2 by 3 grid.
            Assert.Equal(1, dotNetObject.SetTwoDimensionalArrayProperty(Native.Name("Grid"), 2, 3, Native.Value(DataTypeDef.DATATYPE_STRING, "corner")));
            Assert.Equal(1, dotNetObject.GetTwoDimensionalArrayProperty(Native.Name("Grid"), 2, 3, &pValue));

            Assert.Equal("corner", sample.Grid[1, 2]);
            Assert.Equal(DataTypeDef.DATATYPE_STRING, pValue->GetDataType());
            Assert.Equal("corner", pValue->GetValue());
        }

        [Fact]
        public void UnknownPropertyGivesMinus11()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());
            IPBValue* pValue = null;

            Assert.Equal(-11, dotNetObject.SetProperty(Native.Name("Nothing"), Native.Value(DataTypeDef.DATATYPE_LONG, 1)));
            Assert.Equal(-11, dotNetObject.GetProperty(Native.Name("Nothing"), &pValue));
            // The element getter gives the same -11 as the plain getter.
            Assert.Equal(-11, dotNetObject.GetOneDimensionalArrayProperty(Native.Name("Nothing"), 1, &pValue));
        }

        [Fact]
        public void PropertyWithoutSetterGivesMinus18()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());

            Assert.Equal(-18, dotNetObject.SetProperty(Native.Name("Fixed"), Native.Value(DataTypeDef.DATATYPE_STRING, "other")));
        }

        [Fact]
        public void NullArrayGivesMinus12()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());
            IPBValue* pValue = null;

            // Empty is never assigned, so both element calls find a null array.
            Assert.Equal(-12, dotNetObject.SetOneDimensionalArrayProperty(Native.Name("Empty"), 1, Native.Value(DataTypeDef.DATATYPE_LONG, 1)));
            Assert.Equal(-12, dotNetObject.GetOneDimensionalArrayProperty(Native.Name("Empty"), 1, &pValue));
        }

        [Fact]
        public void UnusableValueGivesMinus13()
        {
            Sample sample = new Sample();
            CDotNetObjectReal dotNetObject = Native.Invoker(sample);
            IPBValue* pValue = null;

            // An unknown type code, a string that won't convert to int, and index 4 of the
            // three-element Numbers all give -13. Count stays 0 after the failed writes.
            Assert.Equal(-13, dotNetObject.SetProperty(Native.Name("Count"), Native.Value(DataTypeDef.DATATYPE_UNKNOWN, 1)));
            Assert.Equal(-13, dotNetObject.SetProperty(Native.Name("Count"), Native.Value(DataTypeDef.DATATYPE_STRING, "many")));
            Assert.NotEqual("", new string(dotNetObject.GetErrorText()));
            Assert.Equal(-13, dotNetObject.GetOneDimensionalArrayProperty(Native.Name("Numbers"), 4, &pValue));
            Assert.Equal(0, sample.Count);
        }

        [Fact]
        public void WithoutDotNetObjectGivesMinus5()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(null);
            IPBValue* pValue = null;

            // Even the two-dimensional setter gives -5 when no object is wrapped.
            Assert.Equal(-5, dotNetObject.GetProperty(Native.Name("Count"), &pValue));
            Assert.Equal(-5, dotNetObject.SetTwoDimensionalArrayProperty(Native.Name("Grid"), 1, 1, Native.Value(DataTypeDef.DATATYPE_STRING, "x")));
        }
    }
}
