/*
 * Provides two timers. FTimer measures seconds since Start using Unity's realtimeSinceStartup.
 * RTimer measures wall-clock seconds since a start time, which it keeps both as a string and as
 * the DateTime parsed from it.
 */
using System;
using UnityEngine;

namespace Util
{
	//フレーム時間のタイマーを行う
	public class FTimer
	{
		//フレーム開始の時間が格納されている
		private float mF_StartTime;

		public FTimer() {
			mF_StartTime = 0;
		}
		
		//タイマーを開始する
		public void Start() {
			mF_StartTime = Time.realtimeSinceStartup; //現在のフレーム開始時間
		}
		
		//フレーム開始時間の取得
		public float GetStartTime() {
			return mF_StartTime;
		}
		
		//経過時間の取得
		public float GetElapsedTime() {
			// Before Start the base is 0, so this gives the seconds since the app launched.
			return (Time.realtimeSinceStartup - mF_StartTime);
		}
	}
	
	
	//実時間のタイマー
	public class RTimer
	{
		public RTimer() {
			mStr_StartTime = string.Empty;
		}
		
		//開始時間がすでに設定されているかどうか (文字列取得)
		public string getStartTime()
		{
			return mStr_StartTime;
		}

		//開始時間(文字列)
		private string mStr_StartTime;
		
		//開始時間(DateTime)
		private DateTime mP_StartDateTime;
		
		//実時間開始。開始時間を現在日時で初期化
		public void Start() {
			// The time goes through ToString and Parse in the current culture, so the stored start
			// drops fractions of a second.
			Start(DateTime.Now.ToString());
		}

		//開始時間を文字列で指定してタイマーを開始する
		public void Start(string strTime) {
			mStr_StartTime = strTime;
			mP_StartDateTime = DateTime.Parse(mStr_StartTime); //開始時間のDateTime                               
		}

		//開始時からの経過時間を秒で取得する
		public Double GetElapsedTime() {
			DateTime pNow = DateTime.Now; //現在の時間
			// Before any Start the base is DateTime's default minimum value, so the result is very
			// large.
			TimeSpan pDifference = pNow - mP_StartDateTime; //経過時間   
			return pDifference.TotalSeconds;
		}
	}
}
