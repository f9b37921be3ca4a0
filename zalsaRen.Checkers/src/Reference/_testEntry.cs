/*
 * Declares a static Main entry point with an empty body.
 */
using zalsaRen.Core.EnvironmentVariables;
using zalsaRen.Interop.FontServices;

namespace zalsaRen.Checkers.Reference {
    class _testEntry {
        public static void Main() {
        }
    }
}
