using zalsaRen.Core.Platform;

namespace zalsaRen.Graphics.Shell
{
    /// <summary>
    /// Exports some common environment variables for the shell
    /// </summary>
    static class Environment
    {
        public static GraphicsSetting SettingFile = GraphicsSetting.Default;
        /// <summary>
        /// Index 0 holds the current language; both arrays are filled in parallel by the shell's
        /// load screen.
        /// </summary>
        public static string[] SupportedLanguages;
        public static string[] SupportedLanguageIDs;
        public static ComponentCollection LoadedComponents;
    }
}
