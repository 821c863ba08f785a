namespace Cyletec.Foundation
{
	/// <summary>
	/// コマンドライン引数に関する属性の基になる抽象クラスを表します。
	/// </summary>
	[System.Obsolete( "Cyletec.Foundation.IO 名前空間にある同名クラスを使用してください。" )]
	public abstract class CommandLineElementAttribute : System.Attribute
	{
		/// <summary>
		/// ヘルプ表示用の値名を取得または設定します。
		/// </summary>
		public string ValueName { get; set; } = null;

		/// <summary>
		/// ヘルプ表示用の説明文を取得または設定します。
		/// </summary>
		public string Description { get; set; } = null;

		/// <summary>
		/// ヘルプ表示用の説明文を含むプロパティの名前を取得または設定します。
		/// </summary>
		public string DescriptionPropertyName { get; set; } = null;
	}
}
