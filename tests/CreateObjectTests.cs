/*
 * Checks that CDotNetObjectReal.CreateObject loads the test assembly by path, finds a class by
 * name and builds it with constructor arguments converted from native values. It also checks the
 * error codes returned for an unknown class or unfit arguments.
 */
using System;
using DotNetFrameworkInvokerNS;
using DotNetNS;
using Xunit;

namespace PBDotNetFrameworkInvoker.Tests
{
    public unsafe class CreateObjectTests
    {
        /// <summary>
        /// These settings must be in place before CreateObject, which uses the assembly path and
        /// class name. bIsUseDomain goes both to the context and to the object.
        /// </summary>
        private static CDotNetObjectReal HostObject(int bIsUseDomain, string strClassName)
        {
            CDotNetObjectReal dotNetObject = CAppDomainContext.GetInstance().CreateInstanceAndUnwrap<CDotNetObjectReal>(bIsUseDomain);
            dotNetObject.SetIsUseAppDomain(bIsUseDomain);
            dotNetObject.SetAssemblyPath(typeof(Sample).Assembly.Location);
            dotNetObject.SetClassName(strClassName);
            return dotNetObject;
        }

        [Fact]
        public void HostCreatesTheObjectWithConstructorArguments()
        {
            // The lower-case class name still resolves. The string and Int16 arguments reach
            // Sample(string, int), so Count comes back as the int 3.
            CDotNetObjectReal dotNetObject = HostObject(0, "PBDotNetFrameworkInvoker.Tests.sample");
            IPBValue* pValue = null;
            IPBArgumentList* pArgList = Native.Args((IntPtr)Native.Value(DataTypeDef.DATATYPE_STRING, "made"),
                                                    (IntPtr)Native.Value(DataTypeDef.DATATYPE_INTEGER, (short)3));

            Assert.Equal(1, dotNetObject.CreateObject(pArgList));
            Assert.Equal(1, dotNetObject.GetProperty(Native.Name("Count"), &pValue));
            Assert.Equal(3, pValue->GetValue());
            Assert.Equal(1, dotNetObject.GetProperty(Native.Name("Name"), &pValue));
            Assert.Equal("made", pValue->GetValue());

            dotNetObject.Dispose();
            CAppDomainContext.GetInstance().UnLoad();
        }

        [Fact]
        public void HostAsksForADomainAndGetsTheObject()
        {
            // Mono's AppDomainSetup has no SandboxInterop, so InitAppDomain makes no domain there and
            // CreateInstanceAndUnwrap falls back to an object in the current domain.
            CDotNetObjectReal dotNetObject = HostObject(1, "PBDotNetFrameworkInvoker.Tests.Sample");

            // A null argument list builds with the parameterless constructor.
            Assert.Equal(1, dotNetObject.CreateObject(null));
            Assert.Equal(1, dotNetObject.GetIsUseAppDomain());

            dotNetObject.Dispose();
            CAppDomainContext.GetInstance().UnLoad();
        }

        [Fact]
        public void UnknownClassAndUnfitArguments()
        {
            CDotNetObjectReal dotNetObject = HostObject(0, "PBDotNetFrameworkInvoker.Tests.Nothing");

            // -13 for a class the assembly lacks, with an error text set.
            Assert.Equal(-13, dotNetObject.CreateObject(null));
            Assert.NotEqual("", new string(dotNetObject.GetErrorText()));

            dotNetObject.SetClassName("PBDotNetFrameworkInvoker.Tests.Sample");

            // -5 when no constructor takes a single int argument.
            Assert.Equal(-5, dotNetObject.CreateObject(Native.Args((IntPtr)Native.Value(DataTypeDef.DATATYPE_LONG, 1))));
        }
    }
}
