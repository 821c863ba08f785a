using System;

namespace Cyletec.Foundation
{
	/// <summary>
	/// 可変長のコマンドライン引数の値を表すプロパティを示す属性クラスです。
	/// </summary>
	/// <remarks>
	/// コマンドライン引数値の規定値は次の通りです。
	/// IsRequired: false
	/// </remarks>
	[AttributeUsage( AttributeTargets.Property, AllowMultiple = false )]
	[System.Obsolete( "Cyletec.Foundation.IO 名前空間にある同名クラスを使用してください。" )]
	public class CommandLineValuesAttribute : CommandLineElementAttribute
	{
		/// <summary>
		/// コマンドライン引数の値が必須であることを示す値を取得または設定します。
		/// </summary>
		/// <remarks>既定値は false です。</remarks>
		public bool IsRequired { get; set; } = false;
	}
}
