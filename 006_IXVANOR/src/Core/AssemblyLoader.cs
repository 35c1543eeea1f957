using System;
using System.IO;
using System.Reflection;

namespace Core {
    internal class AssemblyLoader {
        private static readonly System.Reflection.Assembly embeddedAssembly;

        /// <summary>
        /// The handlers are registered before the Load call below, so that load can be served by
        /// OnAssemblyResolve.
        /// </summary>
        static AssemblyLoader() {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(AssemblyLoader.OnResourceResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyLoader.OnAssemblyResolve);
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string manifestResourceName = AssemblyLoader.GetEmbeddedName(executingAssembly);
            // Loading by the embedded name fails ordinary probing and falls to OnAssemblyResolve,
            // which decodes the resource.
            AssemblyLoader.embeddedAssembly = System.Reflection.Assembly.Load(manifestResourceName);
        }

        /// <summary>
        /// Empty on purpose: calling it only forces the static constructor to run.
        /// </summary>
        internal static void Preload() {
        }

        private static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string manifestResourceName = AssemblyLoader.GetEmbeddedName(executingAssembly);
            // Only requests whose name starts with the embedded name are handled; any other
            // returns null so the runtime keeps searching.
            if (args.Name.StartsWith(manifestResourceName)) {
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(manifestResourceName);
                byte[] buffer = PayloadDecoder.DecodeWithFallback(97L, manifestResourceStream);
                return System.Reflection.Assembly.Load(buffer);
            }
            return null;
        }

        private static string GetEmbeddedName(System.Reflection.Assembly assembly) {
            string fullName = assembly.FullName;
            int length = fullName.IndexOf(',');
            if (length >= 0)
                fullName = fullName.Substring(0, length);
            return fullName + '&';
        }

        /// <summary>
        /// Resources are resolved only after the embedded assembly has loaded, and only on an exact
        /// name match.
        /// </summary>
        private static System.Reflection.Assembly OnResourceResolve(object sender, ResolveEventArgs args) {
            if (AssemblyLoader.embeddedAssembly != null) {
                foreach (string manifestResourceName in AssemblyLoader.embeddedAssembly.GetManifestResourceNames()) {
                    if (manifestResourceName == args.Name)
                        return AssemblyLoader.embeddedAssembly;
                }
            }
            return null;
        }
    }
}
