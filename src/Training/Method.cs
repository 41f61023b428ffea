/*
 * Lists training entry points. Members 1 to 4 each carry a Sprite attribute with an image name and
 * null as its second argument, plus a Label attribute with a text key; Unknown (-1) and None (0)
 * carry neither.
 */
using UnityEngine;

namespace Training
{
    public enum Method
    {
        Unknown = -1,
        None = 0,

        /// <summary>
        /// トレーニング誘導用リソース
        /// </summary>
        [global::Sprite("Training_Sp_Training", null)]
        [global::Label("COMMON_TRAINING_MINIGAME")]
        SpecialTraining = 1,

        [global::Sprite("Training_Training", null)]
        [global::Label("COMMON_TRAINING_AUTO")]
        NormalTraining = 2,

        /// <summary>
        /// フレンドリーマッチ誘導用リソース
        /// </summary>
        [global::Sprite("Training_Friendly_Match2", null)]
        [global::Label("COMMON_FRIENDLY_MATCH")]
        FriendlyMatch = 3,
        
        [global::Sprite("Training_Friendly_Match", null)]
        [global::Label("COMMON_UNFRIENDLY_MATCH")]
        RandomMatch = 4
    }
}
