// Stand-in for the .NET Framework 2.0 regasm.exe, which Mono lacks (there is no COM here).
// Called as: regasm "<dll>" /tlb:"<tlb>" [/unregister] /silent
// A missing assembly file is an error (exit code 100, no type library); registering writes the
// type library file named by /tlb:; unregistering writes nothing.
using System;
using System.IO;

namespace DRAVEVIO.DTM500.Stubs
{
    internal static class Program
    {
        private const string TLB_OPTION = "/tlb:";

        private static int Main(string[] args)
        {
            // The assembly comes first; on Linux its path starts with '/' like the options.
            string assembly = args.Length > 0 ? args[0] : null, typeLibrary = null;
            bool unregister = false;

            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith(TLB_OPTION, StringComparison.OrdinalIgnoreCase))
                    typeLibrary = args[i].Substring(TLB_OPTION.Length);
                else if (args[i].Equals("/unregister", StringComparison.OrdinalIgnoreCase))
                    unregister = true;
            }

            if (assembly == null || !File.Exists(assembly))
            {
                Console.Error.WriteLine("RegAsm : error RA0000 : Unable to locate input assembly '" + assembly + "'");
                return 100;
            }

            if (!unregister && typeLibrary != null)
                File.WriteAllText(typeLibrary, "Type library exported from " + assembly + Environment.NewLine);

            return 0;
        }
    }
}
