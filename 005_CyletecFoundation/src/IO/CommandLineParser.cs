/*
 * Parses command-line argument strings into parameter objects whose option, subcommand and
 * positional-value properties are listed through CommandLineUtility. ParseArgs handles one
 * parameter type with at most one subcommand level. ParseArgsWithJobList adds a global-parameter
 * type, nested subcommands and a job-list file, where each line is parsed as its own set of
 * arguments. Both paths build a Context per level and sort every argument into the "--" cancel
 * token, an option, a subcommand name or a positional value, expanding argument files inline.
 * Failures are collected on the Context through Fail instead of stopping the scan. Parsed values
 * are then applied to the output objects, help, version or error text is written through the
 * settings writers, and finally the error action runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyletec.Foundation.Contracts;
using Cyletec.Foundation.Resources;
using Cyletec.Foundation.Text;

namespace Cyletec.Foundation.IO
{
    /// <summary>
    /// コマンドライン引数を解析するクラスです。
    /// </summary>
    public class CommandLineParser
    {
        #region Private constants

        // Character for separating options from arguments
        private const char ArgSeparator = ' ';

        // Prefix character for options
        private const char OptionPrefixChar = '-';

        // ParseArgs scanning cancellation token
        private const string OptionParseCancelToken = "--";

        // The line start mark of a comment in the argument file
        private const string ArgFileCommentLineMark = "#";

        // Characters to escape (used only in argument file)
        private const char ArgFileEscapeChar = '\\';

        // Refer to the 7.1.11 of "POSIX.1-2008"
        private const int ShortNameLengthWithOptionPrefix = 2; // = "-x".Length

        // Refer to the 7.1.11 of "POSIX.1-2008"
        private const int LongNameMinLengthWithOptionPrefix = 4; // = "--xx".Length

        #endregion

        #region Private static fields

        /// <summary>
        /// Used with Split(separators, 2), which splits only at the first '=': "--name=a=b" gives
        /// ["--name", "a=b"], so later '=' characters stay in the value.
        /// </summary>
        private static readonly char[] OptionValueSeparators = new[] { '=' };

        /// <summary>
        /// Returned by Default, so every caller of Default shares this one instance and its single
        /// settings object.
        /// </summary>
        private static readonly CommandLineParser DefaultParser = new CommandLineParser();

        #endregion

        #region Private fields

        /// <summary>
        /// Set by every constructor and never null afterwards. The parse methods update it from the
        /// parameter types' attributes, and the message writers read its writers, application name,
        /// description and version from it.
        /// </summary>
        private CommandLineParserSettings settings;

        #endregion

        #region Public methods

        //---- Job list ----

        /// <summary>
        /// 引数リストを解析します。解析に失敗した場合は <see cref="ArgumentException"/> をスローします。
        /// </summary>
        /// <typeparam name="TGlobalParam">グローバルオプションの解析結果を格納する型を指定します。</typeparam>
        /// <typeparam name="TParam">解析結果を格納する型を指定します。</typeparam>
        /// <param name="args">引数リストをパースする文字列のコレクションを指定します。通常は Main(string[] args) の args を渡します。</param>
        /// <param name="result">解析結果を返します。</param>
        /// <param name="jobResult">解析結果を返します。</param>
        /// <returns>解析に成功したら true、失敗なら false。</returns>
        public bool ParseArgsWithJobList<TGlobalParam, TParam>(IEnumerable<string> args, out TGlobalParam result, out List<TParam> jobResult) where TParam : class, new() where TGlobalParam : class, new()
        {
            // The default action throws on the first error that ExecuteErrorAction hands it. Any
            // remaining errors are not passed on, and the bool result is never returned on
            // failure. By then WriteMessageWithJobList has already sent the error text to the
            // error writer.
            Action<CommandLineErrorInfo> errorAction = (info) =>
            {
                throw new ArgumentException(info.ErrorMessage);
            };
            return ParseArgsWithJobList<TGlobalParam, TParam>(args, out result,out jobResult, errorAction);
        }

        /// <summary>
        /// 引数リストを解析して結果を <typeparamref name="TParam"/> で指定した型の結果を実装するクラスに保持します。 
        /// </summary>
        /// <typeparam name="TGlobalParam">グローバルオプションの解析結果を格納する型を指定します。</typeparam>
        /// <typeparam name="TParam">解析結果を格納する型を指定します。</typeparam>
        /// <param name="args">引数リストをパースする文字列のコレクションを指定します。通常は Main(string[] args) の args を渡します。</param>
        /// <param name="result">解析結果を返します。</param>
        /// <param name="jobResult">解析結果を返します。</param>
        /// <param name="errorAction">解析中にエラーが起こった時に実行されるアクションを登録します。エラーがなければ登録したアクションは実行されません。</param>
        /// <returns>解析に成功したら true、失敗なら false。</returns>
        public bool ParseArgsWithJobList<TGlobalParam, TParam>(IEnumerable<string> args, out TGlobalParam result, out List<TParam> jobResult, Action<CommandLineErrorInfo> errorAction) where TParam : class, new() where TGlobalParam : class, new()
        {
            // Both types are applied before any parsing, so the writers and names that are read at
            // the end of ParseImpl already reflect their attributes.
            settings.UpdateFromParamAttribute(typeof(TGlobalParam));
            settings.UpdateFromParamAttribute(typeof(TParam));

            // args を配列にする
            var inputCollection = args as string[] ?? args.ToArray();

            // 結果となるクラスを生成する
            TGlobalParam output = new TGlobalParam();
            List<TParam> outputList = new List<TParam>();

            // まずは Option を解析する
            var context = new Context(CommandLineUtility.EnumerateOptions(typeof(TGlobalParam)).ToArray(), new CommandLineOption[0], CommandLineUtility.EnumerateOptions(typeof(TParam)).ToArray(), CommandLineUtility.EnumerateReservedOptionsWithJobList().ToArray(), CommandLineUtility.EnumerateSubCommands(typeof(TParam)).ToArray(), CommandLineUtility.EnumerateValues(typeof(TParam)), errorAction);

            // context is passed both as the current level and as the root. ParseImpl contains no
            // yield, so it runs fully during this call. Each element is one job's TParam, or null
            // where that job failed. The sequence has no elements when help or version was
            // requested.
            var results = ParseImpl<TGlobalParam, TParam>(inputCollection, context, context, null).ToArray() ;
            // Null entries mark failed jobs and are dropped, so jobResult holds only the
            // successful ones.
            jobResult = results.Where(x => !object.ReferenceEquals(x, null)).ToList();
            // GlobalParamObject is filled in at the end of the first ParseImpl call to reach its
            // output-building step, and it is not replaced after that.
            result = (TGlobalParam)context.GlobalParamObject;
            
            // The result is false as soon as any job failed. An empty result, as produced when
            // help or version is requested, gives true.
            return results.All(x => !object.ReferenceEquals(x, null));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Recursive parse for the job-list path. context is the level being scanned and
        /// rootContext is the top level from which output is built. jobListPath carries the last
        /// job-list path seen across argument-file and subcommand recursion. It returns the per-job
        /// results when a job list was read, and otherwise one TParam (null on error) or none for
        /// help or version.
        /// </summary>
        private IEnumerable<TParam> ParseImpl<TGlobalParam, TParam>(string[] args, Context context, Context rootContext, String jobListPath) where TParam : class, new() where TGlobalParam : class, new()
        {
            try
            {
                // Advancing i by each step's consumed count keeps an option and its separate value
                // from being scanned twice.
                for (var i = 0; i < args.Length; ++i)
                {
                    // Clears the per-argument fields so a name, value or option from the previous
                    // argument cannot leak into this one's handling or error messages.
                    context.ResetArgParams();

                    context.CurrentArg = args[i];

                    //---- optional args ----

                    if (!context.IsOptionParseCancelled)
                    {
                        // When the type has subcommands, a bare "help" is treated as the long help
                        // option. For example, "help build" becomes "--help" followed by "build".
                        // The help option does not consume "build", so "build" is still matched as
                        // a subcommand below.
                        if (context.CurrentArg == "help" && context.SubCommandProperties.Any())
                        {
                            context.CurrentArg = context.HelpOption.GetLongNameWithPrefix();
                        }

                        // After "--", every later argument at this level is positional. Subcommand
                        // names are no longer recognized either, because matching them is inside
                        // this same check.
                        if (context.CurrentArg == OptionParseCancelToken)
                        {
                            context.IsOptionParseCancelled = true;
                            continue;
                        }

                        // NextArg is null for the last argument. Options that take a value read it
                        // from here when no "=" value was given.
                        context.NextArg = i + 1 < args.Length ? args[i + 1] : null;
                        var parsedLength = 0;
                        try
                        {
                            // Returns 0 when the argument is not an option, 1 when only the
                            // current argument was used, and 2 when the next argument was taken as
                            // the option's value.
                            parsedLength = ParseOptionalArgs(context);
                        }
                        catch (InvalidCommandLineArgsException ex)
                        {
                            context.Fail(ex.ErrorInfo);
                            // Together with the loop's own increment this skips the following
                            // argument too. With "--bogus x", both strings are dropped after the
                            // error is recorded.
                            ++i;
                            continue;
                        }

                        if (parsedLength > 0)
                        {
                            // When the option just parsed is the argument-file option, the file's
                            // arguments are spliced in ahead of the arguments still unscanned. The
                            // same context then re-parses the combined list and this call returns
                            // its result.
                            var argfileOption = context.CurrentOption as CommandLineArgFileOption;
                            if (argfileOption != null)
                            {
                                // The most recently recorded value is the path just given, because
                                // this option may have been used before and its Values list keeps
                                // every value.
                                var argfilePath = argfileOption.Values[argfileOption.Values.Count - 1];
                                var argFileArgs = ReadArgsFromArgFile(argfilePath, context);

                                // Skip(i + parsedLength) keeps only the arguments after the option
                                // and its value. For example, if the option is at index 2 and its
                                // value at index 3, parsing resumes from index 4.
                                var optimizedArgs = argFileArgs.Concat(args.Skip(i + parsedLength)).ToArray();

                                return ParseImpl<TGlobalParam, TParam>(optimizedArgs, context, rootContext,jobListPath);
                            }

                            var jobListOption = context.CurrentOption as CommandLineJobListOption;
                            if (jobListOption != null)
                            {
                                // Only the path is kept here. The file is read after the scan
                                // finishes, so options that follow the job-list option on the same
                                // line still apply. If the option is given twice, the last path
                                // wins.
                                jobListPath = jobListOption.Values[jobListOption.Values.Count - 1];
                            }

                            // Combined with the loop increment this advances by parsedLength. An
                            // option whose value was the next argument moves i forward by two.
                            i += parsedLength - 1;
                            continue;
                        }

                        // Sub Command がマッチしたら SubContext をセットして終了する
                        var subCommand = context.SubCommandProperties.FirstOrDefault(command => command.Name == context.CurrentArg);
                        // Names are compared exactly, and only while option parsing has not been
                        // cancelled. The remaining arguments are handed to a nested parse.
                        if (subCommand != null)
                        {
                            var type = subCommand.PropertyInfo.PropertyType;
                            // The sub-level inherits the root's global options. Its ancestor list
                            // is this level's options plus this level's own ancestors, so parent
                            // options are still accepted after the subcommand name. It reuses the
                            // root's reserved option instances, so a help or version request
                            // recorded at any depth is visible from the root.
                            var subContext = new Context(rootContext.GlobalProperties, context.OptionProperties.Concat(context.AncestorsProperties).ToArray(), CommandLineUtility.EnumerateOptions(type).ToArray(), rootContext.ReservedOptions, CommandLineUtility.EnumerateSubCommands(type).ToArray(), CommandLineUtility.EnumerateValues(type), context.ErrorAction);
                            // Keeps the global-option restriction that applies inside job-list
                            // lines at every subcommand depth.
                            subContext.AcceptGlobalProperties = context.AcceptGlobalProperties;
                            // These links form the chain that the output-building step walks from
                            // rootContext to reach every level, so they must be set before the
                            // nested call.
                            context.SubContext = subContext;
                            context.SubCommand = subCommand;

                            var subArgs = args.Skip(i + 1).ToArray();

                            // The nested call scans the rest of the arguments and, at its end,
                            // builds and returns the output for the whole chain starting from
                            // rootContext.
                            var result = ParseImpl<TGlobalParam, TParam>(subArgs, subContext, rootContext, jobListPath);

                            // The nested call has already built its result. Unlinking here stops
                            // this job's chain from being seen by later jobs that reuse the same
                            // context.
                            context.SubContext = null;
                            context.SubCommand = null;

                            return result;
                        }
                    }

                    //---- positional args ----

                    try
                    {
                        // A positional argument always consumes exactly one string, so i is not
                        // moved further here.
                        var parsedLength = ParsePositionalArgs(context);
                        i += parsedLength - 1;
                    }
                    catch (InvalidCommandLineArgsException ex)
                    {
                        context.Fail(ex.ErrorInfo);    
                        // As with option errors, the argument after a failed positional one is
                        // skipped as well.
                        ++i;
                    }
                }



                // Runs only after the whole line was scanned, so the job list is read with global
                // options already recorded on the root.
                if (!string.IsNullOrEmpty(jobListPath))
                {
                    var jobList = ReadArgsFromJobListFile(jobListPath);

                    // 設定ファイルには設定を記入してなくてはならない。
                    if (jobList.Length == 0)
                    {
                        // A job-list file with no usable lines is an error. The outer catch
                        // records it, and the output-building step then runs.
                        throw new InvalidCommandLineArgsException("job-list", String.Format(CommandLineErrorMessages.ArgMustNotEmptyJobListFile, jobListPath));
                    }
                    // From here on AddOptionValue rejects global options, so a job line cannot
                    // change settings that belong to the whole run.
                    context.AcceptGlobalProperties = false;

                    var outputList = new List<TParam>();

                    // Each job line is parsed as if it were a full command line against the same
                    // context. Its option values and errors are saved before and restored after.
                    foreach(var job in jobList){

                        //---- Recursive call Parseimpl() ----
                        try
                        {
                            // A "--" in an earlier job or in the main line must not make this
                            // job's options positional.
                            context.IsOptionParseCancelled = false;
                            // Saves every option's values, the positional values and the current
                            // error count. PopState in the finally block undoes exactly what this
                            // job added.
                            context.PushState();

                            // jobListPath starts as null, so the nested call does not read this
                            // file again. The nested call writes its own messages and runs the
                            // error action for this job before returning.
                            outputList.AddRange(this.ParseImpl<TGlobalParam, TParam>(job, context, rootContext, null));
                        }
                        catch (InvalidCommandLineArgsException ex)
                        {
                            context.Fail(ex.ErrorInfo);
                            continue;
                        }
                        finally
                        {
                            // Runs even after a failure. This job's values and errors are
                            // discarded and the success flag is recomputed from what was there
                            // before the job.
                            context.PopState();
                        }
                    }
                    // Returns only the per-job results. No separate output is built for the line
                    // that named the job list.
                    return outputList;
                }
            }
            catch (InvalidCommandLineArgsException ex)
            {
                // Catches errors such as a missing or empty job-list file. Execution then falls
                // through to build an output with the error recorded.
                context.Fail(ex.ErrorInfo);
            }
            {
                // Builds the output by walking from the root along SubContext. At each level with
                // a chosen subcommand, it creates that subcommand's object and stores it on the
                // parent object, then applies that level's parsed values. The walk continues down
                // to the deepest level.
                var parentContext = rootContext;
                {
                    // 結果となるクラスを生成する
                    var output = new TParam();
                    // parentOutput is the object that receives the current level's values. It
                    // starts as the root TParam and becomes each newly created subcommand object
                    // in turn.
                    Object parentOutput = output;
                    {
                        // 階層の深いクラスにパースされたプロパティをセットする
                        while (parentContext != null)
                        {
                            Object result = null;
                            if (parentContext.SubCommand != null)
                            {
                                try
                                {
                                    // The subcommand's parameter object is created from the root
                                    // output and stored into the parent object's property. It then
                                    // becomes the target for the next level.
                                    result = parentContext.SubCommand.CreateParamInstanceWithJobList(output);
                                    parentContext.SubCommand.SetValueToPropertyWithJobList(parentOutput, result);
                                }
                                catch (InvalidCommandLineArgsException ex)
                                {
                                    // Failures are recorded on context, the deepest level scanned
                                    // in this call, which IsErrored consults. The walk stops
                                    // there.
                                    context.Fail(ex.ErrorInfo);
                                    break;
                                }
                            }
                            else
                                if (!rootContext.IsErrored && parentContext.SubCommandProperties.Any())
                                {
                                    try
                                    {
                                        // The exception is thrown and caught at once only to
                                        // obtain its ErrorInfo for Fail.
                                        throw new InvalidCommandLineArgsException(null, CommandLineErrorMessages.SubCommandMustBeUsed);
                                    }
                                    catch (InvalidCommandLineArgsException ex)
                                    {
                                        context.Fail(ex.ErrorInfo);
                                        break;
                                    }
                                }

                            // Applies either the chosen subcommand properties or the options and
                            // positional values of this level, depending on whether a subcommand
                            // was specified.
                            ApplyToOutputObject(parentOutput, parentContext);

                            parentContext = parentContext.SubContext;
                            // At the deepest level result stays null, but parentContext is also
                            // null by then, so the loop ends.
                            parentOutput = result;
                        }

                        // Global options are applied only on the first call to reach this point.
                        // In the job-list path that is the first job, and later jobs keep the same
                        // global object.
                        if (rootContext.GlobalParamObject == null)
                        {
                            TGlobalParam globalParamResult = new TGlobalParam();
                            // Failures from applying global options are recorded on rootContext.
                            ApplyGlobalOptions(globalParamResult, rootContext);

                            rootContext.GlobalParamObject = globalParamResult;
                        }


                        // ヘルプやバージョンの文字列を出力する
                        // 他にもエラーが無いか調べているので ApplyToOutputObject() の後で実施する必要がある
                        // 先にWriterを行う
                        WriteMessageWithJobList(rootContext, typeof (TGlobalParam),  typeof(TParam));

                        // IsErrored follows SubContext to the deepest linked level and ignores
                        // failures when help or version was requested.
                        if (rootContext.IsErrored)
                        {
                            rootContext.ExecuteErrorAction();
                            // A null output tells ParseArgsWithJobList that this job failed.
                            output = null;
                        }

                        // Yields no result when help or version was requested and exactly one
                        // result otherwise, so such a request produces no job.
                        return Enumerable.Repeat(output, (rootContext.IsHelpRequested || rootContext.IsVersionRequested) ? 0 : 1);


                    }
                }
            }
        }
        /// <summary>
        /// Reads a job-list file where each line becomes one job's argument array. Lines are split
        /// on spaces with backslash as escape and empty items removed. Blank lines and lines
        /// starting with "#" are skipped, so they never become jobs.
        /// </summary>
        private string[][] ReadArgsFromJobListFile(string filePath)
        {
            // A missing file is reported under the "job-list" name with the path as the element
            // value.
            if (!File.Exists(filePath))
            {
                throw new InvalidCommandLineArgsException("job-list", filePath, String.Format(CommandLineErrorMessages.JobListFileNotFound, filePath));
            }
            var splitterSettings = new TextSplitterSettings() { Separator = ' ', EscapeChar = '\\', RemoveStandaloneEscapeChar = false, RemoveEmptyEntries = true };
            var textSplitter = new TextSplitter(splitterSettings);
            // One splitter context is shared by all lines, so it tracks the file position across
            // lines for the error messages below.
            var textSplitterContext = new TextSplitterContext();

            var resultList = new List<String[]>();

            using (var reader = new StreamReader(filePath))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }

                    // Skip a comment line
                    if (IsArgFileCommentLine(line))
                    {
                        continue;
                    }

                    var items = new List<String>();

                    try
                    {
                        foreach (var item in textSplitter.ParseNextLine(textSplitterContext, line))
                        {
                            items.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any splitter exception is turned into an argument error that carries the
                        // file path and the position, with one added to each coordinate, plus the
                        // exception text.
                        throw new InvalidCommandLineArgsException(
                            "job-list",
                            filePath,
                            string.Format(
                            CommandLineErrorMessages.FailedToCommandLineArgFile,
                            filePath,
                            textSplitterContext.LineNumber + 1,
                            textSplitterContext.CharNumber + 1, ex.ToString())
                            );
                    }

                    // A line that ends while the splitter is still inside a token is rejected,
                    // because a job's arguments cannot run across lines.
                    if (textSplitterContext.IsInToken)
                    {
                        throw new InvalidCommandLineArgsException(
                            "job-list",
                            filePath,
                            string.Format(
                            CommandLineErrorMessages.ArgMustNotHasLineFeedsInJobListFile,
                            filePath,
                            textSplitterContext.LineNumber + 1,
                            textSplitterContext.CharNumber + 1)
                            );
                    }

                    // A line that yields no items, such as one made only of spaces, is dropped
                    // rather than creating an empty job.
                    if (items.Count > 0)
                    {
                        resultList.Add(items.ToArray());
                    }
                }
            }

            return resultList.ToArray();
        }
        /// <summary>
        /// 初期設定をして <see cref="CommandLineParser"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public CommandLineParser()
        {
            // Uses default settings. The Default instance is built this way.
            this.settings = new CommandLineParserSettings();
        }

        /// <summary>
        /// 設定を指定して <see cref="CommandLineParser"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="settings">設定を指定します。</param>
        public CommandLineParser(CommandLineParserSettings settings)
        {
            Ensure.Argument.NotNull(settings);
            this.settings = settings;
        }

        /// <summary>
        /// 構成を指定して <see cref="CommandLineParser"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="configuration">設定に関する処理を記述した action。</param>
        public CommandLineParser(Action<CommandLineParserSettings> configuration)
        {
            // The callback receives the fresh settings object and can change it before any parse
            // uses it.
            Ensure.Argument.NotNull(configuration);
            this.settings = new CommandLineParserSettings();

            configuration(this.settings);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// 規定設定でインスタンス化された <see cref="CommandLineParser"/> オブジェクトを返します。
        /// </summary>
        public static CommandLineParser Default
        {
            get
            {
                return DefaultParser;
            }
        }

        /// <summary>
        /// コマンドラインパーサーの設定情報を返します。
        /// </summary>
        public CommandLineParserSettings Settings
        {
            get
            {
                // Returns the live settings object, so changes made through it affect later parses
                // on this instance.
                return this.settings;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// 引数リストを解析します。解析に失敗した場合は <see cref="ArgumentException"/> をスローします。
        /// </summary>
        /// <typeparam name="TParam">解析結果を格納する型を指定します。</typeparam>
        /// <param name="args">引数リストをパースする文字列のコレクションを指定します。通常は Main(string[] args) の args を渡します。</param>
        /// <param name="result">解析結果を返します。</param>
        /// <returns>解析に成功したら true、失敗なら false。</returns>
        public bool ParseArgs<TParam>(IEnumerable<string> args, out TParam result)
            where TParam : class, new()
        {
            // Same as the job-list overload: the first error makes this method throw
            // ArgumentException instead of returning false.
            Action<CommandLineErrorInfo> errorAction = (info) =>
            {
                throw new ArgumentException(info.ErrorMessage);
            };

            return ParseArgs<TParam>(args, out result, errorAction);
        }

        /// <summary>
        /// 引数リストを解析して結果を <typeparamref name="TParam"/> で指定した型の結果を実装するクラスに保持します。 
        /// </summary>
        /// <typeparam name="TParam">解析結果を格納する型を指定します。</typeparam>
        /// <param name="args">引数リストをパースする文字列のコレクションを指定します。通常は Main(string[] args) の args を渡します。</param>
        /// <param name="result">解析結果を返します。</param>
        /// <param name="errorAction">解析中にエラーが起こった時に実行されるアクションを登録します。エラーがなければ登録したアクションは実行されません。</param>
        /// <returns>解析に成功したら true、失敗なら false。</returns>
        public bool ParseArgs<TParam>(IEnumerable<string> args, out TParam result, Action<CommandLineErrorInfo> errorAction)
            where TParam : class, new()
        {
            // Updated before parsing so the application name, writers and other settings used by
            // WriteMessage reflect the type's attributes.
            this.settings.UpdateFromParamAttribute(typeof(TParam));

            // args を配列にする
            var inputCollection = args as string[] ?? args.ToArray();

            // 結果となるクラスを生成する
            TParam output = new TParam();

            // パースする
            var context = ParseImpl(inputCollection, output, errorAction, false);

            // ヘルプやバージョンの文字列を出力する
            // 他にもエラーが無いか調べているので ApplyToOutputObject() の後で実施する必要がある
            WriteMessage(context, typeof(TParam));

            // IsErrored is false when help or version was requested, so such requests never run
            // the error action.
            if (context.IsErrored)
            {
                context.ExecuteErrorAction();
            }

            // IsSucceeded is false for a help or version request even with no errors. In that case
            // result is null and the method returns false.
            result = context.IsSucceeded ? output : null;

            return context.IsSucceeded;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Single-level parse into an existing object. It tries a subcommand at the first argument,
        /// otherwise scans options and positional values, and then checks that a required
        /// subcommand was given. Values are applied to output even when errors were recorded. When
        /// isSubCommandParsing is true, a subcommand type that itself has subcommands is rejected,
        /// which limits ParseArgs to one level.
        /// </summary>
        private Context ParseImpl(string[] args, object output, Action<CommandLineErrorInfo> errorAction, bool isSubCommandParsing)
        {
            Ensure.Argument.NotNull(args);
            Ensure.Argument.NotNull(output);

            var type = output.GetType();
            // Runs before any argument is read, so problems in the type's property declarations
            // are found even for an empty argument list.
            CommandLineUtility.ValidateProperties(type);

            if (isSubCommandParsing && CommandLineUtility.HasSubCommands(type))
            {
                throw new InvalidOperationException(CommandLineErrorMessages.SubCommandMultilayered);
            }

            // Uses the constructor without global or ancestor options, so only this type's own
            // options and the reserved ones are recognized.
            var context = new Context(CommandLineUtility.EnumerateOptions(type).ToArray(), CommandLineUtility.EnumerateReservedOptions().ToArray(), CommandLineUtility.EnumerateSubCommands(type).ToArray(), CommandLineUtility.EnumerateValues(type), errorAction);

            try
            {
                // SubCommand(コマンド)を先に解析する
                ParseSubCommand(args, context, output);

                // SubContext が作られなければ Option と PositionalArgs の解析に入る
                var hasSubCommand = context.SubContext != null;
                if (!hasSubCommand)
                {
                    // Options and positional values are scanned only when no subcommand matched.
                    // After a subcommand, all remaining arguments belong to the sub-parse.
                    ParseOptionalAndPositionalArgs(args, context);
                }

                // Inside the try block, so a missing required subcommand becomes a recorded
                // failure rather than an exception.
                CheckSubCommandUsed(context);
            }
            catch (InvalidCommandLineArgsException ex)
            {
                context.Fail(ex.ErrorInfo);
            }

            // ここでプロパティに値をセットする
            ApplyToOutputObject(output, context);

            return context;
        }

        /// <summary>
        /// Only args[0] can select a subcommand. When it matches, the rest of the arguments are
        /// parsed into a new subcommand object and linked as SubContext.
        /// </summary>
        private void ParseSubCommand(string[] args, Context context, object parentParam)
        {
            if (args.IsEmpty() || context.SubCommandProperties.IsEmpty())
            {
                return;
            }

            // Sub command がマッチしたら SubContext をセットして終了する
            var subCommand = context.SubCommandProperties.FirstOrDefault(command => command.Name == args[0]);
            if (subCommand == null)
            {
                // A bare "help" is rewritten in the array itself into the long help option. The
                // later scan then sees it as an option. In ParseArgs this array is the caller's
                // own array when a string[] was passed.
                if (args[0] == "help")
                {
                    args[0] = context.HelpOption.GetLongNameWithPrefix();
                }
                return;
            }

            // The subcommand object is created from the parent parameter object. The nested
            // ParseImpl fills it and applies its values.
            var output = subCommand.CreateParamInstance(parentParam);
            var subContext = ParseImpl(args.Skip(1).ToArray(), output, context.ErrorAction, true);
            // Linking the sub-context lets IsSucceeded, IsHelpRequested and the error output
            // include the subcommand's results.
            context.SubContext = subContext;
        }

        /// <summary>
        /// Scans options and positional values at one level. It follows the same consume-count
        /// rules as the job-list loop, but without subcommand matching.
        /// </summary>
        private void ParseOptionalAndPositionalArgs(string[] args, Context context)
        {
            for (var i = 0; i < args.Length; ++i)
            {
                context.ResetArgParams();

                context.CurrentArg = args[i];

                //---- optional args ----

                if (!context.IsOptionParseCancelled)
                {
                    if (context.CurrentArg == OptionParseCancelToken)
                    {
                        context.IsOptionParseCancelled = true;
                        continue;
                    }

                    context.NextArg = i + 1 < args.Length ? args[i + 1] : null;

                    var parsedLength = 0;
                    try
                    {
                        parsedLength = ParseOptionalArgs(context);
                    }
                    catch (InvalidCommandLineArgsException ex)
                    {
                        context.Fail(ex.ErrorInfo);
                        ++i;
                        continue;
                    }

                    if (parsedLength > 0)
                    {
                        var argfileOption = context.CurrentOption as CommandLineArgFileOption;
                        if (argfileOption != null)
                        {
                            // An argument-file option that was just parsed must hold at least one
                            // value. The last value is the file path.
                            Ensure.Operation.NotEquals(0, argfileOption.Values.Count);

                            var argfilePath = argfileOption.Values[argfileOption.Values.Count - 1];
                            var argFileArgs = ReadArgsFromArgFile(argfilePath, context);
                            // The file's arguments are parsed in the same context, after which
                            // scanning resumes with the arguments following the option. A "--"
                            // inside the file stays in effect afterwards, because the cancel flag
                            // lives on the context.
                            ParseOptionalAndPositionalArgs(argFileArgs, context);
                        }

                        i += parsedLength - 1;
                        continue;
                    }
                }

                //---- positional args ----

                try
                {
                    var parsedLength = ParsePositionalArgs(context);
                    i += parsedLength - 1;
                }
                catch (InvalidCommandLineArgsException ex)
                {
                    context.Fail(ex.ErrorInfo);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Reads every non-blank, non-comment line of an argument file into one flat list of
        /// arguments, using the same space and backslash rules as job-list files. Errors are
        /// reported against the option currently being parsed, whose name and value are still on
        /// the context at this point.
        /// </summary>
        private string[] ReadArgsFromArgFile(string filePath, Context context)
        {
            if (!File.Exists(filePath))
            {
                throw new InvalidCommandLineArgsException(
                    context.CurrentElementName,
                    context.CurrentElementValue,
                    string.Format(CommandLineErrorMessages.ArgFileNotFound, filePath));
            }

            var splitterSettings = new TextSplitterSettings()
            {
                Separator = ArgSeparator,
                EscapeChar = ArgFileEscapeChar,
                RemoveStandaloneEscapeChar = false,
                RemoveEmptyEntries = true
            };
            var textSplitter = new TextSplitter(splitterSettings);
            var textSplitterContext = new TextSplitterContext();
            var resultList = new List<string>();

            using (var reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }

                    // Skip a comment line
                    if (IsArgFileCommentLine(line))
                    {
                        continue;
                    }

                    try
                    {
                        foreach (var item in textSplitter.ParseNextLine(textSplitterContext, line))
                        {
                            resultList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidCommandLineArgsException(
                            context.CurrentElementName,
                            string.Format(
                                CommandLineErrorMessages.FailedToCommandLineArgFile,
                                filePath,
                                textSplitterContext.LineNumber + 1,
                                textSplitterContext.CharNumber + 1,
                                ex.ToString()));
                    }

                    // A token left open at the end of a line is rejected, so one argument cannot
                    // span two lines of the file.
                    if (textSplitterContext.IsInToken)
                    {
                        throw new InvalidCommandLineArgsException(
                            context.CurrentElementName,
                            string.Format(
                                CommandLineErrorMessages.ArgMustNotHasLineFeedsInCommandArgFile,
                                filePath,
                                textSplitterContext.LineNumber + 1,
                                textSplitterContext.CharNumber + 1));
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Any string of two or more characters that begins with '-' counts as an option. "-x" and
        /// "-5" are options, while "-" alone and "x" are positional.
        /// </summary>
        private static bool IsOption(string arg)
        {
            // not option string from here
            if (arg == null || arg.Length < ShortNameLengthWithOptionPrefix)
            {
                return false;
            }

            return arg.StartsWith(OptionPrefixChar.ToString());
        }

        /// <summary>
        /// Needs at least four characters and a "--" prefix: "--ab" is long. "--a" is too short and
        /// goes to the short-name parser.
        /// </summary>
        private static bool IsLongNameOption(string arg)
        {
            // not long option string from here
            if (arg == null || arg.Length < LongNameMinLengthWithOptionPrefix)
            {
                return false;
            }

            return arg.StartsWith(OptionParseCancelToken);
        }

        /// <summary>
        /// Only a "#" in the first column marks a comment. " #x" is parsed as arguments.
        /// </summary>
        private static bool IsArgFileCommentLine(string line)
        {
            return line.StartsWith(ArgFileCommentLineMark);
        }

        /// <summary>
        /// A type with subcommands requires one to be chosen, unless a help or version request
        /// makes the rest of the command line irrelevant.
        /// </summary>
        private void CheckSubCommandUsed(Context result)
        {
            // SubCommand must be used, when SubCommand is exists.
            if (!result.HasSubCommands || result.IsSubCommandSpecified)
            {
                return;
            }

            // Skip, if HelpOption or VersionOption is specified.
            if (result.IsHelpRequested || result.IsVersionRequested)
            {
                return;
            }

            throw new InvalidCommandLineArgsException(
                null,
                CommandLineErrorMessages.SubCommandMustBeUsed);
        }

        /// <summary>
        /// Dispatches by prefix length. Non-options return 0, which sends the caller to positional
        /// handling.
        /// </summary>
        private int ParseOptionalArgs(Context context)
        {
            if (!IsOption(context.CurrentArg))
            {
                return 0;
            }

            return IsLongNameOption(context.CurrentArg)
                       ? this.ParseLongNameOptionalArgs(context)
                       : this.ParseShortNameOptionalArgs(context);
        }

        /// <summary>
        /// Handles "--name=value" and "--name value". In the first form the value is inline with
        /// surrounding quotes removed, and 1 is returned. In the second form the value, if the
        /// option needs one, is the next argument and 2 is returned. TrimStart removes every
        /// leading '-'.
        /// </summary>
        private int ParseLongNameOptionalArgs(Context context)
        {
            var longArg = context.CurrentArg.Split(OptionValueSeparators, 2);
            if (longArg.Length == 2)
            {
                // CurrentElementRequiresValue marks that a value was given inline, which makes a
                // flag option reject it.
                context.CurrentElementName = longArg[0].TrimStart(OptionPrefixChar);
                context.CurrentElementValue = TrimDoubleQuotes(longArg[1]);
                context.CurrentElementRequiresValue = true;
                this.AddOptionValue(context);
                return 1;
            }

            context.CurrentElementName = context.CurrentArg.TrimStart(OptionPrefixChar);
            if (this.AddOptionValue(context))
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Handles "-n=value", "-nvalue" and "-n value". For example, "-ofile" gives name "o" and
        /// value "file". "-abc" is not a group of flags: it gives name "a" and value "bc", which a
        /// flag option rejects.
        /// </summary>
        private int ParseShortNameOptionalArgs(Context context)
        {
            var longArg = context.CurrentArg.Split(OptionValueSeparators, 2);
            if (longArg.Length == 2)
            {
                context.CurrentElementName = longArg[0].TrimStart(OptionPrefixChar);
                context.CurrentElementValue = TrimDoubleQuotes(longArg[1]);
                context.CurrentElementRequiresValue = true;
                this.AddOptionValue(context);
                return 1;
            }

            // Index 1 is the character right after the single '-' prefix.
            const int FlagIndex = ShortNameLengthWithOptionPrefix / 2;

            context.CurrentElementName = context.CurrentArg[FlagIndex].ToString();
            if (context.CurrentArg.Length > ShortNameLengthWithOptionPrefix)
            {
                context.CurrentElementValue = TrimDoubleQuotes(
                    context.CurrentArg.Substring(ShortNameLengthWithOptionPrefix));
                context.CurrentElementRequiresValue = true;
                this.AddOptionValue(context);
                return 1;
            }

            // Without an inline value, a true result means the next argument was taken as the
            // value, so two arguments were consumed.
            if (this.AddOptionValue(context))
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Every positional argument is added to the single values property. CurrentElementValue is
        /// set so errors can name the argument.
        /// </summary>
        private int ParsePositionalArgs(Context context)
        {
            context.CurrentElementValue = context.CurrentArg;
            context.CurrentElementRequiresValue = true;
            context.ValuesProperty.AddValue(context.CurrentArg);

            return 1;
        }

        /// <summary>
        /// Finds the option by short or long name and records its value. Global options are checked
        /// first, then this level's options, ancestor options and reserved options. It returns true
        /// only when the next argument was consumed as the value.
        /// </summary>
        private bool AddOptionValue(Context context)
        {
            // オプションの場合
            var option = context.GlobalProperties.FirstOrDefault(item =>
                context.CurrentElementName == item.ShortName || context.CurrentElementName == item.LongName) as ICommandLineOption;
            // Inside job-list lines, global options are refused even though their names are known.
            if (option != null && !context.AcceptGlobalProperties)
            {
                throw new InvalidCommandLineArgsException(
                    context.CurrentElementName,
                    string.Format(CommandLineErrorMessages.GlobalOptionInJobList, context.CurrentElementName));
            }

            option = option 
                ?? context.OptionProperties.Concat<ICommandLineOption>(context.AncestorsProperties).Concat(context.ReservedOptions).FirstOrDefault(item =>
                    context.CurrentElementName == item.ShortName || context.CurrentElementName == item.LongName);

            if (option == null)
            {
                throw new InvalidCommandLineArgsException(
                    context.CurrentElementName,
                    string.Format(CommandLineErrorMessages.UnknownOption, context.CurrentElementName));
            }

            context.CurrentOption = option;

            // Flags record "true" and never take a value. An inline value such as "--verbose=x" is
            // an error, and the next argument is left alone.
            if (option.IsFlagOption)
            {
                if (context.CurrentElementRequiresValue)
                {
                    throw new InvalidCommandLineArgsException(
                        context.CurrentElementName,
                        string.Format(CommandLineErrorMessages.OptionHasValue, context.CurrentElementName));
                }
                option.AddOptionValue("true");
                return false;
            }

            // The help option's value is optional. It takes the inline value, else the next
            // argument, else an empty string. Returning false leaves that next argument to be
            // parsed on its own, which is how "--help build" still sees "build".
            if (option is CommandLineHelpOption)
            {
                option.AddOptionValue(context.CurrentElementValue ?? context.NextArg ?? string.Empty);
                return false;
            }

            // The next argument is taken as the value even when it looks like an option: "--out
            // --verbose" stores "--verbose" as the value of out. At the end of the list NextArg is
            // null.
            option.AddOptionValue(context.CurrentElementValue ?? context.NextArg);
            return true;
        }

        private string TrimDoubleQuotes(string text)
        {
            // Applies only when the text both starts and ends with a quote, and then Trim removes
            // every quote at either end. "\"\"a\"\"" becomes a, and a lone "\"" becomes empty.
            return text.StartsWith("\"") && text.EndsWith("\"") ? text.Trim('"') : text;
        }

        /// <summary>
        /// When a subcommand was chosen at this level, only the subcommand properties are written.
        /// Otherwise every option property and the positional values are written. Each failure is
        /// recorded and the rest still run.
        /// </summary>
        private void ApplyToOutputObject(object output, Context context)
        {
            if (context.IsSubCommandSpecified)
            {
                foreach (var option in context.SubCommandProperties)
                {
                    try
                    {
                        option.SetValueToProperty(output);
                    }
                    catch (InvalidCommandLineArgsException ex)
                    {
                        context.Fail(ex.ErrorInfo);
                    }
                }
            }
            else
            {
                foreach (var option in context.OptionProperties)
                {
                    try
                    {
                        option.SetValuesToProperty(output);
                    }
                    catch (InvalidCommandLineArgsException ex)
                    {
                        context.Fail(ex.ErrorInfo);
                    }
                }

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
        /// <summary>
        /// Writes each global option's values into the global parameter object, recording failures
        /// on the given context.
        /// </summary>
        private void ApplyGlobalOptions(object output, Context context)
        {
            foreach (var option in context.GlobalProperties)
            {
                try
                {
                    option.SetValuesToProperty(output);
                }
                catch (InvalidCommandLineArgsException ex)
                {
                    context.Fail(ex.ErrorInfo);
                }
            }
        }

        /// <summary>
        /// Help has priority over version, and version over errors. For help, the help option's
        /// value picks a subcommand by name, or else the subcommand that was specified is used.
        /// Without either, help for the whole application is printed. Errors from this level and
        /// one sub-level are written, followed by a usage hint naming the help option.
        /// </summary>
        private void WriteMessage(Context result, Type paramType)
        {
            var helpWriter = this.settings.HelpWriter;
            var errorWriter = this.settings.ErrorWriter;

            if (result.IsHelpRequested && helpWriter != null)
            {
                CommandLineSubCommand matchedSubCommand = null;
                var helpSubCommandName = result.HelpOption.Values.FirstOrDefault();

                if (!string.IsNullOrEmpty(helpSubCommandName))
                {
                    matchedSubCommand = result.SubCommandProperties.FirstOrDefault(command => command.Name == helpSubCommandName);
                }
                else
                {
                    matchedSubCommand = result.SubCommandProperties.FirstOrDefault(command => command.IsSpecified);
                }

                if (matchedSubCommand != null)
                {
                    helpWriter(CommandLineTextMaker.CreateHelpText(matchedSubCommand.PropertyInfo.PropertyType, matchedSubCommand.Name, matchedSubCommand.GetDescription()));
                    return;
                }
                helpWriter(CommandLineTextMaker.CreateHelpText(paramType, this.settings.ApplicationName, this.settings.ApplicationDescription));
                return;
            }

            if (result.IsVersionRequested && helpWriter != null)
            {
                helpWriter(CommandLineTextMaker.CreateVersionText(this.settings.ApplicationName, this.settings.Version));
                return;
            }

            if (!result.IsSucceeded && errorWriter != null)
            {
                var errorInfoList = new List<CommandLineErrorInfo>(result.ErrorList);

                if (result.SubContext != null)
                {
                    errorInfoList.AddRange(result.SubContext.ErrorList);
                }

                errorInfoList.ForEach(info => errorWriter(info.ErrorMessage + Environment.NewLine));

                errorWriter(string.Format(CommandLineErrorMessages.HelpUsage + Environment.NewLine, new CommandLineHelpOption().GetLongNameWithPrefix()));
            }
        }
        /// <summary>
        /// Like WriteMessage, but the help text is for the deepest subcommand in the SubContext
        /// chain rather than the help option's value. Without a subcommand it covers both the
        /// global and job parameter types. Errors are gathered from every level in the chain.
        /// </summary>
        private void WriteMessageWithJobList(Context result, Type globalParamType, Type paramType)
        {
            var helpWriter = this.settings.HelpWriter;
            var errorWriter = this.settings.ErrorWriter;

            if (result.IsHelpRequested && helpWriter != null)
            {
                CommandLineSubCommand matchedSubCommand = null;
                var helpSubCommandName = result.HelpOption.Values.FirstOrDefault();

                // Walks the chain while each level has a chosen subcommand, so the last assignment
                // is the deepest one.
                for (var context = result; context != null && context.SubCommand != null; context = context.SubContext)
                {
                    matchedSubCommand = context.SubCommand;
                }

                if (matchedSubCommand != null)
                {
                    helpWriter(CommandLineTextMaker.CreateHelpText(matchedSubCommand.PropertyInfo.PropertyType, matchedSubCommand.Name, matchedSubCommand.GetDescription()));
                    return;
                }
                helpWriter(CommandLineTextMaker.CreateHelpTextWithJobList(globalParamType, paramType, this.settings.ApplicationName, this.settings.ApplicationDescription));
                return;
            }

            if (result.IsVersionRequested && helpWriter != null)
            {
                helpWriter(CommandLineTextMaker.CreateVersionText(this.settings.ApplicationName, this.settings.Version));
                return;
            }

            if (!result.IsSucceeded && errorWriter != null)
            {
                var errorInfoList = new List<CommandLineErrorInfo>();
                for (var context = result; context != null; context = context.SubContext)
                {
                    errorInfoList.AddRange(context.ErrorList);
                }

                errorInfoList.ForEach(info => errorWriter(info.ErrorMessage + Environment.NewLine));

                errorWriter(string.Format(CommandLineErrorMessages.HelpUsage + Environment.NewLine, new CommandLineHelpOption().GetLongNameWithPrefix()));
            }
        }
        #endregion

        #region Internal class: Context

        /// <summary>
        /// Parse state for one level. It holds the option lists searched by AddOptionValue, the
        /// per-argument working fields, the error list, and the link to a sub-level, and it saves
        /// and restores option values for job-list parsing.
        /// </summary>
        private sealed class Context
        {
            private bool isSucceeded = true;
            private readonly List<CommandLineErrorInfo> errorList = new List<CommandLineErrorInfo>();
            /// <summary>
            /// Holds the error count at each PushState, so PopState knows where that job's errors
            /// begin.
            /// </summary>
            private Stack<int> errorListCountStack = new Stack<int>();
            private readonly Action<CommandLineErrorInfo> errorAction;

            /// <summary>
            /// Used by ParseArgs. There are no global or ancestor options, and global options are
            /// refused.
            /// </summary>
            public Context(IReadOnlyList<CommandLineOption> optionProperties,  IReadOnlyList<CommandLineReservedOption> reservedOptions, IReadOnlyList<CommandLineSubCommand> subCommandProperties, CommandLineAllValues valuesProperty, Action<CommandLineErrorInfo> errorAction)
            {
                this.GlobalProperties = new CommandLineOption[]{};
                this.AncestorsProperties = new CommandLineOption[]{};
                this.OptionProperties = optionProperties;
                this.ReservedOptions = reservedOptions;
                this.SubCommandProperties = subCommandProperties;
                this.ValuesProperty = valuesProperty;
                this.errorAction = errorAction;

                this.IsOptionParseCancelled = false;
                this.CurrentElementRequiresValue = false;
                this.AcceptGlobalProperties = false;
            }
            /// <summary>
            /// Used by the job-list path. Global options are accepted until a job list is
            /// processed, which turns them off.
            /// </summary>
            public Context(IReadOnlyList<CommandLineOption> globalOptionProperties, IReadOnlyList<CommandLineOption> ancesterOptionProperties, IReadOnlyList<CommandLineOption> optionProperties, IReadOnlyList<CommandLineReservedOption> reservedOptions, IReadOnlyList<CommandLineSubCommand> subCommandProperties, CommandLineAllValues valuesProperty, Action<CommandLineErrorInfo> errorAction)
            {
                this.GlobalProperties = globalOptionProperties;
                this.AncestorsProperties = ancesterOptionProperties;
                this.OptionProperties = optionProperties;
                this.ReservedOptions = reservedOptions;
                this.SubCommandProperties = subCommandProperties;
                this.ValuesProperty = valuesProperty;
                this.errorAction = errorAction;

                this.IsOptionParseCancelled = false;
                this.CurrentElementRequiresValue = false;
                this.AcceptGlobalProperties = true;
            }

            /// <summary>
            /// With a sub-level, success requires both this level's flag and the sub-level's
            /// result. At the deepest level a help or version request also counts as not succeeded.
            /// </summary>
            public bool IsSucceeded
            {
                get
                {
                    if (this.SubContext != null)
                    {
                        return this.isSucceeded && this.SubContext.IsSucceeded;
                    }

                    return this.isSucceeded && !this.IsHelpRequested && !this.IsVersionRequested;
                }
            }

            public bool IsOptionParseCancelled { get; set; }

            public string CurrentArg { get; set; }

            public string NextArg { get; set; }

            public string CurrentElementName { get; set; }

            public string CurrentElementValue { get; set; }

            public bool CurrentElementRequiresValue { get; set; }

            public ICommandLineOption CurrentOption { get; set; }

            public bool AcceptGlobalProperties { get; set; }

            public IReadOnlyList<CommandLineOption> GlobalProperties { get; private set; }

            public IReadOnlyList<CommandLineOption> AncestorsProperties { get; private set; }

            public IReadOnlyList<CommandLineOption> OptionProperties { get; private set; }

            public IReadOnlyList<CommandLineReservedOption> ReservedOptions { get; private set; }

            /// <summary>
            /// Single requires exactly one help option among the reserved options. It throws when
            /// there is none or more than one.
            /// </summary>
            public CommandLineHelpOption HelpOption
            {
                get
                {
                    return ReservedOptions.OfType<CommandLineHelpOption>().Single();
                }
            }

            public CommandLineVersionOption VersionOption
            {
                get
                {
                    return ReservedOptions.OfType<CommandLineVersionOption>().Single();
                }
            }

            public IReadOnlyList<CommandLineSubCommand> SubCommandProperties { get; private set; }

            public CommandLineAllValues ValuesProperty { get; private set; }

            public List<CommandLineErrorInfo> ErrorList
            {
                get
                {
                    return this.errorList;
                }
            }

            public Context SubContext { get; set; }

            public CommandLineSubCommand SubCommand { get; set; }

            public Type ParamType { get; set; }

            public Type GlobalParamType { get; set; }

            public object GlobalParamObject { get; set; }

            /// <summary>
            /// Every option object at this level, used by PushState and PopState. Help and version
            /// appear both in ReservedOptions and again at the end, so each gets two pushes and two
            /// pops in matching order.
            /// </summary>
            public IEnumerable<ICommandLineOption> ICommandLineOptions
            {
                get
                {
                    return this.GlobalProperties.Concat(this.AncestorsProperties).Concat(this.OptionProperties)
                        .Concat<ICommandLineOption>(this.ReservedOptions).Concat(Enumerable.Repeat(this.HelpOption, 1)).Concat(Enumerable.Repeat(this.VersionOption, 1));
                }
            }

            public bool IsSubCommandSpecified
            {
                get
                {
                    return this.SubCommandProperties.Any(subCommand => subCommand.IsSpecified);
                }
            }

            public bool HasSubCommands
            {
                get
                {
                    return this.SubCommandProperties.Any();
                }
            }

            /// <summary>
            /// Any recorded value counts, including the empty string the help option stores when
            /// given no argument. A request at any deeper level also counts.
            /// </summary>
            public bool IsHelpRequested
            {
                get
                {
                    var current = this.HelpOption.Values.Any();

                    return current || this.SubContext != null && this.SubContext.IsHelpRequested;
                }
            }

            public bool IsVersionRequested
            {
                get
                {
                    var current = this.VersionOption.Values.Any();

                    return current || this.SubContext != null && this.SubContext.IsVersionRequested;
                }
            }

            /// <summary>
            /// With a sub-level, only the sub-level decides. A level reports an error only when it
            /// failed and neither help nor version was requested.
            /// </summary>
            public bool IsErrored
            {
                get
                {
                    if (this.SubContext != null)
                    {
                        return this.SubContext.IsErrored;
                    }

                    return !this.isSucceeded && !this.IsHelpRequested && !this.IsVersionRequested;
                }
            }

            public Action<CommandLineErrorInfo> ErrorAction
            {
                get
                {
                    return this.errorAction;
                }
            }

            public void ResetArgParams()
            {
                this.CurrentArg = null;
                this.NextArg = null;
                this.CurrentElementName = null;
                this.CurrentElementValue = null;
                this.CurrentElementRequiresValue = false;
                this.CurrentOption = null;
            }

            /// <summary>
            /// Recording a failure never stops parsing. Callers continue, and the error is reported
            /// at the end.
            /// </summary>
            public void Fail(CommandLineErrorInfo errorInfo)
            {
                this.isSucceeded = false;
                this.errorList.Add(errorInfo);
            }

            /// <summary>
            /// Gathers errors from this level and every linked sub-level in order, then passes each
            /// one to the action. The default actions throw on the first one.
            /// </summary>
            public void ExecuteErrorAction()
            {
                var errorInfoList = new List<CommandLineErrorInfo>();

                for (var context = this; context != null; context = context.SubContext)
                {
                    errorInfoList.AddRange(context.ErrorList);
                }

                if (this.ErrorAction != null)
                {
                    errorInfoList.ForEach(this.ErrorAction);
                }
            }

            /// <summary>
            /// Saves every option's values, the positional values and the current error count, so
            /// PopState can undo one job's parse.
            /// </summary>
            public void PushState()
            {
                foreach (var option in ICommandLineOptions)
                {
                    option.PushState();
                }

                this.ValuesProperty.PushState();
                this.errorListCountStack.Push(this.errorList.Count);
            }

            public void PopState()
            {
                foreach (var option in ICommandLineOptions)
                {
                    option.PopState();
                }

                this.ValuesProperty.PopState();
                // Removes only the errors added since the matching PushState. For example, with 1
                // error at push and 3 after the job, 2 are removed.
                this.errorList.RemoveRange(this.errorListCountStack.Peek(), this.errorList.Count - this.errorListCountStack.Peek());
                this.errorListCountStack.Pop();
                // The success flag is recomputed from the errors that remain, so a failure
                // recorded before the job still counts after PopState.
                this.isSucceeded = this.errorList.Count == 0;
            }
        }

        #endregion
    }
}
