namespace RENLEZA
{
	/// <summary> ビューのインターフェース </summary>
	public interface IView
	{
		/// <summary> 初期化済みか </summary>
		bool HasInitialized { get; }

		/// <summary> 初期化 </summary>
		bool Initialize();

		/// <summary> 初期化解放 </summary>
		bool Uninitialize();
	}
}
