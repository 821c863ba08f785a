using System;

namespace Cyletec.Foundation
{
	/// <summary>
	/// コマンドライン引数オプションに不正な値を与えられたときにスローされる例外です。
	/// </summary>
	[System.Obsolete( "Cyletec.Foundation.IO 名前空間にある同名クラスを使用してください。" )]
	internal class InvalidCommandLineArgsException : System.Exception
	{
		/// <summary>
		/// 指定されたエラー情報を使用して、InvalidCommandLineArgsException クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="elementName">不正な値を持ったコマンドライン引数オプション名</param>
		/// <param name="errorMessage">発生したエラーメッセージ</param>
		internal InvalidCommandLineArgsException( string elementName, string errorMessage )
			: this( new CommandLineErrorInfo( elementName, errorMessage ) )
		{
		}

		/// <summary>
		/// 指定されたエラー情報を使用して、InvalidCommandLineArgsException クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="elementName">不正な値を持ったコマンドライン引数オプション名</param>
		/// <param name="elementValue">不正な値を持ったコマンドライン引数オプションの値</param>
		/// <param name="errorMessage">発生したエラーメッセージ</param>
		internal InvalidCommandLineArgsException( string elementName, object elementValue, string errorMessage )
			: this( new CommandLineErrorInfo( elementName, elementValue, errorMessage ) )
		{
		}

		/// <summary>
		/// 指定されたエラー情報を使用して、InvalidCommandLineArgsException クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="errorInfo">エラー情報</param>
		internal InvalidCommandLineArgsException( CommandLineErrorInfo errorInfo )
			: base( errorInfo.ErrorMessage )
		{
			// The same info object is kept, so ErrorInfo.ErrorMessage and Exception.Message hold
			// the same text; a null errorInfo fails in the base call before this line.
			this.ErrorInfo = errorInfo;
		}

		/// <summary>
		/// 例外に関するエラー情報を取得します。
		/// </summary>
		/// <returns>コマンドライン引数のエラー情報を格納する構造体</returns>
		public CommandLineErrorInfo ErrorInfo { get; private set; }
	}
}
