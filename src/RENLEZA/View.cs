//
// View.cs
//
using UnityEngine;

namespace RENLEZA
{
	/// <summary> ビュークラス </summary>
	public abstract class View : MonoBehaviour, IView
	{
		#region Member Variables

		/// <summary>
		/// Set back to false only by Uninitialize; nothing in this base class sets it to true, so a
		/// derived OnInitialize must set HasInitialized itself or Initialize will rerun it on every
		/// call.
		/// </summary>
		private	bool		m_initialized
							= false;

		#endregion



		#region Member Functions

		/// <summary> コンストラクタ </summary>
		protected	View()
		{
		}

		#endregion



		#region Properties

		/// <summary> 初期化済みか </summary>
		public	bool		HasInitialized
		{
			get
				{
					return m_initialized;
				}
			protected set
				{
					m_initialized = value;
				}
		}

		#endregion



		#region Virtual Functions

		/// <summary> 初期化 </summary>
		public	virtual bool	Initialize()
		{
			// 初期化済みの場合は処理しない
			if(HasInitialized)
			{
				// Returns false when already initialized so callers can tell that OnInitialize was
				// skipped.
				return	false;
			}
			
			// 初期化処理
			OnInitialize();

			return	true;
		}

		/// <summary> 初期化解放 </summary>
		public	virtual bool	Uninitialize()
		{
			// 未初期化の場合は処理しない
			if(!HasInitialized)
			{
				return	false;
			}
			
			// 初期化解放処理
			OnUninitialize();
			
			// Cleared after OnUninitialize so the derived teardown still sees the view as
			// initialized while it runs.
			HasInitialized	= false;

			return	true;
		}

		#endregion



		#region Abstract Functions

		/// <summary> 初期化 </summary>
		protected	abstract void		OnInitialize();

		/// <summary> 初期化解放 </summary>
		protected	abstract void		OnUninitialize();

		#endregion
	}
}
