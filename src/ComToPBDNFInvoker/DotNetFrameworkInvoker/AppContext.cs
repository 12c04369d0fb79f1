/*
 * Keeps one process-wide context that lazily builds a second application domain and creates
 * MarshalByRefObject types inside it, returning proxies across the domain boundary. GetInstance
 * supplies the single context. CreateInstanceAndUnwrap calls InitAppDomain, which copies the
 * current domain's setup, creates the domain once and hooks an assembly-resolve handler on the
 * current domain. If the domain is missing or anything throws, callers get a local new T()
 * instead. UnLoad tears the domain down and clears the field, so the next call builds a fresh one.
 */
using System;
using System.Reflection;
using System.IO;
using System.Security.Policy;
namespace DotNetFrameworkInvokerNS
{       
        public class CAppDomainContext
        {
                #region Member
                /// <summary>
                /// Created on the first GetInstance call; the constructor is private, so this is
                /// the only instance.
                /// </summary>
                static private CAppDomainContext m_sInstance = null;
                static private string            m_strAppDomainName   = "CustomDomain";
                /// <summary>
                /// One delegate serves both the += in InitAppDomain and the -=/+= inside the
                /// handler itself.
                /// </summary>
                static private ResolveEventHandler  m_LoadEventHandler = new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		/// <summary>
		/// Null until InitAppDomain succeeds and again after UnLoad; non-null means the second
		/// domain is live.
		/// </summary>
		private AppDomain               m_AppDoamin;
		#endregion

		public static CAppDomainContext GetInstance()
		{
			if (m_sInstance == null)
			{
				m_sInstance = new CAppDomainContext();

			}
			return m_sInstance;
		}

		/// <summary>
		/// A non-zero bIsUseDomain asks for creation in the second domain. Zero, a failed domain
		/// setup or any exception all yield an ordinary instance in the current domain.
		/// </summary>
		public T CreateInstanceAndUnwrap<T>(int bIsUseDomain) where T : MarshalByRefObject,new()
		{

			T newChannel = null;
            try
			{
				if (bIsUseDomain != 0)
				{
					InitAppDomain();
					if (m_AppDoamin != null)
					{					    
					       String newChannelName = typeof(T).FullName;
					       // T is looked up in this assembly's file; if it can't be created from
					       // there, the exception is caught and a local instance is returned.
					       String strAssembly = Assembly.GetExecutingAssembly().Location;
					
					       newChannel = (T)m_AppDoamin.CreateInstanceFrom(strAssembly, newChannelName).Unwrap();
					       if (newChannel == null)
					       {
						      newChannel = new T();                            
					       }

					       return newChannel;
					}
				}
			}
            catch (Exception)
            {
            }
			return new T(); 


		}
		/// <summary>
		/// A failed unload still clears the field, so a later InitAppDomain creates a new domain
		/// rather than reusing this one.
		/// </summary>
		public void UnLoad()
		{
			try
			{
				AppDomain tempDomain = m_AppDoamin;
				if (tempDomain != null)
				{
					AppDomain.Unload(tempDomain);
					m_AppDoamin = null;
				}
			}
            catch (Exception)
            {
				m_AppDoamin = null;
            }
	
		}

		static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			System.Reflection.Assembly assembly = null;
			// The handler is detached while it runs so the Load calls below cannot re-enter it; it
			// is attached again before returning.
			AppDomain.CurrentDomain.AssemblyResolve -= m_LoadEventHandler;
            assembly = null;
			try
			{				
				assembly = System.Reflection.Assembly.Load(args.Name);
			}
			catch (Exception)
			{
				string strPath;

				// Falls back to the simple name before the first comma, e.g. "Foo.Bar,
				// Culture=neutral" gives Foo.Bar.dll in the executing assembly's directory; if
				// that load fails too, null is returned.
				string [] arrName = args.Name.Split(',');
				strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				strPath = strPath + "\\" + arrName[0].Trim() + ".dll";
				try
				{                    
					assembly = System.Reflection.Assembly.LoadFrom(strPath);
				}
				catch (Exception)
				{
                    
				}


			}
			AppDomain.CurrentDomain.AssemblyResolve += m_LoadEventHandler;

			return assembly;
		}


		private CAppDomainContext()
		{
			m_AppDoamin = null;
		}

		private void InitAppDomain()
		{
			try
			{
				if (m_AppDoamin == null)
				{
					AppDomainSetup setupInfo = new AppDomainSetup();

					setupInfo.ActivationArguments               = AppDomain.CurrentDomain.SetupInformation.ActivationArguments;
					setupInfo.AppDomainInitializer              = AppDomain.CurrentDomain.SetupInformation.AppDomainInitializer;
					setupInfo.AppDomainInitializerArguments     = AppDomain.CurrentDomain.SetupInformation.AppDomainInitializerArguments;
					setupInfo.AppDomainManagerAssembly          = AppDomain.CurrentDomain.SetupInformation.AppDomainManagerAssembly;
					setupInfo.AppDomainManagerType              = AppDomain.CurrentDomain.SetupInformation.AppDomainManagerType;
					// Every other setting is copied from the current domain, but the base
					// directory becomes the process's working directory at creation time.
					setupInfo.ApplicationBase                   = System.Environment.CurrentDirectory;
					setupInfo.ApplicationName                   = AppDomain.CurrentDomain.SetupInformation.ApplicationName;
					setupInfo.ApplicationTrust                  = AppDomain.CurrentDomain.SetupInformation.ApplicationTrust;
					setupInfo.CachePath                         = AppDomain.CurrentDomain.SetupInformation.CachePath;
					setupInfo.ConfigurationFile                 = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
					setupInfo.DisallowApplicationBaseProbing    = AppDomain.CurrentDomain.SetupInformation.DisallowApplicationBaseProbing;
					setupInfo.DisallowBindingRedirects          = AppDomain.CurrentDomain.SetupInformation.DisallowBindingRedirects;
					setupInfo.DisallowCodeDownload              = AppDomain.CurrentDomain.SetupInformation.DisallowCodeDownload;
					setupInfo.DisallowPublisherPolicy           = AppDomain.CurrentDomain.SetupInformation.DisallowPublisherPolicy;
					setupInfo.DynamicBase                       = AppDomain.CurrentDomain.SetupInformation.DynamicBase;
					setupInfo.LicenseFile                       = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
					setupInfo.LoaderOptimization                = AppDomain.CurrentDomain.SetupInformation.LoaderOptimization;
					setupInfo.PartialTrustVisibleAssemblies     = AppDomain.CurrentDomain.SetupInformation.PartialTrustVisibleAssemblies;
					setupInfo.PrivateBinPath                    = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
					setupInfo.PrivateBinPathProbe               = AppDomain.CurrentDomain.SetupInformation.PrivateBinPathProbe;
					setupInfo.SandboxInterop                    = AppDomain.CurrentDomain.SetupInformation.SandboxInterop;
					setupInfo.ShadowCopyDirectories             = AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories;
					setupInfo.ShadowCopyFiles                   = AppDomain.CurrentDomain.SetupInformation.ShadowCopyFiles;


					m_AppDoamin = AppDomain.CreateDomain(m_strAppDomainName, null, setupInfo);
                    // Attached to the current domain only after CreateDomain succeeds; an
                    // exception skips this and leaves the field null.
                    AppDomain.CurrentDomain.AssemblyResolve += m_LoadEventHandler;
				}
			}
            catch (Exception)
			{
			}
			
			

		}


	}
}
