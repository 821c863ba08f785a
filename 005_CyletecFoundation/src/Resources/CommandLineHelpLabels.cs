/*
 * Strongly typed access to the CommandLineHelpLabels string table embedded in this assembly. Each
 * property reads the entry whose key equals its name through a single lazily created
 * ResourceManager and this class's own Culture override. The override is separate from the ones in
 * CommandLineErrorMessages and ErrorMessages, so localizing all three takes three settings. When
 * the override is null, lookups follow the current thread's UI culture.
 */
namespace Cyletec.Foundation.Resources {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを検索するためのキー付きのローカライズされた文字列テーブル。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を再実行するか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CommandLineHelpLabels {
        
        /// <summary>
        /// Filled on the first read of ResourceManager and reused for every later lookup in this
        /// class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until Culture is set; while null, GetString resolves the culture from the calling
        /// thread's CurrentUICulture on each call.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommandLineHelpLabels() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the name of the embedded .resources for this class.
                    // A mismatch surfaces as MissingManifestResourceException on the first lookup,
                    // not here.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cyletec.Foundation.Resources.CommandLineHelpLabels", typeof(CommandLineHelpLabels).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Static, so a value set here applies to every thread reading these labels.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// A key missing from the table, after culture fallback, makes the property return null
        /// rather than throw.
        /// </summary>
        internal static string HelpJobList {
            get {
                return ResourceManager.GetString("HelpJobList", resourceCulture);
            }
        }
        
        internal static string HelpJobListCanNotSpecify {
            get {
                return ResourceManager.GetString("HelpJobListCanNotSpecify", resourceCulture);
            }
        }
        
        internal static string SubCommandHelpUsage {
            get {
                return ResourceManager.GetString("SubCommandHelpUsage", resourceCulture);
            }
        }
        
        internal static string UsableArguments {
            get {
                return ResourceManager.GetString("UsableArguments", resourceCulture);
            }
        }
        
        internal static string UsableOptions {
            get {
                return ResourceManager.GetString("UsableOptions", resourceCulture);
            }
        }
        
        internal static string UsableSubCommands {
            get {
                return ResourceManager.GetString("UsableSubCommands", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is returned as stored; any placeholders in it are filled by the caller, not by
        /// this class.
        /// </summary>
        internal static string Usage {
            get {
                return ResourceManager.GetString("Usage", resourceCulture);
            }
        }
        
        internal static string UsageSubCommandLabel {
            get {
                return ResourceManager.GetString("UsageSubCommandLabel", resourceCulture);
            }
        }
        
        internal static string UsageSubCommandOptionLabel {
            get {
                return ResourceManager.GetString("UsageSubCommandOptionLabel", resourceCulture);
            }
        }
        
        internal static string VersionLabel {
            get {
                return ResourceManager.GetString("VersionLabel", resourceCulture);
            }
        }
    }
}
