/*
 * Calls methods on a wrapped Sample through InvokeMethod. InvokeMethod takes a name and a native
 * argument list, fills a new out list and a return value, and returns 1 on success or a negative
 * code.
 */
using System;
using System.Runtime.InteropServices;
using DotNetFrameworkInvokerNS;
using DotNetNS;
using Xunit;

namespace PBDotNetFrameworkInvoker.Tests
{
    public unsafe class MethodTests
    {
        [Fact]
        public void MethodReturnsItsValue()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());
            IPBArgumentList* pOutArgList = null;
            IPBValue* pReturnValue = null;
            IPBArgumentList* pInArgList = Native.Args((IntPtr)Native.Value(DataTypeDef.DATATYPE_INTEGER, (short)2),
                                                      (IntPtr)Native.Value(DataTypeDef.DATATYPE_LONG, 3));

            // The lower-case name finds Add, and the Int16 and int arguments convert to its int
            // parameters. The int result is typed DATATYPE_LONG, and the out list holds one entry
            // per argument.
            Assert.Equal(1, dotNetObject.InvokeMethod(Native.Name("add"), pInArgList, &pOutArgList, &pReturnValue));

            Assert.Equal(DataTypeDef.DATATYPE_LONG, pReturnValue->GetDataType());
            Assert.Equal(5, pReturnValue->GetValue());
            Assert.Equal(2, pOutArgList->GetCount());
        }

        [Fact]
        public void RefArgumentComesBackInTheOutList()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());
            IPBArgumentList* pOutArgList = null;
            IPBValue* pReturnValue = null;
            // Created with ref flag 1, so the doubled value 4 * 2 = 8 comes back in the out list.
            // A void method still gets a return value, holding null.
            IPBArgumentList* pInArgList = Native.Args((IntPtr)IPBValue.Create(DataTypeDef.DATATYPE_LONG, 1, 4));

            Assert.Equal(1, dotNetObject.InvokeMethod(Native.Name("Twice"), pInArgList, &pOutArgList, &pReturnValue));

            Assert.Equal(8, pOutArgList->GetAt(0)->GetValue());
            Assert.Null(pReturnValue->GetValue());
        }

        [Fact]
        public void UnknownMethodAndThrowingMethod()
        {
            CDotNetObjectReal dotNetObject = Native.Invoker(new Sample());
            IPBArgumentList* pOutArgList = null;
            IPBValue* pReturnValue = null;

            // -9 for an unknown method with no error text. -13 when the method throws, with the
            // exception message as text. -5 with no wrapped object.
            Assert.Equal(-9, dotNetObject.InvokeMethod(Native.Name("Nothing"), null, &pOutArgList, &pReturnValue));
            Assert.Equal("", new string(dotNetObject.GetErrorText()));
            Assert.Equal(-13, dotNetObject.InvokeMethod(Native.Name("Fail"), null, &pOutArgList, &pReturnValue));
            Assert.Equal("failed on purpose", Marshal.PtrToStringUni((IntPtr)dotNetObject.GetErrorText()));
            Assert.Equal(-5, Native.Invoker(null).InvokeMethod(Native.Name("Fail"), null, &pOutArgList, &pReturnValue));
        }
    }
}
