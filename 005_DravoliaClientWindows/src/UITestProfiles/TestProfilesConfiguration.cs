/*
 * Applies UI-test profiles given by class name. Each name is prefixed with the namespace of
 * ITestProfile, instantiated by reflection from the executing assembly and configured, in the
 * order supplied.
 */
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.Reflection;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Windows.UITestProfiles
{
    public static class TestProfilesConfiguration
    {
        internal static void ConfigureAll(IEnumerable<string> testProfiles)
        {
            foreach (var testProfileClassName in testProfiles)
            {
                Log.Info("Processing " + testProfileClassName);
                var profile = GetProfile(testProfileClassName);
                profile.Configure();
            }
        }

        private static ITestProfile GetProfile(string className)
        {
            Type baseType = typeof(ITestProfile);
            // A name with no matching class in that namespace, or a class not implementing
            // ITestProfile, yields null here.
            return Assembly.GetExecutingAssembly().CreateInstance(baseType.Namespace + "." +  className) as ITestProfile;
        }
    }
}
