using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cyletec.Foundation.Contracts;
using Cyletec.Foundation.Resources;
using Cyletec.Foundation.Text;

namespace Cyletec.Foundation
{
    /// <summary>
    /// コマンドライン引数の文字列を、任意のクラスに解析します。
    /// </summary>
    /// <typeparam name="TParamObject">コマンドライン引数の定義メタとするクラス。</typeparam>
    [Obsolete("廃止予定です。Cyletec.Foundation.IO 名前空間の CommandLineParser クラスに乗り換えてください。")]
    public class CommandLineParser<TParamObject>
        where TParamObject : class
    {
        #region Constant(s)
        /// <summary>
        /// ヘルプ表示で コマンドラインオプションの出力列の開始文字数を表します。
        /// </summary>
        private static readonly int HelpElementDescriptionStartIndex =
            HelpElementLabelLength + HelpElementLineIndent.Length + HelpSpacing.Length;
        /// <summary>
        /// ヘルプ表示で コマンドラインオプションの要素ラベルのフォーマットの文字列を表します。
        /// </summary>
        private static readonly string HelpElementLabelFormat = "  {0, " + -HelpElementLabelLength + "} ";

        /// <summary>
        /// 引数の区切り文字を表します。
        /// </summary>
        private const char ArgSeparator = ' ';
        /// <summary>
        /// 引数のオプションに付加するプレフィックスの文字を表します。
        /// </summary>
        private const char OptionPrefixChar = '-';
        /// <summary>
        /// 引数のオプションに付加するプレフィックスを表します。
        /// </summary>
        private const string OptionPrefix = "-";
        /// <summary>
        /// コマンドライン引数の長い名前に付加するプレフィックスを表します。
        /// </summary>
        private const string LongNameOptionPrefix = "--";

        /// <summary>
        /// コマンドラインオプションの解析を終了するためのトークンを表します。
        /// </summary>
        private const string OptionParseCancelToken = "--";

        /// <summary>
        /// コマンド引数ファイル内のコメント行を表すマークを表します。
        /// </summary>
        private const string ArgFileCommentLineMark = "#";

        /// <summary>
        /// コマンド引数ファイル内のエスケープ文字を表します。
        /// </summary>
        private const char ArgFileEscapeChar = '\\';

        /// <summary>
        /// 値の指定に利用するセパレータの文字定義に用いる配列を表します。
        /// </summary>
        private static readonly char[] OptionValueSeparators = new[] { '=' };

        /// <summary>
        /// 短い名前の長さの最小値を表します。
        /// </summary>
        private const int ShortNameLengthWithOptionPrefix = 2;
        /// <summary>
        /// 長い名前の長さの最小値を表します。
        /// </summary>
        private const int LongNameMinLengthWithOptionPrefix = 4;

        /// <summary>
        /// 説明プロパティのポストフィックスを表します。
        /// </summary>
        private const string DescriptionPropertyPostfix = "Description";
        /// <summary>
        /// ヘルプ出力時の行ごとの最大文字数を表します。
        /// </summary>
        private const int HelpLineLength = 80;
        /// <summary>
        /// ヘルプ表示で利用するコマンド引数の要素（オプションや値定義）のラベルの文字列の出力のための幅を表します。
        /// </summary>
        private const int HelpElementLabelLength = 30;
        /// <summary>
        /// ヘルプ表示で コマンドラインオプションのインデントに利用する文字列を表します。
        /// </summary>
        private const string HelpElementLineIndent = "  ";
        /// <summary>
        /// ヘルプ表示で 要素のラベルと要素の説明文の間に利用する文字列を表します。
        /// </summary>
        private const string HelpSpacing = " ";
        /// <summary>
        /// ヘルプ表示で 要素名の区切り文字列を表します。
        /// </summary>
        private const string HelpLabelSpacing = ": ";

        /// <summary>
        /// ヘルプ表示で 1つの要素に対し複数の値を対応付けることができることを表す文字列を表します。
        /// </summary>
        private const string HelpMultiValuesPostfix = "...";
        #endregion

        #region Method(s)
        /// <summary>
        /// 指定されたコマンドライン引数の文字列を解析し、指定された型に値を設定します。
        /// </summary>
        /// <param name="args">解析対象となるコマンド引数の文字列配列。</param>
        /// <param name="output">解析結果を出力する先。</param>
        /// <param name="failAction">解析に失敗したときに呼び出すデリゲート。</param>
        /// <returns>
        /// コマンド引数の解析結果を返します。
        /// <c>false</c> の場合は解析失敗、<c>true</c> の場合は解析成功、
        /// <c>null</c> の場合はヘルプ表示が要求されたケースとなります。
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="args"/> が <c>null</c> です。</exception>
        /// <exception cref="ArgumentNullException"><paramref name="output"/> が <c>null</c> です。</exception>
        /// <exception cref="InvalidOperationException">コマンド引数の解析に失敗しました。</exception>
        public bool? ParseArgs(string[] args, TParamObject output, Action<CommandLineErrorInfo> failAction = null)
        {
            // Both arguments are checked before any reflection work, so a null array or output
            // object throws instead of being reported through failAction.
            Ensure.Argument.NotNull(args);
            Ensure.Argument.NotNull(output);

            // Runs on every call and throws InvalidOperationException when a property carries both
            // an option and a values attribute; this happens outside the try block below, so it
            // reaches the caller directly.
            this.ValidateProperties();

            // EnumerateOptions and FindValues build new element objects on each call, so values
            // collected by an earlier ParseArgs call on the same parser never carry over.
            // Duplicate option names, a second values property, or a help or argument-file option
            // of the wrong type throw here, before the try block, and so are not routed to
            // failAction.
            var context = new Context(this.EnumerateOptions().ToArray(), this.FindValues(), failAction);

            try
            {
                // The first InvalidCommandLineArgsException raised while walking the arguments
                // ends the walk, and arguments after the failing one are not looked at. An
                // InvalidOperationException from an unexpected positional argument is not caught
                // here and leaves the method.
                this.ParseArgs(args, context);
                // Skipped when the walk throws, so a help flag seen before an error does not turn
                // the result into null.
                this.UpdateHelpFlag(context);
            }
            catch (InvalidCommandLineArgsException ex)
            {
                // Records the failure and invokes the callback; the method still goes on to apply
                // values, so the output object reflects everything parsed before the error.
                context.Fail(ex.ErrorInfo);
            }

            // Runs even after a failure. Each property that cannot be converted, or is required
            // but absent, adds its own Fail call, so the callback can fire several times in one
            // parse.
            this.ApplyToOutputObject(output, context);

            // The help flag takes priority over the success state: if -h names the help option,
            // the arguments "-h" with a required option missing call failAction for that option
            // yet still return null.
            if (context.IsHelpFlagOn)
            {
                return null;
            }
            else
            {
                // True only if no Fail call happened during the walk or while applying values.
                return context.IsSucceeded;
            }
        }

        /// <summary>
        /// この定義のクラスが表現する コマンドラインオプションのヘルプを作成します。
        /// </summary>
        /// <param name="appName">アプリケーションの名前。</param>
        /// <param name="appDescription">アプリケーションの説明。</param>
        /// <returns>ヘルプの文字列。</returns>
        public string CreateHelpText(string appName, string appDescription)
        {
            // Both texts must be non-empty; the name becomes the label in front of the description
            // and the program name in the usage line.
            Ensure.Argument.StringIsNotNullOrEmpty(appName);
            Ensure.Argument.StringIsNotNullOrEmpty(appDescription);

            var builder = new StringBuilder();
            // Writes "name: " and then the description, wrapped so that continuation lines start
            // under the first description character.
            this.BuildHelpAppDescription(builder, appName, appDescription);
            // The usage line follows directly, because the description output ends with a line
            // break whenever the description has a non-empty line.
            this.BuildUsage(builder, appName);

            // Blank line between the usage block and the argument list.
            builder.AppendLine();

            // The element definitions are enumerated afresh here, so the text describes the type
            // and not values from an earlier parse.
            this.BuildArgDescriptions(builder);

            return builder.ToString();
        }

        /// <summary>
        /// ヘルプ出力のためのアプリケーションの名前と説明を表す文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="name">名前。</param>
        /// <param name="description">説明。</param>
        private void BuildHelpAppDescription(StringBuilder builder, string name, string description)
        {
            // The label width sets the indent of later description lines; for example "tool: " is
            // 6 characters, so continuation lines get 6 spaces and at most 74 characters of text
            // each.
            var label = name + HelpLabelSpacing;
            builder.Append(label);
            // False keeps the first chunk on the same line as the label, which has already been
            // written.
            this.BuildLines(builder, description, this.CreateIndentText(label.Length), false);
        }

        /// <summary>
        /// ヘルプ出力のための使用方法を表す文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="appName">アプリケーションの名前。</param>
        private void BuildUsage(StringBuilder builder, string appName)
        {
            // The usage label comes from the resources namespace, so its width is measured at run
            // time below rather than assumed.
            var usage = CommandLineHelpLabels.Usage + HelpLabelSpacing;

            // The application name follows the label directly; each element below adds its own
            // leading separator.
            builder.AppendFormat("{0}{1}", usage, appName);

            // Width is measured in bytes of Encoding.Default, so under a double-byte default code
            // page a double-byte character in the label counts as two columns.
            var indentLength = Encoding.Default.GetByteCount(usage);
            // Spaces equal in number to the label's byte width, so wrapped elements line up under
            // the application name.
            var indentText = string.Format("{0," + indentLength + "}", " ");
            // The running column below includes the indent, so it is held against the whole
            // line.
            var lineLength = HelpLineLength;

            // From here indentLength is the running output column: the label width plus the
            // application name's byte width.
            indentLength += Encoding.Default.GetByteCount(appName);

            foreach (var element in this.EnumerateElements())
            {
                var elementText = element.CreateUsageText();
                // Wraps when the element and its separating space would pass 80 columns; for
                // example at column 70 an element of 12 characters gives 70 + 12 + 1 = 83, so it
                // moves to a new line.
                if (indentLength + elementText.Length + ArgSeparator.ToString().Length > lineLength)
                {
                    builder.AppendLine();
                    builder.Append(indentText);
                    // After a wrap the column restarts at the indent width, and no separating
                    // space is written before the element.
                    indentLength = indentText.Length;
                }
                else
                {
                    // Without a wrap, a single space separates this element from the text before
                    // it.
                    builder.Append(ArgSeparator);
                }

                builder.Append(elementText);
                // The column grows by the element's character count.
                indentLength += elementText.Length;
            }

            // Ends the usage block whether or not any element was written.
            builder.AppendLine();
        }

        /// <summary>
        /// ヘルプ出力のためのコマンドライン引数の説明を表す文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        private void BuildArgDescriptions(StringBuilder builder)
        {
            // 引数がひとつでもある場合は、「使用可能な引数」のラベルを出力
            if (this.EnumerateElements().Any())
            {
                // The header appears whenever any element exists, even if none of them has a
                // description and so no element line follows.
                builder.AppendFormat("{0}:", CommandLineHelpLabels.UsableArguments);
                builder.AppendLine();
            }

            foreach (var element in this.EnumerateElements())
            {
                // Options come in property order and the values element last, the same order as in
                // the usage line.
                BuildElementHelpLines(builder, element);
            }
        }

        /// <summary>
        /// ヘルプ出力のためのコマンド引数の要素の説明を表す文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="element">コマンド引数の要素情報。</param>
        private void BuildElementHelpLines(StringBuilder builder, CommandLineElement element)
        {
            var helpElementDecription = element.GetDescription();
            // An element with no description is left out of the argument list entirely, although
            // it still appears in the usage line.
            if (string.IsNullOrEmpty(helpElementDecription))
            {
                return;
            }

            // The label is left-aligned in a 30-character field after a two-space indent and
            // followed by one space, so any label of up to 30 characters yields exactly 33
            // characters, the column where descriptions begin.
            var optionNames = string.Format(HelpElementLabelFormat, element.CreateHelpLabel());
            builder.Append(optionNames);

            // Labels longer than 30 characters overflow that field; a 31-character label formats
            // to 34 characters, more than 33, so the description starts on the next line instead.
            var doLineFeed = this.ShouldLineFeedForHelpDescription(optionNames.Length);
            if (doLineFeed)
            {
                builder.AppendLine();
            }

            // When the description starts on its own line, its first chunk is indented too;
            // otherwise it continues right after the padded label.
            this.BuildLines(
                builder, helpElementDecription, this.CreateIndentText(HelpElementDescriptionStartIndex), doLineFeed);
        }

        /// <summary>
        /// ヘルプ出力のための文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="text">出力する文字列。</param>
        /// <param name="indentText">インデントに利用する文字列。</param>
        /// <param name="doIndent1stLine">1行目をインデントを付加するかどうか。付加する場合は <c>true</c>、そうではない場合は <c>false</c>。</param>
        private void BuildLines(StringBuilder builder, string text, string indentText, bool doIndent1stLine)
        {
            // 日本語文字列対策
            if (Encoding.Default.CodePage == ShiftJISHelper.ShiftJISCodePage)
            {
                // A Shift-JIS default code page routes wrapping through ShiftJISHelper instead of
                // counting characters.
                this.BuildLinesForShiftJIS(builder, text, indentText, doIndent1stLine);
                return;
            }

            // Every other code page wraps by plain character count.
            this.BuildLinesForUnicode(builder, text, indentText, doIndent1stLine);
        }

        /// <summary>
        /// ヘルプ出力のための文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="text">出力する文字列。</param>
        /// <param name="indentText">インデントに利用する文字列。</param>
        /// <param name="doIndent1stLine">1行目をインデントを付加するかどうか。付加する場合は <c>true</c>、そうではない場合は <c>false</c>。</param>
        private void BuildLinesForUnicode(StringBuilder builder, string text, string indentText, bool doIndent1stLine)
        {
            // Splitting on both CR and LF with empty entries removed treats CRLF as one break, and
            // also drops blank lines inside a description.
            var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // With no non-empty lines nothing is written at all, not even a line break.
            var doIndent = lines.Length > 0 ? doIndent1stLine : false;

            foreach (var line in lines)
            {
                this.BuildLineForUnicode(builder, line, indentText, doIndent);
                // Every source line after the first is indented, since only the first can follow a
                // label on the same output line.
                doIndent = true;
            }
        }

        /// <summary>
        /// ヘルプ出力のための文字列を作成します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="text">出力する文字列。</param>
        /// <param name="indentText">インデントに利用する文字列。</param>
        /// <param name="doIndent1stLine">1行目をインデントを付加するかどうか。付加する場合は <c>true</c>、そうではない場合は <c>false</c>。</param>
        private void BuildLinesForShiftJIS(StringBuilder builder, string text, string indentText, bool doIndent1stLine)
        {
            // Same line splitting as the Unicode path; only the per-line wrapping differs.
            var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var doIndent = lines.Length > 0 ? doIndent1stLine : false;

            foreach (var line in lines)
            {
                this.BuildLineForShiftJIS(builder, line, indentText, doIndent);
                doIndent = true;
            }
        }

        /// <summary>
        /// 指定された文字列を、ヘルプ出力のために文字数で分割し、<see cref="Environment.NewLine"/> ごとに
        /// インデントを付加します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="text">出力する文字列。</param>
        /// <param name="indentText">インデントに利用する文字列。</param>
        /// <param name="doIndent1stLine">1行目にインデントを付加するかどうか。付加する場合は <c>true</c>、そうではない場合は <c>false</c>。</param>
        private void BuildLineForUnicode(StringBuilder builder, string text, string indentText, bool doIndent1stLine)
        {
            // Text width per output line is what the indent leaves of 80; with the 33-character
            // description indent that is 47.
            var lineLength = (HelpLineLength - indentText.Length);
            var start = 0;

            while (start < text.Length)
            {
                // Continuation chunks of a long line are always indented; the first chunk only
                // when the caller asks.
                if (start > 0 || doIndent1stLine)
                {
                    builder.Append(indentText);
                }

                // Each chunk ends with a line break; for example a 100-character line at width 47
                // prints chunks of 47, 47 and 6 characters.
                builder.AppendLine(text.Substring(start, Math.Min(lineLength, text.Length - start)));
                start += lineLength;
            }
        }

        /// <summary>
        /// 指定された文字列を、ヘルプ出力のために文字数で分割し、<see cref="Environment.NewLine"/> ごとに
        /// インデントを付加します。
        /// </summary>
        /// <param name="builder">作成する文字列を出力するビルダ。</param>
        /// <param name="text">出力する文字列。</param>
        /// <param name="indentText">インデントに利用する文字列。</param>
        /// <param name="doIndent1stLine">1行目にインデントを付加するかどうか。付加する場合は <c>true</c>、そうではない場合は <c>false</c>。</param>
        private void BuildLineForShiftJIS(StringBuilder builder, string text, string indentText, bool doIndent1stLine)
        {
            // The width is still 80 minus the indent's character count; the helper works out how
            // much of the text fits in it.
            var lineLength = (HelpLineLength - indentText.Length);
            var start = 0;

            while (start < text.Length)
            {
                if (start > 0 || doIndent1stLine)
                {
                    builder.Append(indentText);
                }

                // The count returned by ShiftJISHelper for this position and width decides both
                // the chunk's end and how far start moves.
                var length = ShiftJISHelper.GetLengthFromShiftJISBytes(text, start, lineLength);

                // The chunk is capped at lineLength characters.
                builder.AppendLine(text.Substring(start, Math.Min(lineLength, length)));
                start += length;
            }
        }

        /// <summary>
        /// ヘルプ出力のときに コマンドラインオプションの要素の見出し行のあと、要素の説明を改行して開始を行うかどうかを決定します。
        /// </summary>
        /// <param name="optionNameslength">コマンドラインオプションの要素の見出し行の文字列の文字数。</param>
        /// <returns>要素の説明文字列を改行する場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
        private bool ShouldLineFeedForHelpDescription(int optionNameslength)
        {
            // Compares the formatted label, including its two-space indent and trailing space,
            // with the 33-column start of descriptions.
            return optionNameslength > HelpElementDescriptionStartIndex;
        }

        /// <summary>
        /// 指定された文字数分の、スペースだけからなる文字列を作成します。
        /// </summary>
        /// <param name="length">スペースの文字列にする文字数。</param>
        /// <returns>スペースだけからなる文字列。</returns>
        private string CreateIndentText(int length)
        {
            // Right-aligns a single space in a field of the given width, producing that many
            // spaces; a width of 5 gives five spaces, while 0 or 1 gives one space.
            return string.Format("{0," + length + "}", " ");
        }

        /// <summary>
        /// 指定されたコマンドライン引数が、コマンドラインオプションであるかどうかを判定します。
        /// </summary>
        /// <param name="arg">判定するコマンドライン引数の文字列。</param>
        /// <returns>コマンドライン引数が、コマンドラインオプションである場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
        private bool IsOption(string arg)
        {
            // Null and arguments shorter than two characters, such as a lone "-", are never
            // options and fall through to positional parsing.
            if (arg == null || arg.Length < ShortNameLengthWithOptionPrefix)
            {
                return false;
            }

            // Any argument of two or more characters starting with '-' counts, so "-5" is read as
            // an option named "5" unless it comes after "--" or is taken as the value of a
            // preceding option.
            return arg.StartsWith(OptionPrefix);
        }

        /// <summary>
        /// 指定されたコマンドライン引数が、コマンドラインオプションの長い名前であるかどうかを判定します。
        /// </summary>
        /// <param name="arg">判定するコマンドライン引数の文字列。</param>
        /// <returns>コマンドライン引数が、コマンドラインオプションの長い名前である場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
        private bool IsLongNameOption(string arg)
        {
            // The four-character minimum means "--a" is not a long option; it is parsed as a short
            // option named "-" with the attached value "a".
            if (arg == null || arg.Length < LongNameMinLengthWithOptionPrefix)
            {
                return false;
            }

            // "--" followed by at least two characters is treated as a long name.
            return arg.StartsWith(LongNameOptionPrefix);
        }

        /// <summary>
        /// プロパティの情報が、コマンドライン解析の情報として正しいかどうかを検証します。
        /// </summary>
        private void ValidateProperties()
        {
            // Type.GetProperties without binding flags returns public instance and static
            // properties, so static description properties are checked as well.
            typeof(TParamObject).GetProperties().ForEach(
                propertyInfo =>
                {
                    this.ValidateProperty(propertyInfo);
                });
        }

        /// <summary>
        /// プロパティの情報が、コマンドライン解析の情報として正しいかどうかを検証します。
        /// </summary>
        /// <param name="propertyInfo">プロパティの情報。</param>
        private void ValidateProperty(PropertyInfo propertyInfo)
        {
            // Both attributes are read so that a property cannot be a named option and the
            // positional values list at once.
            var optionAttribute =
                PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineOptionAttribute>(propertyInfo);

            var valueAttribute =
                PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineValuesAttribute>(propertyInfo);

            // 属性を２つ設定するのは合法ではないので、厳密なチェックを行う
            if (optionAttribute != null && valueAttribute != null)
            {
                // Thrown on the first conflicting property as an InvalidOperationException, which
                // is not reported through failAction.
                throw new InvalidOperationException(
                    string.Format(
                        CommandLineErrorMessages.ArgAttributeDuplicated, propertyInfo.Name));
            }
        }

        /// <summary>
        /// 属性情報を元に、コマンドライン解析の情報として列挙を取得します。
        /// </summary>
        /// <returns>属性情報を元に、コマンドライン解析の情報の列挙型。</returns>
        /// <exception cref="InvalidOperationException">引数名に重複がある場合。</exception>
        private IEnumerable<CommandLineOption> EnumerateOptions()
        {
            // One set holds both short and long names, so a short name equal to another option's
            // long name is also a duplicate. Nulls are added for missing names but never looked
            // up.
            var set = new HashSet<object>();
            // The query is lazy: options are built and checked as the caller enumerates, so a
            // duplicate throws only when iteration reaches it.
            var result =
                from propertyInfo in typeof(TParamObject).GetProperties()
                where CommandLineOption.IsSupportedProperty(propertyInfo)
                select this.CreateOption(propertyInfo);

            foreach (var item in result)
            {
                // A clash is detected against every earlier option in property order, and the
                // later property's name appears in the message.
                if (item.ShortName != null && set.Contains(item.ShortName))
                {
                    throw new InvalidOperationException(
                        string.Format(CommandLineErrorMessages.OptionArgDuplicated, item.ShortName));
                }

                if (item.LongName != null && set.Contains(item.LongName))
                {
                    throw new InvalidOperationException(
                        string.Format(CommandLineErrorMessages.OptionArgDuplicated, item.LongName));
                }

                set.Add(item.ShortName);
                set.Add(item.LongName);

                // Yielding each option as soon as it is checked keeps property order, which is
                // also the order of usage and help output.
                yield return item;
            }
        }

        /// <summary>
        /// コマンドラインオプションの情報を表すオブジェクトを作成し取得します。
        /// </summary>
        /// <param name="propertyInfo">コマンド引数に設定するオプション情報が定義されたプロパティの情報。</param>
        /// <returns>コマンドラインオプションの情報。</returns>
        private CommandLineOption CreateOption(PropertyInfo propertyInfo)
        {
            // The argument-file check comes before the help check, so a property carrying both of
            // those attributes becomes an argument-file option.
            if (CommandLineArgFileOption.IsSupportedProperty(propertyInfo))
            {
                return new CommandLineArgFileOption(propertyInfo);
            }
            else if (CommandLineHelpOption.IsSupportedProperty(propertyInfo))
            {
                return new CommandLineHelpOption(propertyInfo);
            }

            // Any other option attribute gives a plain option whose values are converted to the
            // property type when applied.
            return new CommandLineOption(propertyInfo);
        }

        /// <summary>
        /// 属性情報を元に、コマンドラインオプションの情報と値指定の情報とを含めた、 コマンド引数の要素の情報を順ぐりに返す列挙型を取得します。
        /// </summary>
        /// <returns>属性情報を元に、コマンドラインオプションの情報と値指定の情報とを含めた、 コマンド引数の要素の情報を順ぐりに返す列挙型。</returns>
        private IEnumerable<CommandLineElement> EnumerateElements()
        {
            // Options come first in property order, then the values element if one exists; each
            // enumeration builds new objects.
            foreach (var option in this.EnumerateOptions())
            {
                yield return option;
            }

            var values = this.FindValues();
            if (values != null)
            {
                yield return values;
            }
        }

        /// <summary>
        /// コマンド引数で明示的に指定された値設定のプロパティ情報を取得します。
        /// </summary>
        /// <returns>指定された場合は、値設定のプロパティ情報。そうではない場合は <c>null</c>。</returns>
        /// <exception cref="InvalidOperationException"><see cref="CommandLineValuesAttribute"/> を含むプロパティが２つ以上存在します。</exception>
        private CommandLineValues FindValues()
        {
            try
            {
                // SingleOrDefault gives null when no property has the values attribute and throws
                // InvalidOperationException when two or more do.
                return
                    (from propertyInfo in typeof(TParamObject).GetProperties()
                     where CommandLineValues.IsSupportedProperty(propertyInfo)
                     select new CommandLineValues(propertyInfo))
                    .SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                // The generic exception is replaced by one carrying the resource message for
                // duplicated values properties.
                throw new InvalidOperationException(CommandLineErrorMessages.ValuesArgDuplicated);
            }
        }

        /// <summary>
        /// コマンドラインの解析を行います。
        /// </summary>
        /// <param name="args">コマンド引数の文字列配列。</param>
        /// <param name="context">解析のコンテキスト情報。</param>
        private void ParseArgs(string[] args, Context context)
        {
            // This overload is re-entered for argument files with the same Context, so option
            // values and the "--" state carry across files and the command line.
            var index = 0;

            while (index < args.Length)
            {
                // Clears the per-argument fields so that a name, value or next argument from the
                // previous argument cannot leak into this one.
                context.ResetArgParams();
                context.CurrentArg = args[index];

                // Once "--" has been seen, every remaining argument, even one starting with '-',
                // goes straight to positional parsing.
                if (!context.IsOptionParseCancelled)
                {
                    // オプションの解析を終了
                    if (context.CurrentArg == OptionParseCancelToken)
                    {
                        // 次に "--" が出ても以降の解析は行わない
                        context.IsOptionParseCancelled = true;

                        // The "--" token itself is consumed and not stored as a value.
                        index++;
                        continue;
                    }

                    // The following argument is offered in case the option needs a value; on the
                    // last argument it is null, and an option that needs a value then records
                    // nothing.
                    context.NextArg = (index + 1) < args.Length ? args[index + 1] : null;
                    // Returns 0 for a non-option, 1 when the option used only this argument and 2
                    // when it also took the next one; with "-o out.txt x" and a non-flag -o the
                    // result is 2, and parsing resumes at "x".
                    var next = this.ParseOptionalArgs(context);
                    if (next > 0)
                    {
                        // CurrentOption is set by AddOptionValue to the matched option, so this
                        // test sees the option just parsed.
                        var argFileOption = context.CurrentOption as CommandLineArgFileOption;
                        if (argFileOption != null)
                        {
                            // 引数セットファイルの内容を展開して解析
                            // Only the path given with this option is expanded; earlier paths
                            // were expanded where they stood.
                            foreach (var filePath in argFileOption.Values.TakeLast(1).ToArray())
                            {
                                // The file's arguments are parsed before the outer walk continues,
                                // so they take effect at the option's position, and a file may
                                // itself name another argument file.
                                this.ParseArgs(this.ReadArgsFromArgFile(filePath, context), context);
                            }
                        }

                        // Skips the option and, when it took one, its value.
                        index += next;
                        continue;
                    }
                }

                // Reached for non-options and for everything after "--"; it always advances by
                // one.
                index += this.ParsePositionalArgs(context);
            }
        }

        /// <summary>
        /// 引数情報ファイルから コマンドライン引数の文字列配列をを読み取って取得します。
        /// </summary>
        /// <param name="filePath">引数情報ファイルのファイルのパス。</param>
        /// <param name="context">解析のコンテキスト情報。</param>
        /// <returns>コマンド引数の文字列配列。</returns>
        /// <exception cref="InvalidCommandLineArgsException">指定されたファイルが存在しません。</exception>
        /// <exception cref="InvalidCommandLineArgsException">指定されたファイルの解析に失敗しました。</exception>
        /// <exception cref="InvalidCommandLineArgsException">トークンが未終了です。</exception>
        private string[] ReadArgsFromArgFile(string filePath, Context context)
        {
            // 引数情報ファイルの展開
            if (!File.Exists(filePath))
            {
                // A missing file is raised as a parse error for the current option and value,
                // which the public ParseArgs turns into a Fail call.
                throw new InvalidCommandLineArgsException(
                    context.CurrentElementName, context.CurrentElementValue,
                    string.Format(CommandLineErrorMessages.ArgFileNotFound, filePath));
            }

            // Tokens are split on the same space separator as the command line, with backslash as
            // the escape character.
            var settings =
                new TextSplitterSettings
                {
                    Separator = ArgSeparator,
                    EscapeChar = ArgFileEscapeChar,
                    RemoveStandaloneEscapeChar = false,
                    RemoveEmptyEntries = true,
                };
            var splitter = new TextSplitter(settings);
            // One splitter context is shared by every line of the file, and its counters feed the
            // error messages below.
            var ctx = new TextSplitterContext();
            var list = new List<string>();

            // StreamReader opened by path detects a byte order mark and otherwise reads UTF-8.
            using (var stream = new StreamReader(filePath))
            {
                while (true)
                {
                    var line = stream.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    else if (line.Length == 0 || this.IsArgFileCommentLine(line))
                    {
                        // Empty lines and lines whose first character is '#' never reach the
                        // splitter; a '#' after leading spaces does not start a comment.
                        continue;
                    }

                    try
                    {
                        // Tokens from each line are appended in order, so the file contributes its
                        // arguments as one flat list.
                        foreach (var item in splitter.ParseNextLine(ctx, line))
                        {
                            list.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any splitter failure becomes a parse error; the counters are shown one
                        // higher than the splitter's values.
                        throw new InvalidCommandLineArgsException(
                            context.CurrentElementName,
                            string.Format(
                                CommandLineErrorMessages.FailedToCommandLineArgFile, filePath,
                                ctx.LineNumber + 1, ctx.CharNumber + 1, ex.ToString()));
                    }

                    // A token still open at the end of a line is rejected, so no argument can
                    // continue onto the next line.
                    if (ctx.IsInToken)
                    {
                        throw new InvalidCommandLineArgsException(
                            context.CurrentElementName,
                            string.Format(
                                CommandLineErrorMessages.ArgMustNotHasLineFeedsInCommandArgFile, filePath,
                                ctx.LineNumber + 1, ctx.CharNumber + 1));
                    }
                }
            }

            // An empty or comment-only file yields an empty array, and the recursive parse then
            // adds nothing.
            return list.ToArray();
        }

        /// <summary>
        /// 指定された文字列が、引数情報ファイルのコメント行であるかどうかを判定します。
        /// </summary>
        /// <param name="line">判定する文字列。</param>
        /// <returns>引数情報ファイルのコメント行である場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
        private bool IsArgFileCommentLine(string line)
        {
            // Called only for non-empty lines, so the test never sees an empty string.
            return line.StartsWith(ArgFileCommentLineMark);
        }

        /// <summary>
        /// コマンドライン引数で明示的に指定されたヘルプオプションが ON かどうかを参照し、
        /// ヘルプオプションの値をセットアップします。
        /// </summary>
        /// <param name="context">解析のコンテキスト情報。</param>
        private void UpdateHelpFlag(Context context)
        {
            // Only the first help option in property order is consulted.
            var helpOption =
                context.OptionProperties.OfType<CommandLineHelpOption>().FirstOrDefault();

            // No help option defined, or one that never appeared, leaves the flag off.
            if (helpOption == null || helpOption.Values.Count == 0)
            {
                return;
            }

            // A flag option only ever records "true", since an attached value is rejected, so this
            // yields true whenever the help option was given.
            context.IsHelpFlagOn = bool.Parse(helpOption.Values[0]);
        }

        /// <summary>
        /// 指定された引数のオプション引数（名前付きオプション類）を解析します。
        /// </summary>
        /// <param name="context">解析のコンテキスト情報。</param>
        /// <returns>解析したオプション引数が使用した引数の数。</returns>
        private int ParseOptionalArgs(Context context)
        {
            // Non-options report 0 consumed arguments, so the caller treats the argument as
            // positional.
            if (!this.IsOption(context.CurrentArg))
            {
                return 0;
            }

            if (this.IsLongNameOption(context.CurrentArg))
            {
                return this.ParseLongNameOptionalArgs(context);
            }

            // Anything with a single leading '-', or too short for a long name, is read as a short
            // name.
            return this.ParseShortNameOptionalArgs(context);
        }

        /// <summary>
        /// 指定された引数の、長い名前のオプション引数（名前付きオプション類）を解析します
        /// </summary>
        /// <param name="context">解析のコンテキスト情報。</param>
        /// <returns>解析したオプション引数が使用した引数の数。</returns>
        private int ParseLongNameOptionalArgs(Context context)
        {
            // At most two parts: only the first '=' separates name from value, so "--define=a=b"
            // gives the name "define" and the value "a=b".
            var argOptions = context.CurrentArg.Split(OptionValueSeparators, 2);
            if (argOptions.Length == 2)
            {
                // TrimStart removes every leading '-', so "---name" is looked up as "name".
                context.CurrentElementName = argOptions[0].TrimStart(OptionPrefixChar);
                // Surrounding double quotes are removed from an inline value, as in --out="a b".
                context.CurrentElementValue = this.TrimDoubleQuotes(argOptions[1]);
                // Marks the value as inline, which makes a flag option reject it and keeps
                // AddOptionValue from using the next argument.
                context.CurrentElementRequiresValue = true;

                this.AddOptionValue(context);
                // Inline values never consume the following argument.
                return 1;
            }

            // Without '=', a value can only come from the next argument.
            context.CurrentElementName = context.CurrentArg.TrimStart(OptionPrefixChar);

            if (this.AddOptionValue(context))
            {
                // A non-flag option took the next argument as its value, so two arguments were
                // used.
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// 指定された引数の、短い名前のオプション引数（名前付きオプション類）を解析します
        /// </summary>
        /// <param name="context">解析のコンテキスト情報。</param>
        /// <returns>解析したオプション引数が使用した引数の数。</returns>
        private int ParseShortNameOptionalArgs(Context context)
        {
            // The short name is the single character after '-', so "-ofile" names option "o".
            context.CurrentElementName = context.CurrentArg[OptionPrefix.Length].ToString();

            // Anything after that character is an attached value: "-ofile" gives "file", and a
            // flag written as "-vx" is rejected because it carries a value.
            if (context.CurrentArg.Length > ShortNameLengthWithOptionPrefix)
            {
                context.CurrentElementValue = this.TrimDoubleQuotes(context.CurrentArg.Substring(ShortNameLengthWithOptionPrefix));
                context.CurrentElementRequiresValue = true;

                this.AddOptionValue(context);
                return 1;
            }

            // With no attached value, a non-flag option takes the next argument, even one that
            // begins with '-'.
            if (this.AddOptionValue(context))
            {
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// 指定された引数の、値配列の引数（名前なし引数）を解析します。
        /// </summary>
        /// <param name="context">解析のコンテキスト情報。</param>
        /// <returns>解析したオプション引数が使用した引数の数。</returns>
        private int ParsePositionalArgs(Context context)
        {
            context.CurrentElementValue = context.CurrentArg;
            context.CurrentElementRequiresValue = true;

            // Without a values property, an unexpected non-option argument throws
            // InvalidOperationException, which the public ParseArgs does not catch.
            if (context.ValuesProperty == null)
            {
                throw new InvalidOperationException(
                    string.Format(CommandLineErrorMessages.UnknownArg, context.CurrentArg));
            }

            // Positional values keep their order, including those read from argument files.
            context.ValuesProperty.AddValue(context.CurrentArg);
            return 1;
        }

        /// <summary>
        /// オプション名の情報から、オプション引数の値と突合して、オプション引数の定義のリストに値を追加します。
        /// </summary>
        /// <param name="context">解析のコンテキスト情報。</param>
        /// <returns>
        /// 解析が完了していない、値指定のためのオプション引数があった場合は <c>true</c>、そうではない場合は <c>false</c>。
        /// </returns>
        /// <exception cref="InvalidCommandLineArgsException">未定義のオプション定義を取得した場合。</exception>
        /// <exception cref="InvalidCommandLineArgsException">フラグオプションに値が指定された場合。</exception>
        private bool AddOptionValue(Context context)
        {
            // Both names are compared whatever prefix was used, so "-v" also matches an option
            // whose long name is "v", and "--verbose" one whose short name is "verbose".
            var option = context.OptionProperties.FirstOrDefault(
                item =>
                {
                    return context.CurrentElementName == item.ShortName || context.CurrentElementName == item.LongName;
                });

            if (option == null)
            {
                // An unknown name throws, which ends the whole walk in the public ParseArgs.
                throw new InvalidCommandLineArgsException(
                    context.CurrentElementName,
                    string.Format(CommandLineErrorMessages.UnknownOption, context.CurrentElementName));
            }

            // Stored for the walk, which checks it for an argument-file option.
            context.CurrentOption = option;

            if (option.IsFlagOption)
            {
                // The flag is set only for inline values ("--flag=x" or "-fx"), so a flag followed
                // by a separate argument leaves that argument to be parsed on its own.
                if (context.CurrentElementRequiresValue)
                {
                    throw new InvalidCommandLineArgsException(
                        context.CurrentElementName,
                        string.Format(
                            CommandLineErrorMessages.OptionHasValue, context.CurrentElementName));
                }

                // フラグオプションの場合は、値は true が指定されたと考える
                option.AddOptionValue("true");
                // False tells the caller that only the option argument itself was used.
                return false;
            }

            // The inline value wins; otherwise the next argument is used, which is null at the end
            // of the array and then not stored.
            option.AddOptionValue(context.CurrentElementValue ?? context.NextArg);
            // True even without a next argument, in which case the caller's index moves past the
            // end and the loop ends.
            return true;
        }

        /// <summary>
        /// 指定された文字列を加工し、ダブルクオーテーションを削除したものを取得します。
        /// </summary>
        /// <param name="text">加工する文字列。</param>
        /// <returns>加工した文字列を表す文字列。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text"/> が <c>null</c> です。</exception>
        private string TrimDoubleQuotes(string text)
        {
            const string doubleQuote = "\"";
            // Quotes are removed only when the text both starts and ends with one; Trim then
            // strips every leading and trailing quote, so a lone quote character becomes an empty
            // string.
            if (text.StartsWith(doubleQuote) && text.EndsWith(doubleQuote))
            {
                return text.Trim('\"');
            }

            return text;
        }

        /// <summary>
        /// 指定されたオブジェクトに、属性定義に基づいてコマンドライン引数から得た値を設定します。
        /// </summary>
        /// <param name="output">値を設定するオブジェクト。</param>
        /// <param name="context">解析のコンテキスト情報。</param>
        private void ApplyToOutputObject(object output, Context context)
        {
            // Options are applied in property order; a failure on one is recorded and the loop
            // goes on, so every faulty option is reported.
            foreach (var propertyInfo in context.OptionProperties)
            {
                try
                {
                    propertyInfo.SetValuesToProperty(output);
                }
                catch (InvalidCommandLineArgsException ex)
                {
                    context.Fail(ex.ErrorInfo);
                }
            }

            // The values property is applied after all options.
            if (context.ValuesProperty != null)
            {
                try
                {
                    context.ValuesProperty.SetValueToProperty(output);
                }
                catch (InvalidCommandLineArgsException ex)
                {
                    context.Fail(ex.ErrorInfo);
                }
            }
        }
        #endregion

        #region Non-Public Type(s)
        /// <summary>
        /// コマンドライン引数のパース状態を保持します。
        /// </summary>
        private sealed class Context
        {
            #region Member(s)
            /// <summary>
            /// Optional callback; when null, failures only clear IsSucceeded.
            /// </summary>
            private readonly Action<CommandLineErrorInfo> failAction;
            #endregion

            #region Constructor(s)
            /// <summary>
            /// オブジェクトを初期化します。
            /// </summary>
            /// <param name="optionProperties">オプション引数を表すクラスで定義されたプロパティの情報列挙型。</param>
            /// <param name="valuesProperty">値配列引数を表すクラスで定義されたプロパティ情報。</param>
            /// <param name="failAction">パースエラーが発生したときに呼び出すデリゲート。</param>
            public Context(
                IReadOnlyList<CommandLineOption> optionProperties, CommandLineValues valuesProperty,
                Action<CommandLineErrorInfo> failAction)
            {
                // The option list is fixed for the whole parse; each option object gathers its own
                // values during the walk.
                this.OptionProperties = optionProperties;
                this.ValuesProperty = valuesProperty;
                this.failAction = failAction;
                // Parsing starts as successful and only Fail changes that; nothing sets it back to
                // true.
                this.IsSucceeded = true;
                this.IsOptionParseCancelled = false;
                this.IsHelpFlagOn = false;

                this.CurrentElementRequiresValue = false;
            }
            #endregion

            #region Property(ies)
            /// <summary>
            /// パースが成功したかどうかを取得します。
            /// </summary>
            public bool IsSucceeded { get; private set; }
            /// <summary>
            /// オプション引数のパースを終了したかどうかを取得または設定します。
            /// </summary>
            public bool IsOptionParseCancelled { get; set; }
            /// <summary>
            /// ヘルプ出力フラグが ON かどうかを取得または設定します。
            /// </summary>
            public bool IsHelpFlagOn { get; set; }

            /// <summary>
            /// 解析中の引数の文字列を取得または設定します。
            /// </summary>
            public string CurrentArg { get; set; }
            /// <summary>
            /// 解析中の引数の次に出現する引数の文字列を取得または設定します。
            /// </summary>
            public string NextArg { get; set; }
            /// <summary>
            /// 解析中の要素名を取得または設定します。
            /// </summary>
            public string CurrentElementName { get; set; }
            /// <summary>
            /// 解析中の値の文字列を取得または設定します。
            /// </summary>
            public string CurrentElementValue { get; set; }
            /// <summary>
            /// 解析中の値の指定が必須かどうかを取得または設定します。
            /// </summary>
            public bool CurrentElementRequiresValue { get; set; }
            /// <summary>
            /// 解析中のオプションを取得または設定します。
            /// </summary>
            public CommandLineOption CurrentOption { get; set; }

            /// <summary>
            /// オプション引数を表すクラスで定義されたプロパティの情報列挙型を取得します。
            /// </summary>
            public IReadOnlyList<CommandLineOption> OptionProperties { get; private set; }
            /// <summary>
            /// 値配列引数を表すクラスで定義されたプロパティ情報を取得します。
            /// </summary>
            public CommandLineValues ValuesProperty { get; private set; }
            #endregion

            #region Method(s)
            /// <summary>
            /// 解析中のパラメータをすべてクリアします。
            /// </summary>
            public void ResetArgParams()
            {
                // Every per-argument field is cleared, including CurrentOption, so the
                // argument-file check in the walk sees only the option matched for the current
                // argument.
                this.CurrentArg = null;
                this.NextArg = null;
                this.CurrentElementName = null;
                this.CurrentElementValue = null;
                this.CurrentElementRequiresValue = false;
                this.CurrentOption = null;
            }

            /// <summary>
            /// パースが失敗したことを通知します。
            /// </summary>
            /// <param name="errorInfo">パース失敗の情報</param>
            public void Fail(CommandLineErrorInfo errorInfo)
            {
                // Each call marks the parse failed, and repeated calls each pass their own error
                // to the callback.
                this.IsSucceeded = false;

                if (this.failAction != null)
                {
                    this.failAction(errorInfo);
                }
            }
            #endregion
        }

        /// <summary>
        /// コマンドラインに定義された要素を表します。
        /// </summary>
        private abstract class CommandLineElement
        {
            #region Constant(s)
            /// <summary>
            /// 値の出力ラベルのデフォルト値を表します。
            /// </summary>
            private const string DefaultValueName = "arg";
            #endregion

            #region Constructor(s)
            /// <summary>
            /// そのプロパティの情報から、オブジェクトを初期化します。
            /// </summary>
            /// <param name="propertyInfo">引数の要素を表す <see cref="PropertyInfo"/>。</param>
            public CommandLineElement(PropertyInfo propertyInfo)
            {
                this.PropertyInfo = propertyInfo;
                // The attribute is read once as the common element attribute type; subclasses cast
                // it to their own attribute type for specific members.
                this.Attribute =
                    PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineElementAttribute>(propertyInfo);
            }
            #endregion

            #region Property(ies)
            /// <summary>
            /// 要素の名前を取得します。
            /// </summary>
            public virtual string Name
            {
                // The base name is empty; options override it with their short and long names for
                // error messages, while the values element keeps the empty name.
                get { return string.Empty; }
            }

            /// <summary>
            /// 要素のプロパティ情報を取得します。
            /// </summary>
            public PropertyInfo PropertyInfo { get; private set; }
            /// <summary>
            /// フラグ型のオプションかどうかを取得します。
            /// </summary>
            public bool IsFlagOption
            {
                // Only properties of exactly type bool are flags; a flag records "true" when
                // present and never takes a value.
                get { return this.PropertyInfo.PropertyType == typeof(bool); }
            }
            /// <summary>
            /// 引数の値の列挙が変数であるか(配列型であるか)どうかを示す値を取得します。
            /// </summary>
            /// <returns>引数の値が変数字数である場合は <c>ture</c>、そうではない場合は <c>false</c>。</returns>
            public bool CanHaveValues
            {
                // Array-typed properties collect every occurrence; any other type keeps only the
                // last value.
                get { return this.PropertyInfo.PropertyType.IsArray; }
            }
            /// <summary>
            /// 要素の属性情報を取得します。
            /// </summary>
            protected CommandLineElementAttribute Attribute { get; private set; }
            #endregion

            #region Method(s)
            /// <summary>
            /// 使用方法表示用の文字列を作成します。
            /// </summary>
            /// <returns>使用方法表示用の文字列。</returns>
            public abstract string CreateUsageText();

            /// <summary>
            /// ヘルプ表示時のラベルの文字列を作成します。
            /// </summary>
            /// <returns>ヘルプ表示時のラベルの文字列。</returns>
            public abstract string CreateHelpLabel();

            /// <summary>
            /// 値の出力ラベルを取得します。
            /// </summary>
            /// <returns>値の出力ラベル。</returns>
            public string GetValueName()
            {
                // Falls back to "arg" when the attribute names no value label, giving usage such
                // as "-o<arg>".
                return this.Attribute.ValueName ?? DefaultValueName;
            }

            /// <summary>
            /// 要素の説明を取得します。
            /// </summary>
            /// <returns>ヘルプ表示用の要素の説明の文字列。</returns>
            /// <exception cref="InvalidOperationException"><see cref="CommandLineElementAttribute.DescriptionPropertyName"/> のプロパティが未定義です。</exception>
            public string GetDescription()
            {
                // An inline description on the attribute wins over both property lookups.
                if (!string.IsNullOrEmpty(this.Attribute.Description))
                {
                    return this.Attribute.Description;
                }

                if (!string.IsNullOrEmpty(this.Attribute.DescriptionPropertyName))
                {
                    // The named property must be public and static on the declaring type or a base
                    // type; instance properties are not found.
                    var descriptionProperty =
                        this.PropertyInfo.DeclaringType.GetProperty(
                            this.Attribute.DescriptionPropertyName,
                            BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy
                            | BindingFlags.GetProperty);

                    if (descriptionProperty == null)
                    {
                        // A named property that does not exist is a definition error and throws
                        // rather than yielding an empty description.
                        throw new InvalidOperationException(
                            string.Format(
                                "DescriptionPropertyName '{0}' is not found.", this.Attribute.DescriptionPropertyName));
                    }

                    // The static property is read with a null target and converted with ToString.
                    return descriptionProperty.GetValue(null).ToString();
                }

                // Without either setting, a static property named after the element plus
                // "Description" is tried; for a property named Output that is OutputDescription.
                var defaultDescriptionProperty =
                    this.PropertyInfo.DeclaringType.GetProperty(
                        this.PropertyInfo.Name + DescriptionPropertyPostfix,
                        BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy
                        | BindingFlags.GetProperty);

                if (defaultDescriptionProperty == null)
                {
                    // A missing conventional property means no description, which hides the
                    // element from the argument list.
                    return string.Empty;
                }

                return defaultDescriptionProperty.GetValue(null).ToString();
            }

            /// <summary>
            /// 与えられた値の列挙を、プロパティに設定します。
            /// </summary>
            /// <param name="target">設定するオブジェクト。</param>
            /// <param name="values">設定するプロパティの値。</param>
            /// <exception cref="InvalidCommandLineArgsException">解釈できない型の値が与えられた場合。</exception>
            /// <exception cref="InvalidCommandLineArgsException">未定義の列挙値が与えられた場合。</exception>
            protected void SetValuesToProperty(object target, IEnumerable<object> values)
            {
                var count = values.Count();
                // An empty sequence leaves the property at its current value.
                if (count == 0)
                {
                    return;
                }

                // Array properties receive every collected value; "-n 1 -n 2" on an int[] property
                // sets {1, 2}.
                if (this.CanHaveValues)
                {
                    var elementType = this.PropertyInfo.PropertyType.GetElementType();
                    var array = default(object[]);

                    if (elementType.IsEnum)
                    {
                        foreach (var value in values)
                        {
                            // Each value is checked against the enum first; a string must match a
                            // declared member name exactly, so numeric strings are rejected.
                            if (!elementType.IsEnumDefined(value))
                            {
                                throw new InvalidCommandLineArgsException(
                                    this.Name, value, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, value));
                            }
                        }

                        // Parsing happens only after every value passed the check, so one
                        // undefined value stops the whole conversion.
                        array = values.Select(x => Enum.Parse(elementType, x.ToString())).ToArray();
                    }
                    else
                    {
                        array = values.Select(x =>
                        {
                            try
                            {
                                // Any conversion failure is rethrown as a parse error naming the
                                // element and the bad value.
                                return Convert.ChangeType(x, elementType);
                            }
                            catch (Exception ex)
                            {
                                throw new InvalidCommandLineArgsException(
                                    this.Name, x, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, x, ex));
                            }
                        }).ToArray();
                    }

                    // A typed array is created and filled from the object array, because an
                    // object[] cannot be assigned to a property of, for example, type int[].
                    var result = Array.CreateInstance(elementType, array.Length);
                    Array.Copy(array, result, array.Length);
                    this.PropertyInfo.SetValue(target, result);
                }
                else
                {
                    // A non-array property takes the last value, so "-o a -o b" leaves "b".
                    this.SetValueToProperty(target, values.Last());
                }
            }

            /// <summary>
            /// 与えられた値を、プロパティに設定します。
            /// </summary>
            /// <param name="target">設定するオブジェクト。</param>
            /// <param name="value">設定するプロパティの値。</param>
            /// <exception cref="InvalidCommandLineArgsException">解釈できない型の値が与えられた場合。</exception>
            /// <exception cref="InvalidCommandLineArgsException">未定義の列挙値が与えられた場合。</exception>
            protected void SetValueToProperty(object target, object value)
            {
                var convertToValue = default(object);

                // Enum properties are validated first, so an unknown name is reported as an
                // unsettable value rather than as an Enum.Parse exception.
                if (this.PropertyInfo.PropertyType.IsEnum)
                {
                    if (!this.PropertyInfo.PropertyType.IsEnumDefined(value))
                    {
                        throw new InvalidCommandLineArgsException(
                            this.Name, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, value));
                    }

                    convertToValue = Enum.Parse(this.PropertyInfo.PropertyType, value.ToString());
                }
                else
                {
                    try
                    {
                        // Flags arrive here as the string "true", which converts to the bool true.
                        convertToValue = Convert.ChangeType(value, this.PropertyInfo.PropertyType);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidCommandLineArgsException(
                            this.Name, string.Format(
                                CommandLineErrorMessages.UnsettableValue, this.Name, value, ex));
                    }
                }

                // Written by reflection, only after conversion succeeded.
                this.PropertyInfo.SetValue(target, convertToValue);
            }
            #endregion
        }

        /// <summary>
        /// コマンドラインで定義されているオプションの定義の情報を表します。
        /// </summary>
        private class CommandLineOption : CommandLineElement
        {
            #region Constant(s)
            /// <summary>
            /// 短い名前と長い名前を区切り文字を表します。
            /// </summary>
            private const string NameSeparator = ", ";
            #endregion

            #region Member(s)
            /// <summary>
            /// 値のリストを表します。
            /// </summary>
            private readonly List<string> values = new List<string>();
            #endregion

            #region Constructor(s)
            /// <summary>
            /// そのプロパティの情報から、オブジェクトを初期化します。
            /// </summary>
            /// <param name="propertyInfo">引数の要素を表す <see cref="PropertyInfo"/>。</param>
            public CommandLineOption(PropertyInfo propertyInfo)
                : base(propertyInfo)
            {
            }
            #endregion
            #region Property(ies)
            /// <summary>
            /// 要素の名前を取得します。
            /// </summary>
            public override string Name
            {
                // Used in error messages, giving for example "o, output" without prefixes.
                get { return this.GetNames(); }
            }

            /// <summary>
            /// 短い名前を取得します。
            /// </summary>
            public string ShortName
            {
                get { return this.Attribute.ShortName; }
            }
            /// <summary>
            /// 長い名前を取得します。
            /// </summary>
            public string LongName
            {
                get { return this.Attribute.LongName; }
            }

            /// <summary>
            /// コマンドラインで指定された値のリストを取得します。
            /// </summary>
            public IReadOnlyList<string> Values
            {
                // Exposes the collected strings read-only; the walk reads the last entry of an
                // argument-file option.
                get { return this.values; }
            }

            /// <summary>
            /// オプションを表すプロパティの属性を取得します。
            /// </summary>
            private CommandLineOptionAttribute Attribute
            {
                // Hides the base property with the option attribute type; options are created only
                // for properties selected by an option attribute.
                get { return (CommandLineOptionAttribute)base.Attribute; }
            }
            #endregion
            #region Method(s)
            /// <summary>
            /// 指定されたプロパティ情報がこのコマンドライン解析をサポートするかどうかを取得します。
            /// </summary>
            /// <param name="propertyInfo">プロパティ情報。</param>
            /// <returns>サポートする場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
            public static bool IsSupportedProperty(PropertyInfo propertyInfo)
            {
                // Any property carrying the option attribute qualifies, whatever its type.
                return PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineOptionAttribute>(
                    propertyInfo) != null;
            }

            /// <summary>
            /// 短い名前を、引数指定に利用するオプション付きの形式で取得します。
            /// </summary>
            /// <returns>短い名前を、引数指定に利用するオプション付きの形式。</returns>
            public string GetShortNameWithPrefix()
            {
                // Empty and null short names are treated alike and give null.
                if (string.IsNullOrEmpty(this.Attribute.ShortName))
                {
                    return null;
                }

                // "o" becomes "-o".
                return OptionPrefix + this.Attribute.ShortName;
            }

            /// <summary>
            /// 長い名前を、引数指定に利用するオプション付きの形式で取得します。
            /// </summary>
            /// <returns>長い名前を、引数指定に利用するオプション付きの形式。</returns>
            public string GetLongNameWithPrefix()
            {
                if (string.IsNullOrEmpty(this.Attribute.LongName))
                {
                    return null;
                }

                // "output" becomes "--output".
                return LongNameOptionPrefix + this.Attribute.LongName;
            }

            /// <summary>
            /// 短い名前と長い名前を、ヘルプ表示用の名前で取得します。
            /// </summary>
            /// <returns>短い名前と長い名前。</returns>
            public string GetNames()
            {
                // Either name may be missing; with both present the result is "o, output".
                if (string.IsNullOrEmpty(this.Attribute.ShortName))
                {
                    return this.Attribute.LongName ?? string.Empty;
                }

                if (string.IsNullOrEmpty(this.Attribute.LongName))
                {
                    return this.Attribute.ShortName ?? string.Empty;
                }

                return this.Attribute.ShortName + NameSeparator + this.Attribute.LongName;
            }

            /// <summary>
            /// 短い名前と長い名前を、コマンドラインの引数定義に利用する形式で取得します。
            /// </summary>
            /// <returns>短い名前と長い名前を、コマンドラインの引数定義に利用する形式。</returns>
            public string GetNamesWithPrefix()
            {
                // Same shape as GetNames but with prefixes, for example "-o, --output".
                if (string.IsNullOrEmpty(this.Attribute.ShortName))
                {
                    return this.GetLongNameWithPrefix() ?? string.Empty;
                }

                if (string.IsNullOrEmpty(this.Attribute.LongName))
                {
                    return this.GetShortNameWithPrefix() ?? string.Empty;
                }

                return this.GetShortNameWithPrefix() + NameSeparator + this.GetLongNameWithPrefix();
            }

            /// <summary>
            /// 使用方法表示用の文字列を作成します。
            /// </summary>
            /// <returns>使用方法表示用の文字列。</returns>
            public override string CreateUsageText()
            {
                var text = default(string);
                // The short form is preferred; a long-only option is shown as "--output=" so that
                // the value label reads as an attached value.
                if (!string.IsNullOrEmpty(this.Attribute.ShortName))
                {
                    text = this.GetShortNameWithPrefix();
                }
                else
                {
                    text = this.GetLongNameWithPrefix() + "=";
                }

                if (!this.IsFlagOption)
                {
                    text += string.Format("<{0}>", this.GetValueName());
                    if (this.CanHaveValues)
                    {
                        text += HelpMultiValuesPostfix;
                    }
                }

                // Options not marked required are bracketed, as in "[-v]".
                if (!this.Attribute.IsRequired)
                {
                    return string.Format("[{0}]", text);
                }

                return text;
            }

            /// <summary>
            /// ヘルプ表示時のラベルの文字列を作成します。
            /// </summary>
            /// <returns>ヘルプ表示時のラベルの文字列。</returns>
            public override string CreateHelpLabel()
            {
                var shortName = this.GetShortNameWithPrefix();
                var longName = this.GetLongNameWithPrefix();
                var names = shortName;

                if (string.IsNullOrEmpty(shortName))
                {
                    names = longName;
                }
                else if (!string.IsNullOrEmpty(longName))
                {
                    names += string.Format(", {0}", longName);
                }

                if (this.IsFlagOption)
                {
                    return names;
                }
                else
                {
                    var valueName = this.GetValueName();
                    if (this.CanHaveValues)
                    {
                        valueName += HelpMultiValuesPostfix;
                    }

                    return string.Format("{0} <{1}>", names, valueName);
                }
            }

            /// <summary>
            /// コマンドラインで指定された値をリストに追加します。
            /// </summary>
            /// <param name="value">値。</param>
            public void AddOptionValue(string value)
            {
                // Null, which arrives when an option needing a value is the last argument, is
                // ignored.
                if (value != null)
                {
                    this.values.Add(value);
                }
            }

            /// <summary>
            /// 指定されたオブジェクトに、値を設定します。
            /// </summary>
            /// <param name="target">値を設定するオブジェクト。</param>
            /// <exception cref="InvalidCommandLineArgsException">この要素が必須であるにも関わらず、値が指定されていない場合。</exception>
            /// <exception cref="ArgumentNullException"><paramref name="target"/> が <c>null</c> です。</exception>
            public void SetValuesToProperty(object target)
            {
                Ensure.Argument.NotNull(target);

                // Collected command-line values win; otherwise a required option fails, and an
                // optional one falls back to the attribute's default.
                if (this.values.Count > 0)
                {
                    this.SetValuesToProperty(target, this.values);
                }
                else if (this.Attribute.IsRequired)
                {
                    // 値が指定されていないのに、必須の場合は例外を発生
                    throw new InvalidCommandLineArgsException(
                        this.Name, string.Format(
                            CommandLineErrorMessages.OptionValueRequired, this.Name));
                }
                else
                {
                    // 値が指定されていないが、必須でない場合はデフォルト値が指定されていれば利用
                    if (this.Attribute.DefaultValue != null)
                    {
                        // The default goes through the same conversion as parsed values, so on an
                        // array property a single default becomes a one-element array.
                        this.SetValuesToProperty(target, new object[] { this.Attribute.DefaultValue });
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// ヘルプ表示フラグのためのオプション定義のための情報を表します。
        /// </summary>
        private sealed class CommandLineHelpOption : CommandLineOption
        {
            #region Constructor(s)
            /// <summary>
            /// そのプロパティの情報から、オブジェクトを初期化します。
            /// </summary>
            /// <param name="propertyInfo">引数の要素を表す <see cref="PropertyInfo"/>。</param>
            public CommandLineHelpOption(PropertyInfo propertyInfo)
                : base(propertyInfo)
            {
                // A help option must be a bool property; the check runs when options are
                // enumerated, so a wrong type throws as soon as options are listed for parsing or
                // help.
                if (!this.IsFlagOption)
                {
                    throw new InvalidCommandLineArgsException(
                        this.Name, string.Format(CommandLineErrorMessages.HelpOptionMustBeFlagOption, this.Name));
                }
            }
            #endregion

            #region Property(ies)
            /// <summary>
            /// 属性情報を取得します。
            /// </summary>
            private CommandLineHelpOptionAttribute Attribute
            {
                get { return (CommandLineHelpOptionAttribute)base.Attribute; }
            }
            #endregion

            #region Method(s)
            /// <summary>
            /// 指定されたプロパティ情報がこのコマンドライン解析の ヘルプオプションをサポートするかどうかを取得します。
            /// </summary>
            /// <param name="propertyInfo">プロパティ情報。</param>
            /// <returns>サポートする場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
            public static new bool IsSupportedProperty(PropertyInfo propertyInfo)
            {
                // Selected by its own attribute; CreateOption tests this after the argument-file
                // attribute.
                return PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineHelpOptionAttribute>(
                    propertyInfo) != null;
            }
            #endregion
        }

        /// <summary>
        /// 引数セット定義のファイルを指定するコマンドラインオプションの定義の情報を表します。
        /// </summary>
        private sealed class CommandLineArgFileOption : CommandLineOption
        {
            #region Constructor(s)
            /// <summary>
            /// そのプロパティの情報から、オブジェクトを初期化します。
            /// </summary>
            /// <param name="propertyInfo">引数の要素を表す <see cref="PropertyInfo"/>。</param>
            /// <exception cref="InvalidCommandLineArgsException"><paramref name="propertyInfo"/> の型が <see cref="string"/> ではありません。</exception>
            public CommandLineArgFileOption(PropertyInfo propertyInfo)
                : base(propertyInfo)
            {
                // An argument-file option must be a string property, so only the last file path
                // given ends up in the output object.
                if (propertyInfo.PropertyType != typeof(string))
                {
                    throw new InvalidCommandLineArgsException(
                        this.Name,
                        string.Format(
                            CommandLineErrorMessages.ArgFileOptionPropertyTypeMustBeString, propertyInfo.Name));
                }
            }
            #endregion

            #region Property(ies)
            /// <summary>
            /// 属性情報を取得します。
            /// </summary>
            private CommandLineArgFileOptionAttribute Attribute
            {
                get { return (CommandLineArgFileOptionAttribute)base.Attribute; }
            }
            #endregion

            #region Method(s)
            /// <summary>
            /// 指定されたプロパティ情報がこのコマンドライン解析をサポートするかどうかを取得します。
            /// </summary>
            /// <param name="propertyInfo">プロパティ情報。</param>
            /// <returns>サポートする場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
            public static new bool IsSupportedProperty(PropertyInfo propertyInfo)
            {
                return PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineArgFileOptionAttribute>(
                    propertyInfo) != null;
            }
            #endregion
        }

        /// <summary>
        /// コマンドラインで定義されている値配列引数の定義の情報を表します。
        /// </summary>
        private sealed class CommandLineValues : CommandLineElement
        {
            #region Member(s)
            /// <summary>
            /// 値のリストを表します。
            /// </summary>
            private readonly List<string> values = new List<string>();
            #endregion

            #region Constructor(s)
            /// <summary>
            /// そのプロパティの情報から、オブジェクトを初期化します。
            /// </summary>
            /// <param name="propertyInfo">引数の要素を表す <see cref="PropertyInfo"/>。</param>
            public CommandLineValues(PropertyInfo propertyInfo)
                : base(propertyInfo)
            {
            }
            #endregion

            #region Property(ies)
            /// <summary>
            /// 属性情報を取得します。
            /// </summary>
            private CommandLineValuesAttribute Attribute
            {
                get { return (CommandLineValuesAttribute)base.Attribute; }
            }
            #endregion

            #region Method(s)
            /// <summary>
            /// 指定されたプロパティ情報がこのコマンドライン解析をサポートするかどうかを取得します。
            /// </summary>
            /// <param name="propertyInfo">プロパティ情報。</param>
            /// <returns>サポートする場合は <c>true</c>、そうではない場合は <c>false</c>。</returns>
            public static bool IsSupportedProperty(PropertyInfo propertyInfo)
            {
                // At most one property may qualify, which FindValues enforces.
                return PropertyInfoAttributeAccessor.GetCustomAttribute<CommandLineValuesAttribute>(
                    propertyInfo) != null;
            }

            /// <summary>
            /// 使用方法表示用の文字列を作成します。
            /// </summary>
            /// <returns>使用方法表示用の文字列。</returns>
            public override string CreateUsageText()
            {
                // Usage shows the help label, bracketed unless required, as in "[<arg>...]" for an
                // optional array.
                var label = this.CreateHelpLabel();
                if (!this.Attribute.IsRequired)
                {
                    return string.Format("[{0}]", label);
                }

                return label;
            }

            /// <summary>
            /// ヘルプ表示時のラベルの文字列を作成します。
            /// </summary>
            /// <returns>ヘルプ表示時のラベルの文字列。</returns>
            public override string CreateHelpLabel()
            {
                // Values have no option name, so only the value label is shown.
                var name = string.Format("<{0}>", this.GetValueName());
                if (this.CanHaveValues)
                {
                    return name + HelpMultiValuesPostfix;
                }

                return name;
            }

            /// <summary>
            /// コマンドラインで指定された値をリストに追加します。
            /// </summary>
            /// <param name="value">値。</param>
            public void AddValue(string value)
            {
                // A null entry in the argument array ends up here, since IsOption treats null as a
                // non-option.
                Ensure.Argument.NotNull(value);

                this.values.Add(value);
            }

            /// <summary>
            /// 指定されたオブジェクトに、値を設定します。
            /// </summary>
            /// <param name="target">値を設定するオブジェクト。</param>
            /// <exception cref="MemberAccessException">オブジェクトに値を設定できませんでした。</exception>
            /// <exception cref="ArgumentNullException"><paramref name="target"/> が <c>null</c> です。</exception>
            public void SetValueToProperty(object target)
            {
                Ensure.Argument.NotNull(target);

                // With no positional values the base method returns early, so required values
                // are checked here.
                if (this.values.Count == 0 && this.Attribute.IsRequired)
                {
                    throw new InvalidCommandLineArgsException(
                        this.Name, string.Format(CommandLineErrorMessages.ValuesRequired, this.GetValueName()));
                }

                // The shared conversion then sets an array or, for a scalar property, the last
                // positional value.
                this.SetValuesToProperty(target, this.values);
            }
            #endregion
        }
        #endregion
    }
}
