using System;

namespace Network
{
    /// <summary>
    /// 個人練習キャンペーンの期間. The *_time fields are converted after parsing.
    /// </summary>
    [JsonSerializable]
    public class PersonalTrainingCampaignData
    {
        public int start_at;
        public int end_at;

        [JsonNonSerialized]
        public DateTime start_at_time;
        [JsonNonSerialized]
        public DateTime end_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
