/*
 * Decides which of a player's skills fire in a match-up, and records them. GetDecisionData builds
 * the input, using GetPlayerSkillList to gather the player's nonzero skill ids and keep only the
 * highest level of each skill type. Decision keeps the ids found in the skill set chosen by set
 * play, match-up number and action flag. It drops any skill that its player's entry in the static
 * GameDecision.m_UserInvocation or m_OpponentInvocation list reports as used, rolls a weighted
 * chance for each remaining skill, and adds every skill that fires to that same entry.
 * InitSkillInvocation creates those per-player entries. A player with no entry is neither checked
 * nor recorded. SetSkillBonusValue then applies the fired skills' bonuses to the user or opponent
 * side according to the action type.
 */
using System.Collections.Generic;
using System.Linq;
using DataBase;
using GameDecisions;
using Network;

namespace GameDecisions
{
    /// <summary>
    /// IPhaseで保持するスキルの情報です
    /// </summary>
    public class Skill
    {
        public const int RARITY_NORMAL = 0;
        public const int RARITY_RARE = 1;
        public const int RARITY_SPECIAL = 2;
        /// <summary>
        /// The tactics id given at construction. Decision compares it with the set play's
        /// tactics_id to grant a weight bonus, then sets it to 0, so the bonus can apply only on
        /// the first Decision call of an instance.
        /// </summary>
        private int m_TacticsId;
        private int m_SetPlayId;
        public Skill(int _tacticsId, int _setPlayId)
        {
            m_TacticsId = _tacticsId;
            m_SetPlayId = _setPlayId;
        }

        /// <summary>
        /// スキル判定を行います
        /// </summary>
        /// <returns>スキルID</returns>
        public List<int> Decision(SkillDecisionData _data)
        {
            List<int> SkillList = new List<int>();

            DebugWindowMatchLogic.Log("スキル判定開始");

            // The table id depends on the set play, the match-up count and whether this is the
            // acting side. The skill set it selects lists the skill ids that may fire in this
            // situation.
            int skilTableId = DataBase.SetPlays.GetSkilTableId(m_SetPlayId, _data.matchUpNum, _data.isAction);

            var tableSkillSet = SkillSets.GetSkillSet(skilTableId);

            bool result = false;
            // Added to the weight of every matched skill in this call. It stays 0 unless the
            // tactics match the set play.
            int higher_weight = 0;
            //戦術での加算値
            if (m_TacticsId == SetPlays.Get(m_SetPlayId).tactics_id)
            {
                DebugWindowMatchLogic.Log("戦術発動によるウェイト値補正");
                higher_weight = GameConstants.Get("TACTICS_SKILL_ADD_LOTTERY").intValue;
            }
            // A player skill is tried once for each matching id in the table set. A skill that is
            // not in the table is never rolled.
            foreach (var playerSkill in _data.playerSkills)
            {
                foreach (var skill in tableSkillSet)
                {
                    if (playerSkill == skill)
                    {
                        DebugWindowMatchLogic.Log("スキルID : " + playerSkill + " " + Skills.Get(playerSkill).name);
                        // The skill starts as eligible for each match, and the used-skill check
                        // below can clear it. The break there only leaves the inner loop over
                        // invocation entries.
                        result = true;

                        //一回使ったスキルは２度発動しない
                        if (_data.owner == StateTypes.OwnerType.User)
                        {
                            foreach (var invocationData in GameDecision.m_UserInvocation)
                            {
                                if (invocationData.userPlayerID == _data.userPlayerId)
                                {
                                    if (!invocationData.CheckInvocation(playerSkill))
                                    {
                                        result = false;
                                        DebugWindowMatchLogic.Log("発動済みだからダメ！！");
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (var invocationData in GameDecision.m_OpponentInvocation)
                            {
                                if (invocationData.userPlayerID == _data.userPlayerId)
                                {
                                    if (!invocationData.CheckInvocation(playerSkill))
                                    {
                                        result = false;
                                        DebugWindowMatchLogic.Log("発動済みだからダメ！！");
                                        break;
                                    }
                                }
                            }
                        }

                        // The weight is read and logged even when the skill was rejected as
                        // already used.
                        var weight = Skills.Get(playerSkill).weight;
                        DebugWindowMatchLogic.Log("ウェイト値: " + weight + "戦術発動補正: " + higher_weight + " = " + (weight + higher_weight));
                        // In debug builds with the debug skill switch on, a rejected skill is made
                        // eligible again and its base weight is forced to 100. The tactics bonus
                        // is still added, so the roll receives 100 + higher_weight.
                        if (UnityEngine.Debug.isDebugBuild && MatchScene.IsDebugSkillOn())
                        {
                            result = true;
                            weight = 100;
                        }

                        //全部true
                        if (result)
                        {
                            // The roll uses the summed weight. For example, a skill weight of 30
                            // plus a tactics bonus of 20 gives 50, and GameDecisionUtillity
                            // decides how that number maps to a chance.
                            var random = GameDecisionUtillity.WeightProbability(weight + higher_weight);
                            if (random)
                            {
                                //確率に受かったので発動!!
                                DebugWindowMatchLogic.Log("スキル発動!!");

                                //今回初発動したものの情報を保持しておく
                                if (_data.owner == StateTypes.OwnerType.User)
                                {
                                    // The skill is added to the same per-player entry that
                                    // CheckInvocation is asked about above, so a later Decision
                                    // call sees this skill in that entry.
                                    foreach (var invocationData in GameDecision.m_UserInvocation)
                                    {
                                        if (invocationData.userPlayerID == _data.userPlayerId)
                                        {
                                            invocationData.skills.Add(playerSkill);
                                        }
                                    }
                                    // Called once for every skill that fires, so two skills firing
                                    // in one call count twice.
                                    StatsUtillity.SetSkillCnt(_data.userPlayerId, StateTypes.OwnerType.User);
                                }
                                else
                                {
                                    foreach (var invocationData in GameDecision.m_OpponentInvocation)
                                    {
                                        if (invocationData.userPlayerID == _data.userPlayerId)
                                        {
                                            if (invocationData.userPlayerID == _data.userPlayerId)
                                            {
                                                invocationData.skills.Add(playerSkill);
                                            }
                                        }
                                    }
                                    StatsUtillity.SetSkillCnt(_data.userPlayerId, StateTypes.OwnerType.Opponent);
                                }

                                //返り値用のデータセット
                                SkillList.Add(playerSkill);
                            }
                            else
                            {
                                DebugWindowMatchLogic.Log("スキル発動せず");
                            }
                        }
                    }
                }
            }

            //戦術はここで使ったらもう無かったことにする
            m_TacticsId = 0;

            // The ids come back in the order of the player's skill list. The list is empty when
            // nothing fired or nothing matched the table.
            return SkillList;

        }

        /// <summary>
        /// スキルデータを作る
        /// </summary>
        /// <param name="_userPlayerData"></param>
        /// <returns></returns>
        public List<int> GetPlayerSkillList(UserPlayerData _userPlayerData)
        {
            // A skill slot holding 0 is empty and is skipped. The shoes skill is added only when
            // shoes data exists and its id is above 0.
            List<int> skillIds = new List<int>();

            if (_userPlayerData.skill_id1 != 0)
                skillIds.Add(_userPlayerData.skill_id1);

            if (_userPlayerData.skill_id2 != 0)
                skillIds.Add(_userPlayerData.skill_id2);

            if (_userPlayerData.skill_id3 != 0)
                skillIds.Add(_userPlayerData.skill_id3);

            if (_userPlayerData.shoes_data != null && _userPlayerData.shoes_data.skill_id > 0)
                skillIds.Add(_userPlayerData.shoes_data.skill_id);

            // 習得スキルの抽出
            skillIds =
             skillIds.Select(id => Skills.Get(id)).
             GroupBy(skillData => skillData.skill_type_id).
             Select(group =>
             {
                 // Within each skill_type_id group, the skill with the highest level is kept, and
                 // a tie goes to the earlier slot. For example, A (type 5, level 1), B (type 5,
                 // level 3) and C (type 7, level 2) give [B, C]. Groups keep the order in which
                 // each type first appears.
                 int maxLevel = group.Max(member => member.level);
                 return group.Where(member => member.level == maxLevel).First();
             }).
             Select(skillData => skillData.skill_id).ToList();


            return skillIds;
        }

        /// <summary>
        /// 判定処理に必要なデータを出力
        /// </summary>
        /// <param name="_player"></param>
        /// <param name="_matchUpNum"></param>
        /// <returns></returns>
        public SkillDecisionData GetDecisionData(StateTypes.OwnerType _owner, UserPlayerData _player, int _matchUpNum, bool _action = true)
        {
            // _action defaults to true, and Decision passes it to the skill table lookup as
            // isAction.
            SkillDecisionData result = new SkillDecisionData()
            {
                owner = _owner,
                userPlayerId = _player.user_player_id,
                matchUpNum = _matchUpNum,
                playerSkills = GetPlayerSkillList(_player),
                isAction = _action,
            };
            return result;
        }

        /// <summary>
        /// 発動したスキルを記録します
        /// </summary>
        /// <param name="_matchUpNum"></param>
        /// <param name="_player"></param>
        /// <param name="_skillIds"></param>
        /// <param name="_action"></param>
        /// <param name="_userInvocation"></param>
        /// <param name="_oppInvocation"></param>
        /// <param name="isOwnSkill"></param>
        public void SetSkillInvocationData(int _matchUpNum, UserPlayerData _player, List<int> _skillIds, StateTypes.ActionType _action,
            ref List<SkillInvocation> _userInvocation, ref List<SkillInvocation> _oppInvocation, bool isOwnSkill)
        {
            // An empty id list records nothing. Otherwise the given list itself becomes the
            // entry's skills, and skills[0] exists because Count is above 0.
            if (_skillIds.Count > 0)
            {
                SkillInvocation invocationData = new SkillInvocation();
                invocationData.invocationTurn = _matchUpNum;
                invocationData.userPlayerID = _player.user_player_id;
                invocationData.skills = _skillIds;
                UnityEngine.Debug.LogWarning("isOwn = " + isOwnSkill + " SkillName : " + TextDataManagerBase<SkillNames>.Change(invocationData.skills[0]));

                if (isOwnSkill)
                {
                    _userInvocation.Add(invocationData);
                }
                else
                {
                    _oppInvocation.Add(invocationData);
                }
            }
        }

        /// <summary>
        /// スキルのボーナスパラメータをセットします
        /// </summary>
        public void SetSkillBonusValue(BonusParameter _userBonus, BonusParameter _oppBonus,
            List<int> _offenseSkillIds, List<int> _defenseSkillIds, StateTypes.ActionType _action)
        {
            // On Offence, offense skills go to the user's bonus and defense skills go to the
            // opponent's. For any other action the sides are swapped, because the user is then the
            // defending side.
            if (_action == StateTypes.ActionType.Offence)
            {
                foreach (var skill in _offenseSkillIds)
                {
                    _userBonus.SetBonusParams(Skills.Get( skill));   
                }

                foreach (var skill in _defenseSkillIds)
                {
                    _oppBonus.SetBonusParams(Skills.Get( skill));
                }
            }
            else
            {
                foreach (var skill in _offenseSkillIds)
                {
                    _oppBonus.SetBonusParams(Skills.Get( skill));
                }

                foreach (var skill in _defenseSkillIds)
                {
                    _userBonus.SetBonusParams(Skills.Get( skill));
                }
            }
        }

        /// <summary>
        /// マッチ開始時にスキル発動データリストを初期化
        /// </summary>
        /// <param name="_list"></param>
        /// <param name="_team"></param>
        public static void InitSkillInvocation(List<SkillInvocation> _list, UserTeamData _team)
        {
            // Covers ten team slots, five starters and five bench players. Each slot that holds a
            // nonzero id gets one empty entry appended to _list.
            SetSkillInvocation(_list, _team.user_player_id1);
            SetSkillInvocation(_list, _team.user_player_id2);
            SetSkillInvocation(_list, _team.user_player_id3);
            SetSkillInvocation(_list, _team.user_player_id4);
            SetSkillInvocation(_list, _team.user_player_id5);
            SetSkillInvocation(_list, _team.user_player_id_bench1);
            SetSkillInvocation(_list, _team.user_player_id_bench2);
            SetSkillInvocation(_list, _team.user_player_id_bench3);
            SetSkillInvocation(_list, _team.user_player_id_bench4);
            SetSkillInvocation(_list, _team.user_player_id_bench5);
        }

        /// <summary>
        /// スキルコンテナの初期化
        /// </summary>
        /// <param name="_list"></param>
        /// <param name="_id"></param>
        private static void SetSkillInvocation(List<SkillInvocation> _list, int _id)
        {
            // A zero id marks an empty team slot, and no entry is created for it.
            if (_id == 0)
                return;

            // The new entry has its player id and an empty skill list. invocationTurn is left
            // unset.
            SkillInvocation data = new SkillInvocation();
            data.userPlayerID = _id;
            data.skills = new List<int>();
            _list.Add(data);
        }

    }

}
