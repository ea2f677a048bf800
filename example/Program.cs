using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using System;
using System.Reflection;

namespace Example
{
    /// <summary>
    /// Plays the host's part: before it loads the plugin it asks the licence server for the module
    /// that the plugin names, and loads it only when that module is licensed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            int moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            if (!LicenseServer.IsLicensed(moduleId))
            {
                Console.WriteLine($"Module {moduleId} is not licensed; the plugin is not loaded.");
            }
        }
    }
}
