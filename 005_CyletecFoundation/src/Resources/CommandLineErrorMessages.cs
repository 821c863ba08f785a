/*
 * Strongly typed access to the CommandLineErrorMessages string table embedded in this assembly.
 * Each string property reads the entry whose key matches its name through one lazily created
 * ResourceManager, passing the shared Culture override. When that override is null, the lookup
 * follows the current thread's UI culture, so the same code serves every localized satellite.
 * Nothing is cached per property, so a change to Culture affects every later read.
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
    internal class CommandLineErrorMessages {
        
        /// <summary>
        /// Created on the first read of ResourceManager and then shared by every property of this
        /// class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null unless Culture is set; a null culture makes GetString use the calling
        /// thread's CurrentUICulture at each lookup.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// No member reads instance state, so an instance adds nothing to the lookups; everything
        /// goes through the static members.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommandLineErrorMessages() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built on first use rather than up front, so a class whose strings are never read
                // never touches the embedded resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is the namespace plus the class name and must match the
                    // embedded .resources name. From it, culture-specific satellites of this
                    // assembly are found, with fallback to the neutral table.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cyletec.Foundation.Resources.CommandLineErrorMessages", typeof(CommandLineErrorMessages).Assembly);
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
                // Affects every property of this class at once, since they all pass
                // resourceCulture. Because the field is static, a value set on one thread applies
                // to lookups on all threads. It does not change the thread's own culture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// The key literal, not the property name, decides the lookup. Changing the literal without
        /// renaming the .resx entry makes the property return null.
        /// </summary>
        internal static string ArgAttributeDuplicated {
            get {
                return ResourceManager.GetString("ArgAttributeDuplicated", resourceCulture);
            }
        }
        
        internal static string ArgAttributeMustHasDescription {
            get {
                return ResourceManager.GetString("ArgAttributeMustHasDescription", resourceCulture);
            }
        }
        
        internal static string ArgFileNotFound {
            get {
                return ResourceManager.GetString("ArgFileNotFound", resourceCulture);
            }
        }
        
        internal static string ArgFileOptionPropertyTypeMustBeString {
            get {
                return ResourceManager.GetString("ArgFileOptionPropertyTypeMustBeString", resourceCulture);
            }
        }
        
        internal static string ArgMustNotEmptyJobListFile {
            get {
                return ResourceManager.GetString("ArgMustNotEmptyJobListFile", resourceCulture);
            }
        }
        
        internal static string ArgMustNotHasLineFeedsInCommandArgFile {
            get {
                return ResourceManager.GetString("ArgMustNotHasLineFeedsInCommandArgFile", resourceCulture);
            }
        }
        
        internal static string ArgMustNotHasLineFeedsInJobListFile {
            get {
                return ResourceManager.GetString("ArgMustNotHasLineFeedsInJobListFile", resourceCulture);
            }
        }
        
        internal static string ConverterNeedString {
            get {
                return ResourceManager.GetString("ConverterNeedString", resourceCulture);
            }
        }
        
        /// <summary>
        /// When the chosen culture's satellite lacks this key, ResourceManager falls back through
        /// parent cultures to the neutral table before giving up.
        /// </summary>
        internal static string ConverterNotFound {
            get {
                return ResourceManager.GetString("ConverterNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is returned as stored; any placeholders in it are filled by callers with
        /// string.Format, not here.
        /// </summary>
        internal static string ConvertFailed {
            get {
                return ResourceManager.GetString("ConvertFailed", resourceCulture);
            }
        }
        
        internal static string DescriptionConverterInvalidType {
            get {
                return ResourceManager.GetString("DescriptionConverterInvalidType", resourceCulture);
            }
        }
        
        internal static string FailedToCommandLineArgFile {
            get {
                return ResourceManager.GetString("FailedToCommandLineArgFile", resourceCulture);
            }
        }
        
        internal static string GlobalOptionInJobList {
            get {
                return ResourceManager.GetString("GlobalOptionInJobList", resourceCulture);
            }
        }
        
        /// <summary>
        /// HelpOptionMustBeFlagOption and HelpOptionObsoleted also exist in ErrorMessages. The two
        /// come from separate resource tables, so editing one leaves the other's text unchanged.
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
        
        internal static string HelpUsage {
            get {
                return ResourceManager.GetString("HelpUsage", resourceCulture);
            }
        }
        
        internal static string JobListFileNotFound {
            get {
                return ResourceManager.GetString("JobListFileNotFound", resourceCulture);
            }
        }
        
        internal static string OptionArgDuplicated {
            get {
                return ResourceManager.GetString("OptionArgDuplicated", resourceCulture);
            }
        }
        
        internal static string OptionHasValue {
            get {
                return ResourceManager.GetString("OptionHasValue", resourceCulture);
            }
        }
        
        internal static string OptionNameReserved {
            get {
                return ResourceManager.GetString("OptionNameReserved", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString throws InvalidOperationException if the entry under this key is not a string,
        /// so the .resx entry must stay a string resource.
        /// </summary>
        internal static string OptionValueRequired {
            get {
                return ResourceManager.GetString("OptionValueRequired", resourceCulture);
            }
        }
        
        internal static string PropertyNeedAccessors {
            get {
                return ResourceManager.GetString("PropertyNeedAccessors", resourceCulture);
            }
        }
        
        internal static string SubCommandArgDuplicated {
            get {
                return ResourceManager.GetString("SubCommandArgDuplicated", resourceCulture);
            }
        }
        
        internal static string SubCommandMultilayered {
            get {
                return ResourceManager.GetString("SubCommandMultilayered", resourceCulture);
            }
        }
        
        internal static string SubCommandMustBeUsed {
            get {
                return ResourceManager.GetString("SubCommandMustBeUsed", resourceCulture);
            }
        }
        
        internal static string SubCommandNameReserved {
            get {
                return ResourceManager.GetString("SubCommandNameReserved", resourceCulture);
            }
        }
        
        internal static string SubCommandParamCreateFailed {
            get {
                return ResourceManager.GetString("SubCommandParamCreateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read again on every access, so two reads with a Culture change between them can return
        /// different languages.
        /// </summary>
        internal static string UnknownArg {
            get {
                return ResourceManager.GetString("UnknownArg", resourceCulture);
            }
        }
        
        internal static string UnknownOption {
            get {
                return ResourceManager.GetString("UnknownOption", resourceCulture);
            }
        }
        
        internal static string UnsettableValue {
            get {
                return ResourceManager.GetString("UnsettableValue", resourceCulture);
            }
        }
        
        internal static string ValueAttributeNeedRequired {
            get {
                return ResourceManager.GetString("ValueAttributeNeedRequired", resourceCulture);
            }
        }
        
        internal static string ValueIndexInsufficient {
            get {
                return ResourceManager.GetString("ValueIndexInsufficient", resourceCulture);
            }
        }
        
        internal static string ValueIndexInvalid {
            get {
                return ResourceManager.GetString("ValueIndexInvalid", resourceCulture);
            }
        }
        
        internal static string ValuesArgDuplicated {
            get {
                return ResourceManager.GetString("ValuesArgDuplicated", resourceCulture);
            }
        }
        
        internal static string ValuesAttributeCountMaxInvalid {
            get {
                return ResourceManager.GetString("ValuesAttributeCountMaxInvalid", resourceCulture);
            }
        }
        
        internal static string ValuesAttributeCountMinInvalid {
            get {
                return ResourceManager.GetString("ValuesAttributeCountMinInvalid", resourceCulture);
            }
        }
        
        internal static string ValuesCountTooMany {
            get {
                return ResourceManager.GetString("ValuesCountTooMany", resourceCulture);
            }
        }
        
        internal static string ValuesNotRequired {
            get {
                return ResourceManager.GetString("ValuesNotRequired", resourceCulture);
            }
        }
        
        internal static string ValuesRequired {
            get {
                return ResourceManager.GetString("ValuesRequired", resourceCulture);
            }
        }
        
        internal static string VariadicCountInvalid {
            get {
                return ResourceManager.GetString("VariadicCountInvalid", resourceCulture);
            }
        }
        
        internal static string VariadicCountTooFew {
            get {
                return ResourceManager.GetString("VariadicCountTooFew", resourceCulture);
            }
        }
        
        internal static string VariadicCountTooMany {
            get {
                return ResourceManager.GetString("VariadicCountTooMany", resourceCulture);
            }
        }
    }
}
