// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.PlugIns, the plug-in base class and its
// loading (PlugIn.Load, used by the starting program), settings and licence types. Plain: the
// licence service is not rebuilt, so GetLicense never grants; settings give their defaults.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.UI;

namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        ErrorShowDialog = 0,
        Success = 1
    }

    public enum PlugInLoadTime
    {
        WhenNeeded = 2,
        WhenNeededOrOptionsDialog = 10
    }

    public enum LicenseBuildType
    {
        Release = 100
    }

    public enum ValidateResult
    {
        Success = 1,
        ErrorShowMessage = 2
    }

    // Plain data.
    public class LicenseData
    {
        public string ProductLicense { get; set; }
        public string SerialNumber { get; set; }
        public string LicenseTitle { get; set; }
        public LicenseBuildType BuildType { get; set; }
        public int LicenseCount { get; set; }
        public DateTime? DateToExpire { get; set; }
        public Icon ProductIcon { get; set; }
    }

    public class LicenseLeaseChangedEventArgs : EventArgs
    {
        internal LicenseLeaseChangedEventArgs()
        {
        }
    }

    public delegate ValidateResult ValidateProductKeyDelegate(string productKey, out LicenseData licenseData);

    public delegate void OnLeaseChangedDelegate(LicenseLeaseChangedEventArgs args, out Icon icon);

    public abstract class PlugIn
    {
        protected PlugIn()
        {
            var name = GetType().Assembly.GetName();
            Name = name.Name;
            Version = name.Version?.ToString() ?? string.Empty;
        }

        public string Name { get; }
        public string Version { get; }
        public PersistentSettings Settings { get; } = new PersistentSettings();
        public virtual PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeeded;

        protected virtual LoadReturnCode OnLoad(ref string errorMessage)
        {
            return LoadReturnCode.Success;
        }

        protected virtual void OnShutdown()
        {
        }

        protected virtual void OptionsDialogPages(List<OptionsDialogPage> pages)
        {
        }

        // The licence service is not rebuilt: nothing is called and no licence is granted.
        protected bool GetLicense(LicenseBuildType productBuildType, ValidateProductKeyDelegate validateProductKeyDelegate,
            OnLeaseChangedDelegate leaseChangedDelegate)
        {
            return false;
        }

        // No licence is ever held, so there is nothing to return.
        protected bool ReturnLicense()
        {
            return true;
        }

        // Host-facing: makes the assembly's PlugIn subclass, registers one instance of each of its
        // Command classes and calls OnLoad. Returns null (and writes why) when loading fails.
        public static PlugIn Load(Assembly assembly)
        {
            Type[] allTypes;
            try
            {
                allTypes = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                allTypes = ex.Types.Where(t => t != null).ToArray();
            }
            var types = allTypes.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
            var plugInType = types.FirstOrDefault(t => typeof(PlugIn).IsAssignableFrom(t));
            if (plugInType == null)
            {
                RhinoApp.WriteLine(assembly.GetName().Name + ": no plug-in class found");
                return null;
            }
            var plugIn = (PlugIn)Activator.CreateInstance(plugInType, true);
            foreach (var commandType in types.Where(t => typeof(Command).IsAssignableFrom(t)))
            {
                Command command;
                try
                {
                    command = (Command)Activator.CreateInstance(commandType, true);
                }
                catch (Exception ex)
                {
                    RhinoApp.WriteLine(commandType.FullName + ": the command could not be made. " + (ex.InnerException ?? ex).Message);
                    continue;
                }
                command.PlugIn = plugIn;
                Command.Register(command);
            }
            var errorMessage = string.Empty;
            LoadReturnCode code;
            try
            {
                code = plugIn.OnLoad(ref errorMessage);
            }
            catch (Exception ex)
            {
                code = LoadReturnCode.ErrorShowDialog;
                errorMessage = ex.ToString();
            }
            if (code == LoadReturnCode.Success)
                return plugIn;
            Command.Unregister(plugIn);
            RhinoApp.WriteLine(plugIn.Name + ": loading failed. " + errorMessage);
            return null;
        }

        // Host-facing: calls OnShutdown.
        public void Shutdown()
        {
            OnShutdown();
        }

        // Host-facing: the pages OptionsDialogPages adds.
        public List<OptionsDialogPage> GetOptionsPages()
        {
            var pages = new List<OptionsDialogPage>();
            OptionsDialogPages(pages);
            return pages;
        }
    }
}
