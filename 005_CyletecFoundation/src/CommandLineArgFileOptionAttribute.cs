using System;

namespace Cyletec.Foundation
{
	/// <summary>
	/// コマンドライン引数ファイルオプションを表すプロパティを示す属性クラスです。
	/// </summary>
	/// <remarks>
	/// コマンドライン引数オプションの規定値は次の通りです。
	/// IsRequired: false
	/// </remarks>
	[AttributeUsage( AttributeTargets.Property, AllowMultiple = false )]
	[System.Obsolete( "Cyletec.Foundation.IO 名前空間にある同名クラスを使用してください。" )]
	public sealed class CommandLineArgFileOptionAttribute : CommandLineOptionAttribute
	{
		/// <summary>
		/// コマンドライン引数ファイルオプションを表す新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="shortName">コマンドライン引数オプションの短い名前</param>
		public CommandLineArgFileOptionAttribute( char shortName )
			: base( shortName )
		{
		}

		/// <summary>
		/// コマンドライン引数ファイルオプションを表す新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="longName">コマンドライン引数オプションの長い名前</param>
		public CommandLineArgFileOptionAttribute( string longName )
			: base( longName )
		{
		}

		/// <summary>
		/// コマンドライン引数ファイルオプションを表す新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="shortName">コマンドライン引数オプションの短い名前</param>
		/// <param name="longName">コマンドライン引数オプションの長い名前</param>
		public CommandLineArgFileOptionAttribute( char shortName, string longName )
			: base( shortName, longName )
		{
		}
	}
}
