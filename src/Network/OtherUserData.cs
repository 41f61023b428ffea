/*
 * Another user's details as parsed from JSON; logged_in_at arrives as Unix seconds, and the
 * DateTime beside it is set from it after parsing.
 */
using System;

namespace Network
{
    /// <summary>
    /// 他ユーザーの詳細（user/get_other）. logged_in_at_time is converted after parsing.
    /// </summary>
    [JsonSerializable]
    public class OtherUserData
    {
        public int user_id;
        public string nickname;
        public int original_team_id;
        public int level;
        public int key_player_id;
        public int key_player_level;
        public int key_player_rarity_id;
        public int friend_count;
        public FriendshipState friendship_state;
        public int logged_in_at;

        /// <summary>
        /// Left out of JSON by its attribute, so it stays at its default until converted.
        /// </summary>
        [JsonNonSerialized]
        public DateTime logged_in_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
