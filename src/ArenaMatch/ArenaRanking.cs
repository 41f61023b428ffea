/*
 * Arena ranking view: Setup hands itself to the ArenaRankingView on the referenced object, and
 * Back returns to the arena top view.
 */
using System.Collections;
using UnityEngine;
using Popups;

namespace ArenaMatch
{
    /// <summary>
    /// アリーナランキング
    /// </summary>
	public class ArenaRanking : ArenaViewBase
    {
        [SerializeField]
        GameObject ArenaRankingViewPrehab = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public override IEnumerator Setup()
        {
            // When no object is assigned, setup finishes without any ranking view.
            if (null != this.ArenaRankingViewPrehab)
            {
                ArenaRankingView ranking = this.ArenaRankingViewPrehab.GetComponent<ArenaRankingView>();
                ranking.Setup(this);
            }

            yield return true;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public override void Back()
        {
            scene.PrevView<ArenaTop>();
        }
    }
}
