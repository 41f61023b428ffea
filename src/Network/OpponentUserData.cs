namespace Network
{
    /// <summary>
    /// 対戦相手のユーザー.
    /// </summary>
    [JsonSerializable]
    public class OpponentUserData
    {
        public int user_id;
        public string nickname;
        public int original_team_id;
        public int level;
        public int win;
        public int lose;
        public int goal_diff;
        public int rank;
        /// <summary>
        /// この相手との関係. Owner (the default) when it is not known.
        /// </summary>
        public FriendshipState friendship_state;

        /// <summary>
        /// 相手との関係（フレンドかどうか）.
        /// </summary>
        public FriendshipState GetFriendshipStatus()
        {
            return friendship_state;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
