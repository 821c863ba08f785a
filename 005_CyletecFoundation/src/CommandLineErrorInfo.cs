/*
 * Stores one command-line parsing error as the element name, the offending value and the message.
 * The obsolete InvalidCommandLineArgsException creates it through these internal constructors,
 * exposes it as ErrorInfo and passes ErrorMessage on as its own exception message.
 */
namespace Cyletec.Foundation
{
	/// <summary>
	/// コマンドライン引数のエラー情報を格納する構造体を表します。
	/// </summary>
	/// <remarks>
	/// このクラスのインスタンスは InvalidCommandLineArgsException のコンストラクタによって作成されます。
	/// </remarks>
	[System.Obsolete( "Cyletec.Foundation.IO 名前空間にある同名クラスを使用してください。" )]
	public sealed class CommandLineErrorInfo
	{
		internal CommandLineErrorInfo( string elementName, string errorMessage )
		{
			this.ElementName	= elementName;
			// With only a name and a message, ElementValue is left null, so readers must allow for
			// a missing value.
			this.ElementValue	= null;
			this.ErrorMessage	= errorMessage;
		}

		internal CommandLineErrorInfo( string elementName, object elementValue, string errorMessage )
		{
			this.ElementName	= elementName;
			this.ElementValue	= elementValue;
			this.ErrorMessage	= errorMessage;
		}

		/// <summary>
		/// コマンドライン引数オプション名を取得します。
		/// </summary>
		public string ElementName { get; private set; }

		/// <summary>
		/// 不正な値を持ったコマンドライン引数オプションの値を取得します。
		/// </summary>
		public object ElementValue { get; private set; }

		/// <summary>
		/// コマンドライン引数解析時に発生したエラーメッセージを取得します。
		/// </summary>
		public string ErrorMessage { get; private set; }
	}
}
