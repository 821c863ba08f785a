/*
 * Marks one property of a command-line argument source type as its help option. It is a sealed
 * subclass of CommandLineOptionAttribute whose constructors hand their names straight to the base
 * constructors. The parameterless form supplies -h and --help. The whole attribute is flagged
 * obsolete, so using it raises a compiler warning, because CommandLineParser in the IO namespace
 * handles help by itself.
 */
namespace Cyletec.Foundation {
	using System;
	using Cyletec.Foundation.IO;

	/// <summary>コマンドライン引数のソース型の中でヘルプ オプションとして扱いたい引数を示す属性を定義します。</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	[Obsolete("ヘルプ属性は廃止予定なので、利用を中止してください。" +
		"Cyletec.Foundation.IO 名前空間の CommandLineParser ではヘルプは自動で処理されるため、属性の指定は不要になります。")]
	public sealed class CommandLineHelpOptionAttribute : CommandLineOptionAttribute {
		/// <summary>
		/// Used only by the parameterless constructor, which passes it with the long name below.
		/// </summary>
		private const char DefaultShortName = 'h';
		/// <summary>
		/// The constructors that take names pass only the caller's values, not these defaults.
		/// </summary>
		private const string DefaultLongName = "help";

		/// <summary>デフォルトの短い名前(-h)とデフォルトの長い名前(--help)でヘルプ オプションを初期化します。</summary>
		public CommandLineHelpOptionAttribute() : base(DefaultShortName, DefaultLongName) { }

		/// <summary>指定された長い名前でヘルプ オプションを初期化します。</summary>
		/// <param name="longName">オプションの長い名前。</param>
		/// <exception cref="System.ArgumentException">長い名前に空白文字のみの文字列が指定されました。</exception>
		public CommandLineHelpOptionAttribute(string longName) : base(longName) { }

		/// <summary>指定された短い名前でヘルプ オプションを初期化します。</summary>
		/// <param name="shortName">オプションの短い名前。</param>
		/// <exception cref="System.ArgumentException">短い名前の指定された文字は使用できません。</exception>
		public CommandLineHelpOptionAttribute(char shortName) : base(shortName) { }

		/// <summary>指定された短い名前と長い名前でヘルプ オプションを初期化します。</summary>
		/// <param name="shortName">オプションの短い名前。</param>
		/// <param name="longName">オプションの長い名前。</param>
		/// <exception cref="System.ArgumentException">短い名前の指定された文字、または長い名前の文字列に指定された文字は使用できません。</exception>
		/// <exception cref="System.ArgumentNullException">長い名前に指定された文字列が<see langword="null"/>です。</exception>
		public CommandLineHelpOptionAttribute(char shortName, string longName) : base(shortName, longName) { }
	}
}
