using System;

namespace Cyletec.Foundation.IO
{
	/// <summary>
	/// コマンドライン引数の値を表すプロパティを示す属性クラスです。
	/// </summary>
	[AttributeUsage( AttributeTargets.Property, AllowMultiple = true )]
	public class CommandLineValueAttribute : CommandLineElementAttribute
	{
		/// <summary>
		/// 指定されたインデックス値を使用して、CommandLineValueAttribute の新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="index">コマンドライン引数の値の解析番号（0開始）</param>
		public CommandLineValueAttribute( int index )
		{
			// IsRequired has no initializer and is set only here, so positional values are
			// required unless the attribute sets IsRequired = false; Index is not checked, so
			// negative or duplicate indexes are accepted.
			this.Index		= index;
			this.IsRequired	= true;
		}

		/// <summary>
		/// コマンドライン引数の値を指定した型のインスタンスに変換するコンバータクラスを取得または設定します。
		/// </summary>
		public string ConverterName { get; set; } = null;

		/// <summary>
		/// コマンドライン引数の値の解析番号（0開始）を取得または設定します。
		/// </summary>
		public int Index { get; private set; }

		/// <summary>
		/// コマンドライン引数の値が必須であることを示す値を取得または設定します。
		/// </summary>
		/// <remarks>既定値は true です。</remarks>
		public bool IsRequired { get; set; }
	}
}
