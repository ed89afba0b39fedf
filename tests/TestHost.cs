/*
 * Puts the host platform and the plug-in into a known state before each test and gives the tests
 * reflective access to private fields and methods. Reset reloads the site and clears stored
 * configuration, reserved and activated licences and the plug-in's static fields, so no test sees
 * another's leftovers. Get, Set and Call take either an object or a Type; a Type means a static
 * member. WaitUntil is the way to wait for work finished on other threads or posted to the UI
 * thread.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using App.Licensing;
using EvneNor;
using VideoOS.Platform;

namespace EvneNor.Tests
{
    /// <summary>
    /// Plays the host for the tests: resets the stand-in's stored state and the plug-in's statics,
    /// loads sites, reaches private members and waits for asynchronous work.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// Camera ids the tests look up in the loaded configuration.
        /// </summary>
        internal static readonly Guid FrontDoor = new Guid("961f25bc-654f-4ba7-b11c-9f7c0d3d24b9");
        internal static readonly Guid BackDoor = new Guid("1921be4d-6c23-4d87-99e6-5c1693f3fd0d");
        internal static readonly Guid Gate = new Guid("3382c9dd-5c75-4722-b933-e78132d29b9e");
        internal const string OperatorSid = "S-1-5-21-1000-1001";
        internal const string AdministratorSid = "S-1-5-21-1000-500";

        /// <summary>
        /// Instance and static members of any visibility are searched, so one flag set serves both
        /// object and type targets; private fields declared on a base class are still not found by
        /// GetField.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// site.xml is looked for in the folder of the assembly that defines Item.
        /// </summary>
        internal static string SiteFile => Path.Combine(Path.GetDirectoryName(typeof(Item).Assembly.Location), "site.xml");

        internal static void Reset(EnvironmentType environment)
        {
            // Loading the site comes first; the mode is then set back to live, and the three
            // private dictionaries are emptied.
            EnvironmentManager.Instance.LoadSite(SiteFile);
            EnvironmentManager.Instance.EnvironmentType = environment;
            EnvironmentManager.Instance.Mode = Mode.ClientLive;
            ((IDictionary)Get(Configuration.Instance, "stored")).Clear();
            ((IDictionary)Get(EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager, "Reserved")).Clear();
            ((IDictionary)Get(EnvironmentManager.Instance.LicenseManager, "activated")).Clear();
            // Sets the licence state, rights and overlay manager back to their defaults, clears
            // the viewer lists, and closes the licence store so its cached information is read
            // again.
            EvneNorDefinition.licenseState = 0;
            EvneNorDefinition.currentRights = new UserPermissions(false, 0, true, false, false);
            EvneNorDefinition.overlayManager = null;
            EvneNorDefinition.ImageViewerAddOns.Clear();
            LicenseStore.Close();
            Set(typeof(LicenseStore), "isLicenseInformationInitialized", false);
            Set(typeof(LicenseStore), "licenseInformation", null);
        }

        /// <summary>Logs in to a copy of site.xml that the edit changed.</summary>
        internal static void LoadEditedSite(Action<XElement> edit)
        {
            XElement site = XElement.Load(SiteFile);
            edit(site);
            // Written next to site.xml and overwritten on every call.
            string file = Path.Combine(Path.GetDirectoryName(SiteFile), "edited-site.xml");
            site.Save(file);
            EnvironmentManager.Instance.LoadSite(file);
        }

        internal static object Get(object target, string name)
        {
            // A Type target means a static field, read with a null instance.
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            // An unknown name makes GetField return null, and the call then ends in a
            // NullReferenceException.
            return type.GetField(name, Members).GetValue(instance);
        }

        internal static T Get<T>(object target, string name) => (T)Get(target, name);

        internal static void Set(object target, string name, object value)
        {
            Type type = target as Type ?? target.GetType();
            type.GetField(name, Members).SetValue(target is Type ? null : target, value);
        }

        /// <summary>Calls the private method of that name whose parameters take these arguments.</summary>
        internal static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            // Single throws unless exactly one method matches: same name and parameter count, and
            // each argument null, an instance of its parameter type, or passed to a by-reference
            // parameter, which is accepted as is.
            MethodInfo method = type.GetMethods(Members).Single(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a) || p.ParameterType.IsByRef).All(fits => fits));
            try
            {
                // For by-reference parameters, Invoke writes the new values back into args, where
                // the caller can read them.
                return method.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the method's own exception, so tests and Assert.Throws see it and not
                // the reflection wrapper.
                throw e.InnerException;
            }
        }

        /// <summary>Pumps the UI thread's messages until the condition holds or the time is up.</summary>
        internal static bool WaitUntil(Func<bool> condition, int milliseconds = 10000)
        {
            // Measured on wall-clock time; the default allows ten seconds.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // A condition that is already true returns at once, without pumping.
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                // Lets queued UI-thread work run, then sleeps 20 ms, so the condition is checked
                // about fifty times a second.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
