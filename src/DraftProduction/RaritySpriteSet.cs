//===========================================================
/// <summary>
/// ドラフト演出で使用する定数などの
/// 定義が書かれたファイルです。
/// </summary>
//===========================================================

namespace DraftProduction
{
    /// <summary>
    /// レアリティ別のリソース名をあらわす構造体です。
    /// </summary>
    public struct RaritySpriteSet
    {
        /// <summary>
        /// エフェクト用のナビのスプライト名
        /// </summary>
        public string NaviSpriteName;

        /// <summary>
        /// エフェクト用のナビの背景のスプライト名
        /// </summary>
        public string NaviBackGroundSpriteName;

        /// <summary>
        /// エフェクト用の感嘆符のスプライト名
        /// </summary>
        public string ExclamationSpriteName;

        /// <summary>
        /// エフェクト用の感嘆符の背景のスプライト名
        /// </summary>
        public string ExclamationBackGroundSpriteName;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="navi"> エフェクト用のナビのスプライト名 </param>
        /// <param name="naviBackGround"> エフェクト用のナビの背景のスプライト名 </param>
        /// <param name="exclamation"> エフェクト用の感嘆符のスプライト名 </param>
        /// <param name="exclamationBackGround"> エフェクト用の感嘆符の背景のスプライト名 </param>
        public RaritySpriteSet(
            string navi,
            string naviBackGround,
            string exclamation,
            string exclamationBackGround)
        {
            // All four names are set here, as a struct constructor must assign every field before
            // returning.
            this.NaviSpriteName = navi;
            this.NaviBackGroundSpriteName = naviBackGround;
            this.ExclamationSpriteName = exclamation;
            this.ExclamationBackGroundSpriteName = exclamationBackGround;
        }
    };
}
