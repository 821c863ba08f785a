/*
 * Marks a single property to receive the command-line value arguments, with optional bounds on how
 * many are accepted.
 */
namespace Cyletec.Foundation.IO {
	using System;

	/// <summary>コマンドライン値引数を抽出するための属性情報を定義します。</summary>
	/// <remarks>
	///		この属性を使用する場合、プロパティの型は<see cref="object"/>とそれから派生した型のみ利用できます。
	///		また、プロパティに対する値の割り当ては常に最後に実行されます。
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class CommandLineValuesAttribute : CommandLineElementAttribute  {

		/// <summary>コマンドライン値引数を抽出するための属性情報を初期化します。</summary>
		public CommandLineValuesAttribute() {
			// The default upper bound of int.MaxValue leaves the count effectively unlimited.
			CountMax = int.MaxValue;
			// A default lower bound of zero allows no values at all.
			CountMin = 0;
		}

		/// <summary>値引数の最小個数を取得または設定します。</summary>
		public int CountMin { get; set; }

		/// <summary>値引数の最大個数を取得または設定します。</summary>
		public int CountMax { get; set; }

		/// <summary>
		/// No default is assigned, so it stays null unless set.
		/// </summary>
		public string ConverterName { get; set; }
	}
}
