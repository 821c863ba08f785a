/*
 * Strongly typed access to the general ErrorMessages string table of this assembly, with the same
 * lazily created ResourceManager and a static Culture override that falls back to the thread's UI
 * culture when null. This table is separate from CommandLineErrorMessages, even where key names
 * coincide.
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
    internal class ErrorMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorMessages() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded .resources name, or the first string
                    // read fails with MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cyletec.Foundation.Resources.ErrorMessages", typeof(ErrorMessages).Assembly);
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
                // Static and shared by all threads, and independent of the Culture settings of the
                // other resource classes.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// CsvParser formats this text with two arguments, the 1-based line number and the 1-based
        /// character number. The text may therefore use placeholders {0} and {1} only; a higher
        /// index makes string.Format throw FormatException.
        /// </summary>
        internal static string CsvParserEndOfStreamInField {
            get {
                return ResourceManager.GetString("CsvParserEndOfStreamInField", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same key as in CommandLineErrorMessages, but read from this table, so the two texts can
        /// differ.
        /// </summary>
        internal static string HelpOptionMustBeFlagOption {
            get {
                return ResourceManager.GetString("HelpOptionMustBeFlagOption", resourceCulture);
            }
        }
        
        internal static string HelpOptionObsoleted {
            get {
                return ResourceManager.GetString("HelpOptionObsoleted", resourceCulture);
            }
        }
        
        internal static string TextSplitterNotEscapedDoubleQuoteInToken {
            get {
                return ResourceManager.GetString("TextSplitterNotEscapedDoubleQuoteInToken", resourceCulture);
            }
        }
    }
}
