// Stands in for Android.Runtime.ResourceIdManager (Mono.Android): a library's generated Resource class calls
// UpdateIdValues so that the app's resource ids are copied into it. Here the app's designer (the assembly
// marked [ResourceDesigner(IsApplication = true)]) is looked up once and its UpdateIdValues, if it has one, is run.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        private static bool done;

        public static void UpdateIdValues()
        {
            if (done)
                return;
            done = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var designer = assembly.GetCustomAttributes<ResourceDesignerAttribute>().FirstOrDefault(a => a.IsApplication);
                if (designer == null)
                    continue;
                assembly.GetType(designer.FullName)
                    ?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                    ?.Invoke(null, null);
                return;
            }
        }
    }
}
