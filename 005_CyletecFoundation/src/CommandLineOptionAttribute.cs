using System;

namespace Cyletec.Foundation
{
	/// <summary>
	/// コマンドライン引数オプションを表すプロパティを示す属性クラスです。
	/// </summary>
	/// <remarks>
	/// コマンドライン引数オプションの規定値は次の通りです。
	/// IsRequired: false
	/// </remarks>
	[AttributeUsage( AttributeTargets.Property, AllowMultiple = false )]
	[System.Obsolete( "Cyletec.Foundation.IO 名前空間にある同名クラスを使用してください。" )]
	public class CommandLineOptionAttribute : CommandLineElementAttribute
	{
		/// <summary>
		/// コマンドライン引数オプションを表す新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="shortName">コマンドライン引数オプションの短い名前</param>
		public CommandLineOptionAttribute( char shortName )
		{
			// The char becomes a one-character string, so ShortName is never null here while
			// LongName stays null; lookups must accept either name being null.
			this.ShortName = shortName.ToString();
		}

		/// <summary>
		/// コマンドライン引数オプションを表す新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="longName">コマンドライン引数オプションの長い名前</param>
		public CommandLineOptionAttribute( string longName )
		{
			// Only the long name is set; ShortName stays null, and a null or empty longName is
			// stored as given without a check.
			this.LongName = longName;
		}

		/// <summary>
		/// コマンドライン引数オプションを表す新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="shortName">コマンドライン引数オプションの短い名前</param>
		/// <param name="longName">コマンドライン引数オプションの長い名前</param>
		public CommandLineOptionAttribute( char shortName, string longName )
		{
			// Both names are kept, so the same option can be matched by its one-hyphen or
			// two-hyphen form.
			this.ShortName	= shortName.ToString();
			this.LongName	= longName;
		}

		/// <summary>
		/// コマンドライン引数オプションが必須であることを示す値を取得または設定します。
		/// </summary>
		/// <remarks>既定値は false です。</remarks>
		public bool IsRequired { get; set; } = false;

		/// <summary>
		/// コマンドライン引数オプションの短い名前を取得します。
		/// </summary>
		/// <remarks>
		/// コマンドライン引数オプションの短い名前はハイフン一つに続けて設定します。
		/// 例：-s
		/// </remarks>
		public string ShortName { get; private set; } = null;

		/// <summary>
		/// コマンドライン引数オプションの長い名前を取得します。
		/// </summary>
		/// <remarks>
		/// コマンドライン引数オプションの長い名前はハイフン二つに続けて設定します。
		/// 例：--show
		/// </remarks>
		public string LongName { get; private set; } = null;

		/// <summary>
		/// コマンドライン引数オプションの既定値を取得または設定します。
		/// </summary>
		/// <remarks>
		/// 指定した既定値はコマンドライン引数オプションが設定されていない場合に使用します。
		/// コマンドライン引数オプションが設定されていない場合に既定値の指定が無いと、このオプションの既定値には型によって次の値が使用されます。
		/// Boolean: false
		/// Int32: 0
		/// String: 空文字列(string.Empty)
		/// </remarks>
		public object DefaultValue { get; set; } = null;
	}
}
