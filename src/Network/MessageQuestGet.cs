/*
 * Fetches all quest state in one call and collects it into a single QuestData held by the message.
 * Only the weekly and monthly schedules are required. Every other key is optional and is copied
 * into allData only when it reads successfully. The private GetListFromJson turns a JSON array of
 * objects into a typed list, one element at a time, through JsonHelper.FromJson.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// クエスト情報取得協定.
    /// </summary>
    public class MessageQuestGet : Message
    {
        /// <summary>
        /// Created once for each message instance and filled in place. Optional fields absent from
        /// a reply keep their earlier value or the QuestData default.
        /// </summary>
        private QuestData allData = new QuestData();

        public MessageQuestGet(CallbackSuccess callback, CallbackError callbackError = null)
            : base(Command.QuestGet, callback, callbackError)
        {
        }

        public QuestData AllData
        {
            get { return allData; }
            private set { }
        }

        /// <summary>
        /// Sends the content.
        /// </summary>
        /// <returns>string</returns>
        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);

            return true;
        }

        /// <summary>
        /// Netwok callback.
        /// </summary>
        /// <returns>The network content.</returns>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="data">Data.</param>
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if (!success)
                return false;

            List<SpecialQuestGroupsData> specialQuestGroupsList;
            // Optional: when this read fails, SpecialQuestGroups is simply left unchanged.
            if (GetListFromJson(data, "special_quest_groups", out specialQuestGroupsList))
            {
                allData.SpecialQuestGroups = specialQuestGroupsList;
            }

            QuestWeeklyScheduleData questWeeklyScheduleData;
            // The weekly schedule is required. If it is missing, the method returns false after
            // SpecialQuestGroups may already have been written.
            if (!JsonHelper.FromJson<QuestWeeklyScheduleData>(data, out questWeeklyScheduleData, "quest_weekly_schedule"))
            {
                return false;
            }
            allData.WeeklyScheduleData = questWeeklyScheduleData;

            QuestMonthlyScheduleData questMonthlyScheduleData;
            // The monthly schedule is the second and last required key.
            if (!JsonHelper.FromJson<QuestMonthlyScheduleData>(data, out questMonthlyScheduleData, "quest_monthly_schedule"))
            {
                return false;
            }
            allData.MonthlyScheduleData = questMonthlyScheduleData;

            List<QuestUserGroupData> userQuestGroupsList;
            if (GetListFromJson(data, "user_quest_groups", out userQuestGroupsList))
            {
                allData.UserQuestGroups = userQuestGroupsList;
            }

            List<QuestUserData> userQuestsList;
            if (GetListFromJson(data, "user_quests", out userQuestsList))
            {
                allData.UserQuests = userQuestsList;
            }

            List<SpecialQuestUserGroupData> userSpecialQuestGroupsList;
            if (GetListFromJson(data, "user_special_quest_groups", out userSpecialQuestGroupsList))
            {
                allData.UserSpecialQuestGroups = userSpecialQuestGroupsList;
            }

            List<SpecialQuestUserData> specialQuestUserList;
            if (GetListFromJson(data, "user_special_quests", out specialQuestUserList))
            {
                allData.UserSpecialQuests = specialQuestUserList;
            }

            QuestUserResultData userQuestResult;
            // The three result objects are optional and use the keyed JsonHelper.FromJson overload
            // directly.
            if (JsonHelper.FromJson<QuestUserResultData>(data, out userQuestResult, "user_quest_result"))
            {
                allData.UserQuestResult = userQuestResult;
            }

            QuestUserWeeklyResultData userQuestWeeklyResult;
            if (JsonHelper.FromJson<QuestUserWeeklyResultData>(data, out userQuestWeeklyResult, "user_quest_weekly_result"))
            {
                allData.UserQuestWeeklyResult = userQuestWeeklyResult;
            }

            QuestUserMonthlyResultData userQuestMonthlyResult;
            if(JsonHelper.FromJson<QuestUserMonthlyResultData>(data, out userQuestMonthlyResult, "user_quest_monthly_result"))
            {
                allData.UserQuestMonthlyResult = userQuestMonthlyResult;
            }

            int questStatus;
            if (GetData(data, "quest_status", out questStatus))
            {
                allData.QuestStatus = questStatus;
            };

            // Returns true even when every optional key is absent, provided both schedules were
            // read.
            return true;
        }

        /// <summary>
        /// Reads _key as a list of objects and converts each one to Type. On failure it returns
        /// false, and the caller then leaves its field alone.
        /// </summary>
        private bool GetListFromJson<Type>(System.Collections.IDictionary _data, string _key, out List<Type> _list)
        {
            List<System.Object> dataList;
            if (!GetData(_data, _key, out dataList))
            {
                // A key that cannot be read gives a null list and false.
                _list = null;
                return false;
            }
            _list = new List<Type>();
            
            // A present but null array gives an empty list and true. For example, null becomes a
            // list of 0 items and is treated as success.
            if (dataList != null)
            {
                foreach (System.Object data in dataList)
                {
                    System.Collections.IDictionary dict = data as System.Collections.IDictionary;
                    // Every element must be a dictionary. For [{...}, 5] the second element logs a
                    // warning and the whole list is rejected.
                    if (dict == null)
                    {
                        Debug.LogWarning("wrong dict is null");
                        return false;
                    }
                    Type list;
                    if (!JsonHelper.FromJson<Type>(dict, out list))
                    {
                        // Any element that fails to convert rejects the whole list; the items
                        // added so far are thrown away.
                        return false;
                    }
                    _list.Add(list);

                    // Each converted element is logged under its key.
                    Debug.Log(_key + "=" + list);
                }
            }
            return true;
        }
    }
}
