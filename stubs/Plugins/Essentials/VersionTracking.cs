// Stand-in for Xamarin.Essentials (served, but its netstandard build throws on VersionTracking):
// CurrentVersion is the version of the program that runs the app (the entry assembly).
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion
        {
            get
            {
                var programa = Assembly.GetEntryAssembly();
                if (programa == null)
                    return "1.0";
                var informada = programa.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                if (!string.IsNullOrEmpty(informada))
                {
                    var mais = informada.IndexOf('+');
                    return mais >= 0 ? informada.Substring(0, mais) : informada;
                }
                return programa.GetName().Version?.ToString() ?? "1.0";
            }
        }
    }
}
