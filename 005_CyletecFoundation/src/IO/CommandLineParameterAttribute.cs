using System;

namespace Cyletec.Foundation.IO
{
	/// <summary>
	/// コマンドライン引数解析情報を保持するクラスを示す属性クラスです。
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public class CommandLineParameterAttribute : Attribute
	{
		/// <summary>
		/// アプリケーション名を取得または設定します。
		/// </summary>
		public string ApplicationName { get; set; } = null;

		/// <summary>
		/// アプリケーション説明文を取得または設定します。
		/// </summary>
		public string ApplicationDescription { get; set; } = null;

		/// <summary>
		/// アプリケーションのバージョンを取得または設定します。
		/// </summary>
		public string Version { get; set; } = null;
	}
}
