/*
 * Carries a player ID and main position ID for the stats screen, exposed read-only and set only
 * through Setup.
 */
namespace StatsWindowData
{
    /// <summary>
    /// スタッツ画面で使う選手の簡易データ
    /// </summary>
    public struct PlayerSimpleData
    {
        // 選手ID
        private int playerId;
        // メインポジションID
        private int mainPositionId;

        public int PlayerId
        {
            get
            {
                return playerId;
            }
        }

        public int MainPositionId
        {
            get
            {
                return mainPositionId;
            }
        }

        //初期設定
        public void Setup(int in_playerId, int in_mainPositionId)
        {
            // Because this is a struct, calling Setup on a copy leaves the original unchanged.
            playerId = in_playerId;
            mainPositionId = in_mainPositionId;
        }
    }
}
