using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;


namespace FindSystem.Properties
{
    /// <summary>
    /// Settingsクラス
    /// </summary>
    [CompilerGenerated()]
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings :
        global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Settingsクラスdefaultインスタンス
        /// </summary>
        private static Settings defaultInstance =
            ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(
                                new Settings())));

        /// <summary>
        /// Settingsクラスdefaultプロパティ
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
