/*
 * Holds the model for a transfer view. Initialize(model) stores the model before running the base
 * initialization. The sealed Uninitialize drops the model after base teardown, so Model is set for
 * the whole initialized lifetime.
 */
using UnityEngine;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 共通操作などが実装されたビューの基底クラス
    /// </summary>
    public abstract class AbstractView : View
    {
        private Model m_model;
        
        /// <summary>
        /// モデル
        /// </summary>
        public Model Model
        {
            get { return m_model; }
        }

        /// <summary>
        /// 初期化を行います
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>初期化に成功している場合は<c>true</c>失敗している場合は<c>false</c></returns>
        /// <exception cref="System.ArgumentNullException">引数にnullが渡された為に処理を続行できない場合。</exception>
        public bool Initialize(Model model)
        {
            if(model == null) { throw new System.ArgumentNullException("model"); }

            m_model = model;
            return Initialize();
        }

        /// <summary>
        /// デフォルトの終了処理を行います
        /// </summary>
        /// <returns>常に<c>true</c></returns>
        public sealed override bool Uninitialize()
        {
            // Base teardown runs while Model is still set. Clearing it first would leave Model
            // null for any teardown that unsubscribes from it.
            base.Uninitialize();
            m_model = null;
            return true;
        }

        /// <summary>
        /// ユーザー検索ポップアップから結果を受け取る
        /// </summary>
        /// <param name="isDecide">決定された場合はtrue</param>
        public virtual void SceneUserSearchPopupClosed(bool isDecide) { }
    }
}
