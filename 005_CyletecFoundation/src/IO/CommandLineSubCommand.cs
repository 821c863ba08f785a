/*
 * Wraps a property marked with CommandLineSubCommandAttribute as a sub-command element. Its label
 * is the attribute's name, and it adds no usage token of its own. It supplies the object that
 * parsed sub-options are written into: the property's current value if that is not null, otherwise
 * a new instance of the property type. CreateParamInstance stores that object, which makes
 * IsSpecified true, and SetValueToProperty later writes it back to a parent. The WithJobList pair
 * instead returns the object to the caller and takes it back as an argument.
 */
namespace Cyletec.Foundation.IO {
	using System;
	using System.Reflection;
	using Cyletec.Foundation.Contracts;

	/// <summary>
	/// サブコマンドのコマンドライン引数情報を作成します。
	/// </summary>
	internal class CommandLineSubCommand : CommandLineElement {
		internal static readonly string UsageSubCommand = "<subcommand>";
		internal static readonly string UsageOption = "[option]";

		/// <summary>
		/// Null until CreateParamInstance runs; a non-null value is what IsSpecified reports as the
		/// sub-command having been chosen.
		/// </summary>
		private object paramObject;


		/// <summary>
		/// <see cref="CommandLineSubCommand"/>クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="propertyInfo">変換元のプロパティ情報。この値は必須です。</param>
		public CommandLineSubCommand(PropertyInfo propertyInfo) : base(propertyInfo) {
		}
		#region protected - virtual methods

		/// <summary>
		/// 要素名を取得します。
		/// </summary>
		public override string Name {
			// The name comes from the attribute, not from the property's own name.
			get { return this.Attribute.Name; }
		}

		/// <summary>
		/// 要素の属性情報を取得します。
		/// </summary>
		private CommandLineSubCommandAttribute Attribute {
			// The cast throws InvalidCastException if the base attribute is any other attribute
			// type; IsSupportedProperty is the check that selects properties carrying this
			// attribute.
			get { return (CommandLineSubCommandAttribute)base.Attribute; }
		}
		#endregion


		#region public

		/// <summary>
		/// 指定されたプロパティがコマンドプロンプトのサブパラメータ設定に送られるものか否か。
		/// </summary>
		/// <param name="propertyInfo">コマンドラインオプションのメタデータ。この値は必須です。</param>
		/// <returns>true:サブパラメータ設定に送られる。 false:サブパラメータ設定ではない。</returns>
		public static bool IsSupportedProperty(PropertyInfo propertyInfo) {
			var attribute = propertyInfo.GetCustomAttribute<CommandLineSubCommandAttribute>();
			return (attribute != null);
		}

		/// <summary>
		/// 使い方表示用の文字列を作成します。
		/// </summary>
		/// <returns>使い方表示用の文字列。</returns>
		public override string CreateUsageText() {
			// An empty string means a sub-command adds nothing to an option usage line;
			// CommandLineTextMaker.BuildSubCommandUsage writes fixed sub-command labels instead.
			return string.Empty;
		}

		/// <summary>
		/// ヘルプ表示用の文字列を作成します。
		/// </summary>
		/// <returns>ヘルプ表示用の文字列。</returns>
		public override string CreateHelpLabel() {
			// Unlike value elements, the help label is the bare name with no angle brackets.
			return Name;
		}

		/// <summary>
		/// サブコマンドが指定されいてるかどうか
		/// </summary>
		public bool IsSpecified {
			get {
				return this.paramObject != null;
			}
		}
		
		/// <summary>
		/// サブパラメータを追加します。
		/// </summary>
		/// <param name="parentParam">コマンドラインパラメータのインスタンス。この値は必須です。</param>
		public object CreateParamInstance(object parentParam) {
			Ensure.Argument.NotNull(parentParam);
			// Requires that no object has been stored yet, so a second call on the same element
			// fails instead of replacing the first object.
			Ensure.Argument.Null(this.paramObject);
			object subparam = this.PropertyInfo.GetValue(parentParam) ;
			try {
				// Reusing a non-null property value keeps whatever the parent already holds there.
				// Otherwise Activator needs a public parameterless constructor, and any failure,
				// including one thrown by that constructor, becomes an
				// InvalidCommandLineArgsException naming the sub-command.
				this.paramObject = subparam ?? Activator.CreateInstance(this.PropertyInfo.PropertyType);
			}
			catch {
				throw new InvalidCommandLineArgsException(this.Name, string.Format(Resources.CommandLineErrorMessages.SubCommandParamCreateFailed, this.PropertyInfo.Name));
			}
			return this.paramObject;
		}

        public object CreateParamInstanceWithJobList(object parentParam)
        {
            Ensure.Argument.NotNull(parentParam);
            Ensure.Argument.Null(this.paramObject);
            // Unlike CreateParamInstance, this does not store the result. So IsSpecified stays
            // false, and the caller must pass the object to SetValueToPropertyWithJobList.
            object subparam = this.PropertyInfo.GetValue(parentParam);
            try
            {
                // Same fallback and error mapping as CreateParamInstance, but the object is only
                // returned and never stored.
                return  subparam ?? Activator.CreateInstance(this.PropertyInfo.PropertyType);
            }
            catch
            {
                throw new InvalidCommandLineArgsException(this.Name, string.Format(Resources.CommandLineErrorMessages.SubCommandParamCreateFailed, this.PropertyInfo.Name));
            }
         
        }

		/// <summary>
		/// 引数値を反映したオブジェクトを取得します。
		/// </summary>
		/// <param name="target">反映する親パラメータ。</param>
		public void SetValueToProperty(object target) {
			Ensure.Argument.NotNull(target);
			// If CreateParamInstance was never called, paramObject is null and the property is set
			// to null.
			this.PropertyInfo.SetValue(target, this.paramObject);
		}

        public void  SetValueToPropertyWithJobList(object target, object subcommandObject) {
            Ensure.Argument.NotNull(target);
            // The object passed in, typically the one returned by CreateParamInstanceWithJobList,
            // is written as is; IsSpecified is not affected.
            this.PropertyInfo.SetValue(target, subcommandObject);
        }
		#endregion
	}
}
