/*
 * Builds help and version text from the attribute metadata of parameter types. Each public entry
 * point checks whether the target type has sub-commands: if it does, the output is a sub-command
 * list; if not, it is a detailed option list. The job-list variants also take a global parameter
 * type, whose options come first, and add a fixed "--job-list <path>" row. Every layout is built
 * in a single StringBuilder in this order: app name and description, a usage line wrapped at 78
 * columns, then rows whose labels are padded to a fixed width and whose descriptions wrap under a
 * hanging indent. Widths are counted in Shift_JIS bytes when the default encoding is Shift_JIS, so
 * wide characters take two columns. The instance has no fields.
 */
namespace Cyletec.Foundation.IO {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using Cyletec.Foundation.Contracts;

	/// <summary>
	/// <see cref="CommandLineParser"/>で引数解析可能なコマンドラインオプションのヘルプ文字列を組み立てます。
	/// </summary>
	public sealed class CommandLineTextMaker {
		#region helper - fields
		
		/// <summary>
		/// ヘルプ文字列の折り返し幅を表します。
		/// </summary>
		private const int HelpLineLength = 78;

		/// <summary>
		/// ヘルプ文字列における各オプションの名称に関する文字列の長さを表します。
		/// </summary>
		private const int HelpElementLabelLength = 26;

		/// <summary>
		/// ヘルプ文字列におけるサブコマンドに関する文字列の長さを表します。
		/// </summary>
		private const int HelpSubCommandLabelLength = 14;

		/// <summary>
		/// オプション行の先頭文字列を表します。
		/// </summary>
		private const string HelpElementLineIndent = "  ";

		/// <summary>
		/// ヘルプ文字列内で使われるスペースを表します。
		/// </summary>
		private const string HelpSpacing = " ";

		/// <summary>
		/// ヘルプ文字列の区切り文字を表します。
		/// </summary>
		private const string HelpLabelSpacing = ": ";
		#endregion

		#region helper - private properties
		/// <summary>
		/// ジョブリスト指定を含むコマンドラインツールのヘルプ文字列を作成します。
		/// </summary>
		/// <param name="globalTargetType">グローバルオプション解析に使うデータのタイプ情報。<see cref="Cyletec.Foundation.Models.CommandLine.GlobalCommandLineParam"/>の派生クラスを渡す必要があります。</param>
		/// <param name="targetType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="appDescription">コマンドプロンプトの説明。</param>
		/// <returns>コマンドラインツールのヘルプ文字列。</returns>
		public static string CreateHelpTextWithJobList(Type globalTargetType, Type targetType, string appName, string appDescription) {
			Ensure.Argument.NotNull(globalTargetType);
			Ensure.Argument.NotNull(targetType);
			CommandLineTextMaker maker = new CommandLineTextMaker();
			// With sub-commands the type's own values are not described; only its options, the
			// sub-command names and a footer are shown.
			if (CommandLineUtility.HasSubCommands(targetType)) {
				// The overload taking the global type is chosen here, so global options and the
				// job-list row are included.
				return maker.CreateSubCommandListText(globalTargetType, targetType, appName, appDescription);
			}
			return maker.CreateHelpDetailText(globalTargetType, targetType, appName, appDescription);
		}

		/// <summary>
		/// コマンドラインツールのヘルプ文字列を作成します。
		/// </summary>
		/// <param name="targetType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="appDescription">コマンドプロンプトの説明。</param>
		/// <returns>コマンドラインツールのヘルプ文字列。</returns>
		public static string CreateHelpText(Type targetType, string appName, string appDescription) {
			Ensure.Argument.NotNull(targetType);
			CommandLineTextMaker maker = new CommandLineTextMaker();
			if (CommandLineUtility.HasSubCommands(targetType)) {
				return maker.CreateSubCommandListText(targetType, appName, appDescription);
			}
			return maker.CreateHelpDetailText(targetType, appName, appDescription);
		}

		/// <summary>
		/// バージョン表記のみの文字列を作成します。
		/// </summary>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="version">バージョン。</param>
		/// <returns>バージョン表記のみの文字列。</returns>
		internal static string CreateVersionText(string appName, string version) {
			StringBuilder builder = new StringBuilder();
			// The result is "name: " followed by the formatted version label and a newline.
			builder.Append(string.Format("{0}{1}", appName, HelpLabelSpacing));
			builder.Append(string.Format(Resources.CommandLineHelpLabels.VersionLabel, version));
			builder.AppendLine();
			return builder.ToString();
		}
		#endregion

		#region helper - private methods

		/// <summary>
		/// サブコマンドリストを作成します。
		/// </summary>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="appDescription">コマンドプロンプトの説明。</param>
		/// <returns>サブコマンドリスト。</returns>
		private string CreateSubCommandListText(Type paramType, string appName, string appDescription) {
			// Sections are separated by blank lines: description, usage, option and sub-command
			// rows, then the footer.
			StringBuilder builder = new StringBuilder();
			BuildHelpAppDescription(builder, appName, appDescription);
			builder.AppendLine();
			BuildSubCommandUsage(paramType, builder, appName);
			builder.AppendLine();
			BuildSubCommandDescriptions(paramType, builder);
			builder.AppendLine();
			BuildSubCommandFooter(builder);
			return builder.ToString();
		}

		/// <summary>
		/// サブコマンドリストを作成します。
		/// </summary>
		/// <param name="globalParamType">グローバルオプション解析に使うデータのタイプ情報。</param>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="appDescription">コマンドプロンプトの説明。</param>
		/// <returns>サブコマンドリスト。</returns>
		private string CreateSubCommandListText(Type globalParamType, Type paramType, string appName, string appDescription) {
			StringBuilder builder = new StringBuilder();
			BuildHelpAppDescription(builder, appName, appDescription);
			builder.AppendLine();
			BuildSubCommandUsage(paramType, builder, appName);
			builder.AppendLine();
			// This overload also lists the global options and the job-list row ahead of the
			// sub-type's own options.
			BuildSubCommandDescriptions(globalParamType, paramType, builder);
			builder.AppendLine();
			BuildSubCommandFooter(builder);
			return builder.ToString();
		}

		/// <summary>
		/// ヘルプ詳細表示を作成します。
		/// </summary>
		/// <param name="globalParamType">グローバルオプション解析に使うデータのタイプ情報。</param>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="appDescription">コマンドプロンプトの説明。</param>
		/// <returns>ヘルプ詳細表示。</returns>
		private string CreateHelpDetailText(Type globalParamType, Type paramType, string appName, string appDescription) {
			StringBuilder builder = new StringBuilder();
			BuildHelpAppDescription(builder, appName, appDescription);
			builder.AppendLine();
			// The usage line places the global options, then the job-list token, then the
			// sub-type's options and values.
			BuildUsage(globalParamType, paramType, builder, appName);
			builder.AppendLine();
			BuildArgDescriptions(globalParamType, paramType, builder);
			return builder.ToString();
		}

		/// <summary>
		/// ヘルプ詳細表示を作成します。
		/// </summary>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		/// <param name="appDescription">コマンドプロンプトの説明。</param>
		/// <returns>ヘルプ詳細表示。</returns>
		private string CreateHelpDetailText(Type paramType, string appName, string appDescription) {
			StringBuilder builder = new StringBuilder();
			BuildHelpAppDescription(builder, appName, appDescription);
			builder.AppendLine();
			BuildUsage(paramType, builder, appName);
			builder.AppendLine();
			BuildArgDescriptions(paramType, builder);
			return builder.ToString();
		}

		/// <summary>
		/// アプリケーションの名称と説明を組み立てます。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="name">アプリケーションの名称。</param>
		/// <param name="description">アプリケーションの説明。</param>
		private void BuildHelpAppDescription(StringBuilder builder,string name, string description) {
			// Continuation lines of the description are indented by the width of "name: ", so they
			// line up under its first character. The modulo keeps the indent below the line width.
			// Example: "tool" gives "tool: ", which is 6 characters, so later lines get 6 spaces
			// and have 72 columns left.
			string NameLabel = name + HelpLabelSpacing;
			builder.Append(NameLabel);
			// The first line is not indented because it continues directly after the name label.
			BuildLines(builder, description, CreateIndentText(NameLabel.Length % HelpLineLength), false);
		}

		/// <summary>
		/// オプションの使い方を作成します。
		/// </summary>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		private void BuildUsage(Type paramType, StringBuilder builder, string appName) {
			string UsageLabel = Resources.CommandLineHelpLabels.Usage + HelpLabelSpacing;
			builder.AppendFormat("{0}{1}", UsageLabel, appName);
			// The label and app name are measured in default-encoding bytes, so under a
			// double-byte code page a localized label counts two columns per wide character.
			// indentText is that many spaces, so continuation lines align under the app name.
			int currentLength = Encoding.Default.GetByteCount(UsageLabel);
			string indentText = string.Format("{0," + currentLength + "}", HelpSpacing);
			int maxLength = HelpLineLength;
			currentLength += Encoding.Default.GetByteCount(appName);
			foreach (CommandLineElement element in CommandLineUtility.EnumerateOptionsAndValues(paramType)) {
				if ((element is ICommandLineOption) && ((ICommandLineOption)element).IsHiddenOption) {
					// 隠しオプションはスキップ。
					continue;
				}
				string text = element.CreateUsageText();
				// A token wraps when it plus one separating space would pass 78 columns. Example:
				// at column 70, "[--verbose]" (11) gives 70+11+1=82, so a new line starts with the
				// indent and the token follows it with no extra space.
				if ((currentLength + text.Length + HelpSpacing.Length) > maxLength) {
					// 折り返しして表示。
					builder.AppendLine();
					builder.Append(indentText);
					currentLength = indentText.Length;
				} else {
					// スペースは少なくとも１つ入れる。
					builder.Append(HelpSpacing);
				}
				builder.Append(text);
				currentLength += text.Length;
			}
			// The usage line always ends with a newline, even when no token was added.
			builder.AppendLine();
		}

		/// <summary>
		/// オプションの使い方を作成します。
		/// </summary>
		/// <param name="globalParamType">グローバルオプション解析に使うデータのタイプ情報。</param>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="appName">コマンドプロンプト名。</param>
		private void BuildUsage(Type globalParamType, Type paramType, StringBuilder builder, string appName) {
			string UsageLabel = Resources.CommandLineHelpLabels.Usage + HelpLabelSpacing;
			builder.AppendFormat("{0}{1}", UsageLabel, appName);
			int currentLength = Encoding.Default.GetByteCount(UsageLabel);
			string indentText = string.Format("{0," + currentLength + "}", HelpSpacing);
			int maxLength = HelpLineLength;
			currentLength += Encoding.Default.GetByteCount(appName);
			// The items are the global options and values, then exactly one synthetic job-list
			// option, then the sub-type's options and values. Concat<object> is used because the
			// job-list item is not treated as a CommandLineElement here.
			foreach (object obj in CommandLineUtility.EnumerateOptionsAndValues(globalParamType).Concat<object>(Enumerable.Repeat(new CommandLineJobListOption(), 1)).Concat(CommandLineUtility.EnumerateOptionsAndValues(paramType))) {
				CommandLineElement element = obj as CommandLineElement;
				ICommandLineOption option = obj as ICommandLineOption;
				if ((option != null) && option.IsHiddenOption) {
					// 隠しオプションはスキップ。
					continue;
				}
				CommandLineJobListOption jobListOption = obj as CommandLineJobListOption;
				// Each item must be either the job-list marker or an element; anything else fails
				// the operation check before text is built.
				Ensure.Operation.True(jobListOption != null || element != null);
				// The job-list token is built here as an optional "[--<LongName>=<path>]"; every
				// other token comes from the element itself.
				string text = jobListOption != null ? string.Format("[--{0}=<path>]", jobListOption.LongName) : element.CreateUsageText();
				if ((currentLength + text.Length + HelpSpacing.Length) > maxLength) {
					// 折り返しして表示。
					builder.AppendLine();
					builder.Append(indentText);
					currentLength = indentText.Length;
				} else {
					// スペースは少なくとも１つ入れる。
					builder.Append(HelpSpacing);
				}
				builder.Append(text);
				currentLength += text.Length;
			}
			builder.AppendLine();
		}

		/// <summary>
		/// サブコマンドの使い方の説明文を作成します。
		/// </summary>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="appName">プロンプト名。</param>
		private void BuildSubCommandUsage(Type paramType, StringBuilder builder, string appName) {
			string UsageLabel = Resources.CommandLineHelpLabels.Usage + HelpLabelSpacing;
			builder.AppendFormat("{0}{1}", UsageLabel, appName);
			int currentLength = Encoding.Default.GetByteCount(UsageLabel);
			string indentText = string.Format("{0," + currentLength + "}", HelpSpacing);
			int maxLength = HelpLineLength;
			currentLength += Encoding.Default.GetByteCount(appName);
			// The sub-command usage shows only these two fixed resource labels after the app name,
			// wrapped by the same rule as option tokens.
			string[] texts = {
								Resources.CommandLineHelpLabels.UsageSubCommandLabel,
								Resources.CommandLineHelpLabels.UsageSubCommandOptionLabel
							};
			foreach (string text in texts) {
				if ((currentLength + text.Length + HelpSpacing.Length) > maxLength) {
					// 折り返しして表示。
					builder.AppendLine();
					builder.Append(indentText);
					currentLength = indentText.Length;
				} else {
					// スペースは少なくとも１つ入れる。
					builder.Append(HelpSpacing);
				}
				builder.Append(text);
				currentLength += text.Length;
			}
			builder.AppendLine();
		}

		/// <summary>
		/// オプションの説明文を作成します。
		/// </summary>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		private void BuildSubCommandDescriptions(Type paramType, StringBuilder builder) {
			// オプションを表示します。
			IEnumerable<CommandLineOption> options = CommandLineUtility.EnumerateOptions(paramType).Where(op => !op.IsHiddenOption);
			// The options header is written only when at least one non-hidden option exists, but
			// the sub-command header below is always written.
			if (options.Any()) {
				// オプションが一つも無い場合は表示しません。
				builder.AppendFormat("{0}:", Resources.CommandLineHelpLabels.UsableOptions);
				builder.AppendLine();
				foreach (CommandLineOption option in options) {
					BuildElementHelpLines(builder, option, HelpElementLabelLength);
				}
			}
			// サブコマンドを表示します。
			builder.AppendLine();
			builder.AppendFormat("{0}:", Resources.CommandLineHelpLabels.UsableSubCommands);
			builder.AppendLine();
			// Sub-command rows use the narrower 14-column label, so their descriptions start at
			// column 17 instead of 29.
			foreach (CommandLineSubCommand subcommand in CommandLineUtility.EnumerateSubCommands(paramType)) {
				BuildElementHelpLines(builder, subcommand, HelpSubCommandLabelLength);
			}
		}

		/// <summary>
		/// オプションの説明文を作成します。
		/// </summary>
		/// <param name="globalParamType">グローバルオプション解析に使うデータのタイプ情報。</param>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		private void BuildSubCommandDescriptions(Type globalParamType, Type paramType, StringBuilder builder) {
			// グローバルオプションを表示します。
			builder.AppendFormat("{0}:", Resources.CommandLineHelpLabels.UsableOptions);
			builder.AppendLine();
			// オプションを表示
			var options = CommandLineUtility.EnumerateOptions(globalParamType).Where(op => !op.IsHiddenOption).ToArray();
			foreach (CommandLineOption option in options) {
				BuildElementHelpLines(builder, option, HelpElementLabelLength);
			}

			// ジョブリスト指定方法の説明を表示します。
			{
				string helpDescription = Resources.CommandLineHelpLabels.HelpJobList;
				// When visible global options exist, the job-list description gets an extra
				// sentence naming them. Example: options "--verbose" and a short-only "-q" give
				// "--verbose, -q".
				if (options.Any()) {
					string terms = string.Empty;
					string signPostTerms = string.Empty;
					foreach (var option in options) {
						// The short name is used only when the long name is null; an empty long
						// name would be used as is.
						terms += signPostTerms + (option.GetLongNameWithPrefix() ?? option.GetShortNameWithPrefix());
						signPostTerms = ", ";
					}
					helpDescription += 
						string.Format(Resources.CommandLineHelpLabels.HelpJobListCanNotSpecify, terms);
				}
				const string jobListOptionName = "job-list";
				// The job-list row is laid out like an element row, but its name is the literal
				// "job-list" here rather than CommandLineJobListOption.LongName as in the usage
				// line.
				string optionLabel = string.Format(HelpElementLabelFormat(HelpElementLabelLength), string.Format("--{0} <path>", jobListOptionName));
				builder.Append(optionLabel);
				// A label wider than its column pushes the description to the next line, which is
				// then fully indented.
				bool shouldLineFeed = ShouldLineFeedForHelpDescription(optionLabel.Length, HelpElementLabelLength);
				if (shouldLineFeed) {
					builder.AppendLine();
				}
				BuildLines(builder, helpDescription, CreateIndentText(HelpElementDescriptionStartIndex(HelpElementLabelLength)), shouldLineFeed);
				// The row order is global options, the job-list row, the sub-type's options, then
				// the sub-commands.
				foreach (var option in CommandLineUtility.EnumerateOptions(paramType).Where(op => !op.IsHiddenOption)) {
					BuildElementHelpLines(builder, option, HelpElementLabelLength);
				}
				builder.AppendLine();
				builder.AppendFormat("{0}:", Resources.CommandLineHelpLabels.UsableSubCommands);
				builder.AppendLine();
				foreach (CommandLineSubCommand subcommand in CommandLineUtility.EnumerateSubCommands(paramType)) {
					BuildElementHelpLines(builder, subcommand, HelpSubCommandLabelLength);
				}
			}
		}

		/// <summary>
		/// 共通の説明文を追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		private void BuildSubCommandFooter(StringBuilder builder) {
			// The footer is formatted with "help" as its argument and wrapped with no indent.
			BuildLines(builder, string.Format(Resources.CommandLineHelpLabels.SubCommandHelpUsage, "help"), string.Empty, false);
		}

		/// <summary>
		/// オプションの説明文を作成します。
		/// </summary>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		private void BuildArgDescriptions(Type paramType, StringBuilder builder) {
			// The header is written when the type declares any options or values; the rows below
			// still skip hidden options and any element without a description.
			if (CommandLineUtility.EnumerateOptionsAndValues(paramType).Any()) {
				builder.AppendFormat("{0}:", Resources.CommandLineHelpLabels.UsableArguments);
				builder.AppendLine();
			}
			foreach (CommandLineOption option in CommandLineUtility.EnumerateOptions(paramType).Where(op => !op.IsHiddenOption)) {
				BuildElementHelpLines(builder, option, HelpElementLabelLength);
			}
			// Value elements are listed after all options and use the same 26-column label width.
			foreach (CommandLineElement element in CommandLineUtility.EnumerateValues(paramType).AllValues) {
				BuildElementHelpLines(builder, element, HelpElementLabelLength);
			}
		}

		/// <summary>
		/// オプションの説明文を作成します。
		/// </summary>
		/// <param name="globalParamType">グローバルオプション解析に使うデータのタイプ情報。</param>
		/// <param name="paramType">オプション解析に使うデータのタイプ情報。</param>
		/// <param name="builder">文字列格納オブジェクト。</param>
		private void BuildArgDescriptions(Type globalParamType, Type paramType, StringBuilder builder) {
			// The job-list row below is always written, so the header is too.
			builder.AppendFormat("{0}:", Resources.CommandLineHelpLabels.UsableArguments);
			builder.AppendLine();
			// グローバルオプションのヘルプを表示
			var options = CommandLineUtility.EnumerateOptions(globalParamType).Where(op => !op.IsHiddenOption).ToArray();
			foreach (CommandLineOption option in options) {
				BuildElementHelpLines(builder, option, HelpElementLabelLength);
			}

			{
				// This job-list row matches the one in BuildSubCommandDescriptions, but it is
				// followed by the sub-type's options and values instead of sub-commands.
				string helpDescription = Resources.CommandLineHelpLabels.HelpJobList;
				if (options.Any()) {
					string terms = string.Empty;
					string signPostTerms = string.Empty;
					foreach (var option in options) {
						terms += signPostTerms + (option.GetLongNameWithPrefix() ?? option.GetShortNameWithPrefix());
						signPostTerms = ", ";
					}
					helpDescription +=
						string.Format(Resources.CommandLineHelpLabels.HelpJobListCanNotSpecify, terms);
				}
				const string jobListOptionName = "job-list";
				string optionLabel = string.Format(HelpElementLabelFormat(HelpElementLabelLength), string.Format("--{0} <path>", jobListOptionName));
				builder.Append(optionLabel);
				bool shouldLineFeed = ShouldLineFeedForHelpDescription(optionLabel.Length, HelpElementLabelLength);
				if (shouldLineFeed) {
					builder.AppendLine();
				}
				BuildLines(builder, helpDescription, CreateIndentText(HelpElementDescriptionStartIndex(HelpElementLabelLength)), shouldLineFeed);
				foreach (var option in CommandLineUtility.EnumerateOptions(paramType).Where(op => !op.IsHiddenOption)) {
					BuildElementHelpLines(builder, option, HelpElementLabelLength);
				}
				foreach (CommandLineElement element in CommandLineUtility.EnumerateValues(paramType).AllValues) {
					BuildElementHelpLines(builder, element, HelpElementLabelLength);
				}
			}
		}

		/// <summary>
		/// オプションの説明文を行データ構成に追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="element">要素のメタデータ。</param>
		/// <param name="helpLabelLength">ヘルプラベルに使うオプション文字列の長さ。</param>
		private void BuildElementHelpLines(StringBuilder builder, CommandLineElement element, int helpLabelLength) {
			// An element with a null or empty description gets no row at all, not even its label.
			string description = element.GetDescription();
			if (string.IsNullOrEmpty(description)) {
				return;
			}

			string optionLabel = string.Format(HelpElementLabelFormat(helpLabelLength), element.CreateHelpLabel());
			builder.Append(optionLabel);
			bool shouldLineFeed = ShouldLineFeedForHelpDescription(optionLabel.Length, helpLabelLength);
			if (shouldLineFeed) {
				builder.AppendLine();
			}
			// The first description line is indented only when the label forced a line feed;
			// otherwise it continues on the label's line.
			BuildLines(builder, description, CreateIndentText(HelpElementDescriptionStartIndex(helpLabelLength)), shouldLineFeed);
		}

		/// <summary>
		/// 字下げしながら、各行を構成に追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="text">追加する文字列。</param>
		/// <param name="indentText">インデント用文字列。</param>
		/// <param name="doIndent1stLine">true:1行目を字下げする。 false:1行目を字下げしない。</param>
		private void BuildLines(StringBuilder builder, string text, string indentText, bool doIndent1stLine) {
			// Under a Shift_JIS default encoding, widths are counted in bytes so double-width
			// characters take two columns; otherwise each UTF-16 char counts as one.
			if (Encoding.Default.CodePage == ShiftJISHelper.ShiftJISCodePage) {
				this.BuildLinesForShiftJIS(builder, text, indentText, doIndent1stLine);
			} else {
				this.BuildLinesForUnicode(builder, text, indentText, doIndent1stLine);
			}
		}

		/// <summary>
		/// 字下げしながら、各行を構成に追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="text">追加する文字列。</param>
		/// <param name="indentText">インデント用文字列。</param>
		/// <param name="doIndent1stLine">true:1行目を字下げする。 false:1行目を字下げしない。</param>
		private void BuildLinesForUnicode(StringBuilder builder, string text, string indentText, bool doIndent1stLine) {
			// Splitting on CR and LF and dropping empty entries removes blank lines, and "\r\n"
			// counts as one break. Each remaining line is wrapped separately, and every line after
			// the first is indented. Text with no lines writes nothing, not even a newline.
			var words = text.Split(new[] { '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
			bool doIndent = words.Length > 0 ? doIndent1stLine : false;
			foreach (var line in words) {
				this.BuildLineForUnicode(builder, line, indentText, doIndent);
				doIndent = true;
			}
		}

		/// <summary>
		/// 字下げしながら、各行を構成に追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="text">追加する文字列。</param>
		/// <param name="indentText">インデント用文字列。</param>
		/// <param name="doIndent1stLine">true:1行目を字下げする。 false:1行目を字下げしない。</param>
		private void BuildLinesForShiftJIS(StringBuilder builder, string text, string indentText, bool doIndent1stLine) {
			var words = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			bool doIndent = words.Length > 0 ? doIndent1stLine : false;
			foreach (var line in words) {
				this.BuildLineForShiftJIS(builder, line, indentText, doIndent);
				doIndent = true;
			}
		}

		/// <summary>
		/// 字下げしながら、行を構成に追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="text">追加する文字列。</param>
		/// <param name="indentText">インデント用文字列。</param>
		/// <param name="doIndent1stLine">true:1行目を字下げする。 false:1行目を字下げしない。</param>
		private void BuildLineForUnicode(StringBuilder builder, string text, string indentText, bool doIndent1stLine) {
			// When the first line is not indented it starts right after a label as wide as
			// indentText, so every line has the same maxLength columns left.
			int maxLength = HelpLineLength - indentText.Length;
			if (doIndent1stLine) {
				builder.Append(indentText);
			}
			// Trailing spaces are trimmed, but runs of inner or leading spaces produce empty
			// words. Each of those emits a space at 670, so the spacing is kept.
			var words = text.TrimEnd(' ').Split(' ');
			int currentLength = 0;
			for (int i = 0; i < words.Length; i++) {
				var word = words[i];
				// A word longer than the available width is hard-split. Example: with maxLength
				// 49, column 10 and a 100-character word, a space goes in (11), a 38-character
				// chunk fills the line, then the rest goes out as 49 and 13 on new lines.
				if (word.Length > maxLength) {
					// The separating space before a split word is written only if it still fits on
					// the current line.
					if (0 < currentLength && currentLength + HelpSpacing.Length <= maxLength) {
						builder.Append(HelpSpacing);
						currentLength += HelpSpacing.Length;
					}
					for (int index = 0; index < word.Length; ) {
						if (currentLength >= maxLength) {
							builder.AppendLine();
							builder.Append(indentText);
							currentLength = 0;
						}
						string appendWord = word.Substring(index, Math.Min(maxLength - currentLength, (word.Length - index)));
						builder.Append(appendWord);
						index += appendWord.Length;
						currentLength += appendWord.Length;
					}
				} else {
					// An ordinary word wraps to a new line when it would not fit; the separator
					// counts only when the word is not at the start of a line.
					if ((currentLength + (currentLength > 0 ? HelpSpacing.Length : 0) + word.Length) > maxLength) {
						builder.AppendLine();
						builder.Append(indentText);
						currentLength = 0;
					}
					if (currentLength > 0 || word.Length == 0) {
						builder.Append(HelpSpacing);
						currentLength += HelpSpacing.Length;
					}
					builder.Append(word);
					currentLength += word.Length;
				}
			}
			// Every source line ends with a newline, so the builder is positioned at a line start
			// afterwards.
			builder.AppendLine();
		}

		/// <summary>
		/// 字下げしながら、行を構成に追加します。
		/// </summary>
		/// <param name="builder">文字列格納オブジェクト。</param>
		/// <param name="text">追加する文字列。</param>
		/// <param name="indentText">インデント用文字列。</param>
		/// <param name="doIndent1stLine">true:1行目を字下げする。 false:1行目を字下げしない。</param>
		private void BuildLineForShiftJIS(StringBuilder builder, string text, string indentText, bool doIndent1stLine) {
			int maxLength = HelpLineLength - indentText.Length;
			if (doIndent1stLine) {
				builder.Append(indentText);
			}
			var words = text.TrimEnd(' ').Split(' ');
			int currentLength = 0;
			for (int i = 0; i < words.Length; i++) {
				var word = words[i];
				int byteCount = ShiftJISHelper.GetByteCount(word);
				// Any word containing double-byte characters (byte count differs from char count)
				// also takes the splitting path. This lets Japanese text without spaces break
				// between characters.
				if ((byteCount > maxLength) || (byteCount != word.Length)) {
					if (0 < currentLength && currentLength + HelpSpacing.Length <= maxLength) {
						builder.Append(HelpSpacing);
						currentLength += HelpSpacing.Length;
					}
					for (int index = 0; index < word.Length; ) {
						if (currentLength >= maxLength) {
							builder.AppendLine();
							builder.Append(indentText);
							currentLength = 0;
						}
						// The returned value is used as a character count for Substring. When it
						// is 0, nothing is appended this round; the line is broken and the next
						// pass retries from a fresh line.
						int byteLength = ShiftJISHelper.GetLengthFromShiftJISBytes(word, index, maxLength - currentLength);
						if (0 == byteLength) {
							builder.AppendLine();
							builder.Append(indentText);
							currentLength = 0;
						} else {
							string appendWord = word.Substring(index, byteLength);
							builder.Append(appendWord);
							index += appendWord.Length;
							// The column advances by the chunk's byte count, not its character
							// count, so wide characters use two columns.
							currentLength += ShiftJISHelper.GetByteCount(appendWord);
						}
					}
				} else {
					if ((currentLength + (currentLength > 0 ? HelpSpacing.Length : 0) + byteCount) > maxLength) {
						builder.AppendLine();
						builder.Append(indentText);
						currentLength = 0;
					}
					if (currentLength > 0 || byteCount == 0) {
						builder.Append(HelpSpacing);
						currentLength += HelpSpacing.Length;
					}
					builder.Append(word);
					currentLength += byteCount;
				}
			}
			builder.AppendLine();
		}

		/// <summary>
		/// オプションの説明文を折り返すか否か。
		/// </summary>
		/// <param name="optionNameslength">オプションに使う文字列の長さ。</param>
		/// <param name="helpLabelLength">ヘルプラベルに使うオプション文字列の長さ。</param>
		/// <returns>true:折り返す。false:折り返さない。</returns>
		private bool ShouldLineFeedForHelpDescription(int optionNameslength, int helpLabelLength) {
			// Example for sub-commands with width 14: the start index is 17. A 15-character name
			// formats to 2+15+1=18, which is more than 17, so it needs a line feed; a 14-character
			// name gives 17 and does not.
			return optionNameslength > HelpElementDescriptionStartIndex(helpLabelLength);
		}

		/// <summary>
		/// 文字列長分の字下げ文字列を作ります。
		/// </summary>
		/// <param name="length">字下げ文字数。</param>
		/// <returns>字下げ文字列。</returns>
		private string CreateIndentText(int length) {
			// Right-aligning a single space in a field of the given width yields that many spaces;
			// a width of 0 still yields one space.
			return string.Format("{0," + length + "}", HelpSpacing);
		}
		#endregion

		#region helper - private lambda expression methods

		/// <summary>
		/// オプション説明用のラベルを表示する際の、説明文の最初の文字位置を返します。
		/// </summary>
		private static readonly Func<int, int> HelpElementDescriptionStartIndex =
			(helpLabelLength) => {
				// The label width, plus the two-space line indent and one separating space: 26
				// gives 29, and 14 gives 17.
				return ((helpLabelLength) + HelpElementLineIndent.Length + HelpSpacing.Length);
			};

		/// <summary>
		/// ヘルプ表示用のフォーマット文字列を取得します。
		/// </summary>
		private static readonly Func<int, string> HelpElementLabelFormat =
			(helpLabelLength) => {
				// The negative alignment left-justifies the label and pads it to the width.
				// Example: 26 gives "  {0, -26} ", which is always at least 29 characters.
				return "  {0, " + -helpLabelLength + "} ";
			};
		#endregion
	}
}
