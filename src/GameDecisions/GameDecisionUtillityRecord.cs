/*
 * Holds fifteen tuning values, all stored as strings and marked for JSON serialization: a weight
 * and a coefficient for each of dribble, pass, inside shot, outside shot and rebound, plus
 * influence bounds, a foul difference and two base values.
 */
using DataBase;
using UnityEngine;


namespace GameDecisions
{
	[JsonSerializable]
	public class GameDecisionUtillityRecord
	{
		public string m_DribbleWeight;
		public string m_PassWeight;
		public string m_InShootWeight;
		public string m_OutShootWeight;
		public string m_ReboundWeight;
		public string m_DribbleCoefficient;
		public string m_PassCoefficient;
		public string m_InShootCoefficient;
		public string m_OutShootCoefficient;
		public string m_ReboundCoefficient;
		public string m_InfluenceMax;
		public string m_InfluenceMin;
		public string m_FoulDiff;
		public string m_CounterBase;
		public string m_ReboundBase;
	}
}
