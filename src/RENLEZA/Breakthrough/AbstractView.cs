/*
 * Base class for each screen of the limit-break scene. It holds the shared Model while the screen
 * is initialized. It also provides the hooks that BreakthroughScene calls for back presses and for
 * the player search popup closing.
 */
namespace RENLEZA.Breakthrough
{
	using UnityEngine;

	using CT.Popups;
	using DataBase;
	using Network;

	public abstract class AbstractView : View
	{
		#region Fields

		[SerializeField]
		private Model m_model;

		#endregion


		#region Constructors

		protected AbstractView()
		{
			
		}

		#endregion


		#region Properties

		public abstract ViewType ViewType { get; }

		public Model Model
		{
			get { return m_model; }
		}

		#endregion

		#region Virtual methods

		/// <summary>
		/// Returning false tells BreakthroughScene.Back that this screen did not consume the press,
		/// so the scene falls through to its previous-scene transition.
		/// </summary>
		public virtual bool OnBack()
		{
			return false;
		}
		#endregion



		#region Initialization/Finalization methods

		/// <summary>
		/// 画面を初期化します。
		/// </summary>
		/// <param name="model">リミットブレイクのデータが入っているオブジェクトへの参照</param>
		/// <returns>初期化に成功したら true を、失敗したら false を返します。</returns>
		public bool Initialize(Model model)
		{
			// The model is set first and reset to null if base.Initialize reports the screen was
			// already initialized.
			m_model = model;

			if (!base.Initialize())
			{
				Debug.LogWarning("<color=yellow>リミットブレイク: 画面は既に初期化されているのに再初期化しようとしました</color>");
				m_model = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// 画面を破棄します。
		/// </summary>
		/// <returns>破棄に成功したら true を、失敗したら false を返します。</returns>
		public override bool Uninitialize()
		{
			if (!base.Uninitialize())
			{
				Debug.LogWarning("<color=yellow>リミットブレイク: 画面は初期化されていないのに破棄しようとしました</color>");
				return false;
			}

			// The model is dropped only after a successful base call, so a refused uninitialize
			// leaves it in place.
			m_model = null;
			return true;
		}

		#endregion


		#region 検索ポップアップ

		/// <summary>
		/// 選手検索ポップアップが閉じられた直後に呼ばれます。
		/// </summary>
		public virtual void SceneSearchPopupClosed(bool isDecide)
		{
		}

		#endregion
	}
}
