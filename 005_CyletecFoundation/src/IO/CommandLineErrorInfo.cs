/*
 * Records one command-line parsing error as its element name, the offending value if there is one,
 * and the message. The properties are set only in the internal constructors, so code outside the
 * assembly can read an instance but cannot build or change one.
 */
namespace Cyletec.Foundation.IO
{
	/// <summary>
	/// コマンドライン引数のエラー情報を格納する構造体を表します。
	/// </summary>
	public sealed class CommandLineErrorInfo
	{
		internal CommandLineErrorInfo( string elementName, string errorMessage )
		{
			this.ElementName	= elementName;
			// The two-argument form leaves ElementValue null.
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
