/*
 * Collects the positional values for a property marked with CommandLineValuesAttribute and checks
 * their count against CountMin and CountMax. It can pass each value through a converter method
 * found on the property's declaring type before the values are written to a target. The
 * constructor rejects bad bounds as InvalidOperationException; a wrong number of user values
 * surfaces later from SetValueToProperty as InvalidCommandLineArgsException. PushState and
 * PopState let a caller record how many values exist and later drop any added since then.
 */
namespace Cyletec.Foundation.IO {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using Cyletec.Foundation.Contracts;

	/// <summary>
	/// 値引数のコマンドライン引数情報を作成します。
	/// </summary>
	internal sealed class CommandLineVariadic : CommandLineElement {
		internal const string ElementName = "values";

		private readonly MethodInfo converter;
		private readonly List<string> values = new List<string>();
		private Stack<int> states = new Stack<int>();


		/// <summary>
		/// <see cref="CommandLineVariadic"/>クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="propertyInfo">変換元のプロパティ情報。この値は必須です。</param>
		public CommandLineVariadic(PropertyInfo propertyInfo) : base(propertyInfo) {
			// The bounds must satisfy CountMin ≥ 0, CountMax ≥ CountMin and CountMax ≠ 0. Example:
			// Min 0 and Max 0 pass the first two checks but fail the third.
			if (this.Attribute.CountMin < 0) {
				throw new InvalidOperationException(string.Format(Resources.CommandLineErrorMessages.ValuesAttributeCountMinInvalid, this.PropertyInfo.Name));
			}
			if (this.Attribute.CountMax < this.Attribute.CountMin) {
				throw new InvalidOperationException(string.Format(Resources.CommandLineErrorMessages.ValuesAttributeCountMaxInvalid, this.PropertyInfo.Name, "CountMin"));
			}
			if (0 == this.Attribute.CountMax) {
				throw new InvalidOperationException(string.Format(Resources.CommandLineErrorMessages.ValuesAttributeCountMaxInvalid, this.PropertyInfo.Name, 1));
			}
			if (!string.IsNullOrWhiteSpace(this.Attribute.ConverterName)) {
				// The converter is looked up by name only when one is given, and only once, at
				// construction; a whitespace-only name means values stay raw strings.
				this.converter = CommandLineUtility.GetValueConverterMethod(propertyInfo.DeclaringType, this.Attribute.ConverterName);
			}
		}


		#region protected - virtual methods

		/// <summary>
		/// 要素の属性情報を取得します。
		/// </summary>
		private CommandLineValuesAttribute Attribute {
			get { return (CommandLineValuesAttribute)base.Attribute; }
		}

		/// <summary>
		/// 要素名を取得します。
		/// </summary>
		public override string Name {
			get {
				return this.GetValueName();
			}
		}

		/// <summary>
		/// 必須か否か
		/// </summary>
		public bool IsRequired {
			get {
				// Only a CountMin above zero makes the values required; this drives the brackets
				// in CreateUsageText.
				return (this.Attribute.CountMin > 0);
			}
		}
		#endregion


		#region public

		/// <summary>
		/// 指定されたプロパティがコマンド引数値設定に送られるものか否か。
		/// </summary>
		/// <param name="propertyInfo">コマンドラインオプションのメタデータ。この値は必須です。</param>
		/// <returns>true:引数値設定に送られる。 false:引数値設定ではない。</returns>
		public static bool IsSupportedProperty(PropertyInfo propertyInfo) {
			CommandLineValuesAttribute attribute = propertyInfo.GetCustomAttribute<CommandLineValuesAttribute>();
			return (attribute != null);
		}

		/// <summary>
		/// 使い方表示用の文字列を作成します。
		/// </summary>
		/// <returns>使い方表示用の文字列。</returns>
		public override string CreateUsageText() {
			string valueString = CreateHelpLabel();
			if (!this.IsRequired) {
				// Optional values are wrapped in square brackets in the usage line, e.g. CountMin
				// 0 turns "<values>" into "[<values>]".
				return string.Format("[{0}]", valueString);
			}
			return valueString;
		}

		/// <summary>
		/// ヘルプ表示用の文字列を作成します。
		/// </summary>
		/// <returns>ヘルプ表示用の文字列。</returns>
		public override string CreateHelpLabel() {
			string valueString = string.Format("<{0}>", GetValueName());
			// When CanHaveValues holds, the base class's HelpMultiValuesPostfix is appended after
			// the angle-bracketed name.
			if (this.CanHaveValues) {
				return valueString + HelpMultiValuesPostfix;
			}

			return valueString;
		}

		/// <summary>
		/// 値の名称を指定してもらうための文字列を取得します。
		/// </summary>
		/// <returns>値の名称を指定してもらうための文字列。</returns>
		public override string GetValueName() {
			// A null, empty or whitespace-only ValueName falls back to "values".
			if (!string.IsNullOrWhiteSpace(this.Attribute.ValueName)) {
				return this.Attribute.ValueName;
			}
			return ElementName;
		}

		/// <summary>
		/// 解析引数の値を追加します。
		/// </summary>
		/// <param name="value">追加する値。この値は必須です。</param>
		public void AddValue(string value) {
			Ensure.Argument.NotNull(value);
			this.values.Add(value);
		}

		/// <summary>
		/// 解析した値を指定されたターゲットのプロパティを反映します。
		/// </summary>
		/// <param name="target">変更対象のオブジェクト。この値は必須です。</param>
		public void SetValueToProperty(object target) {
			Ensure.Argument.NotNull(target);
			List<object> list = new List<object>();

			// Example with Min 1 and Max 3: 0 values raise the too-few error and 4 values raise
			// the too-many error. When Min equals Max, e.g. both 2, any other count raises the
			// single exact-count error.
			if (this.values.Count < this.Attribute.CountMin || this.Attribute.CountMax < this.values.Count) {
				if (this.Attribute.CountMin == this.Attribute.CountMax) {
					throw new InvalidCommandLineArgsException(this.Name, string.Format(Resources.CommandLineErrorMessages.VariadicCountInvalid, this.Name, this.Attribute.CountMax));
				}
				if (this.values.Count < this.Attribute.CountMin) {
					throw new InvalidCommandLineArgsException(this.Name, string.Format(Resources.CommandLineErrorMessages.VariadicCountTooFew, this.Name, this.Attribute.CountMin));
				}
				throw new InvalidCommandLineArgsException(this.Name, string.Format(Resources.CommandLineErrorMessages.VariadicCountTooMany, this.Name, this.Attribute.CountMax));
			}

			if (this.converter == null) {
				list.AddRange(this.values);
			} else {
				list.AddRange(this.ConvertValues(target));
			}
			// With no values the property is not set at all and keeps the value it already had.
			if (list.Any()) {
				SetValuesToProperty(target, list);
			}
		}

		/// <summary>
		/// 値が指定されているデータを変換する
		/// </summary>
		/// <param name="target">コマンドラインオプション情報</param>
		/// <returns>値</returns>
		private List<object> ConvertValues(object target)
		{
			List<object> list = new List<object>();
			try
			{
				foreach (string text in this.values)
				{
					// The converter is invoked on the target with the raw text and the element
					// name. Reflection wraps exceptions thrown inside it, so the inner exception's
					// message is reported when there is one.
					list.Add(this.converter.Invoke(target, new object[] { text, this.Name }));
				}
			}
			catch (Exception ex)
			{
				throw new InvalidCommandLineArgsException(this.Name, string.Format(Resources.CommandLineErrorMessages.ConvertFailed, (ex.InnerException ?? ex).Message));
			}
			return list;
		}

		/// <summary>
		/// ステートを記憶します。
		/// </summary>
		public void PushState() {
			// Records the current value count so that a later PopState can return to it; calls
			// nest like a stack.
			this.states.Push(this.values.Count);
		}

		/// <summary>
		/// ステートを復元します。
		/// </summary>
		public void PopState() {
			// Removes every value added since the matching PushState. Example: with 2 values, a
			// push, then 3 adds, indices 2 to 4 are removed. Calling this with an empty stack
			// throws from Peek.
			this.values.RemoveRange(this.states.Peek(), this.values.Count - this.states.Peek());
			this.states.Pop();
		}
		#endregion
	}
}
