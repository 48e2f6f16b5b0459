using DRAVEVIO.DTM500.Library;

namespace DRAVEVIO.DTM500.Example
{
    /// <summary>
    /// Does the installer's part: runs the patch update from the current folder, which holds the
    /// patch list, and exits with its result.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            return new DTGSetupHelper().RunDTM500Patch() ? 0 : 1;
        }
    }
}
