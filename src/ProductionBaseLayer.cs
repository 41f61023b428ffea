/*
 * Creates player models for a production, plays their motions each frame and loads numbered camera
 * clips. Initial resets state and calls the subclass's CreateSequenceData; the fields LoadAsset
 * reads (player IDs, shoe IDs, scene data) must be set before it runs. InitialPlayers and
 * StartActionPlayers then drive the spawned players, and the Layer update methods advance them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 演出レイヤーの基底クラス。
/// 選手のモデルを作り（mCreatePlayerIds の 1 番から、0 番は使わない）、演出データ（mProductionSceneDatas）どおりに動かす。
/// 状態（mCurrentState）ごとの進め方は派生クラスが決める。
/// </summary>
public abstract class ProductionBaseLayer : MonoBehaviour
{
	protected ProductionScene				mProductionScene;
	protected List<ProductionSceneData>		mProductionSceneDatas;
	protected int							mProductionDataIndex;
	protected int							mCurrentState;
	protected int							mStep;
	protected int							mSubStep;
	protected float							mTime;

	/// <summary>作る選手の ID（0 番は使わない）</summary>
	protected int[]							mCreatePlayerIds;
	/// <summary>作る選手のシューズ画像 ID（mCreatePlayerIds と同じ並び）</summary>
	protected int[]							mCreatePlayerShoesImageIds;
	/// <summary>ユニフォームのチーム</summary>
	protected int							mOriginTeamId;

	/// <summary>カメラアニメーションのパス（{0} に演出データの番号 1 から）</summary>
	protected string						mLoadCameraPathFormat;
	/// <summary>モニター画像のパス（{0} に演出データの番号 1 から）</summary>
	protected string						mLoadScreenTextureFormat;

	private readonly Dictionary<int, BasketPlayerObject> mPlayers = new Dictionary<int, BasketPlayerObject>();

	/// <summary>初期化。状態を最初に戻し、演出データを作る。</summary>
	public virtual void Initial(ProductionScene scene)
	{
		mProductionScene = scene;
		mProductionDataIndex = 0;
		ChangeState(0);
		CreateSequenceData();
	}

	/// <summary>演出データを作る</summary>
	protected abstract void CreateSequenceData();

	/// <summary>通信中か（通信が終わるまでアセットを読まない）</summary>
	public virtual bool IsNetworking()
	{
		return false;
	}

	/// <summary>選手のモデルとカメラアニメーションを読み込む</summary>
	public virtual IEnumerator LoadAsset()
	{
		// Index 0 is skipped, so an ID array of length 4 makes players 1 to 3; the shoes array
		// must be at least as long.
		for (int i = 1; i < mCreatePlayerIds.Length; ++i)
		{
			int playerId = mCreatePlayerIds[i];
			// Each model waits for its data check before Generate, and models are loaded one after
			// another.
			yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(playerId, mOriginTeamId, mCreatePlayerShoesImageIds[i]));

			GameObject model = CT_ModelManager.Generate(playerId, mOriginTeamId, mCreatePlayerShoesImageIds[i], DataBase.Players.Get(playerId).uniform_number, true);
			model.transform.parent = mProductionScene.GetObjectSpawn().transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = Vector3.one;

			// 動きはモデルの最初の子が受け持つ
			BasketPlayerObject player = model.transform.GetChild(0).gameObject.AddComponent<BasketPlayerObject>();
			player.Initial();
			// Keyed by array index, the same number GetBasketPlayer and InitialPlayers use.
			mPlayers[i] = player;
		}

		if (mLoadCameraPathFormat != null)
		{
			for (int i = 0; i < mProductionSceneDatas.Count; ++i)
			{
				// Data entry 0 loads clip 1 and registers it under the name "1", which
				// ChangeCameraAnimation can then play; missing clips are skipped.
				var clip = Resources.Load(string.Format(mLoadCameraPathFormat, i + 1)) as AnimationClip;
				if (clip != null)
				{
					mProductionScene.GetProductionCamera().AddCameraAnimation(clip, (i + 1).ToString());
				}
			}
		}
	}

	public virtual void LayerUpdate(float time)
	{
	}

	/// <summary>選手の動きを進める</summary>
	public virtual void LayerFixedUpdate(float time)
	{
		foreach (var player in mPlayers.Values)
		{
			player.FixedUpdateMotion(time);
		}
	}

	public virtual void LayerLateUpdate(float time)
	{
		foreach (var player in mPlayers.Values)
		{
			player.LateUpdateMotion(time);
		}
	}

	/// <summary>選手のモデルを消す</summary>
	public virtual void Destroy()
	{
		foreach (var player in mPlayers.Values)
		{
			// Skips entries Unity already reports as destroyed; the dictionary is cleared
			// afterwards so the update methods iterate nothing.
			if (player != null)
			{
				Destroy(player.transform.parent.gameObject);
			}
		}
		mPlayers.Clear();
	}

	/// <summary>状態を変え、その状態の段階と時間を最初に戻す</summary>
	protected void ChangeState(int state)
	{
		mCurrentState = state;
		mStep = 0;
		mSubStep = 0;
		mTime = 0f;
	}

	/// <summary>選手のアニメーションを最初に戻す</summary>
	protected void ResetMotion()
	{
		foreach (var player in mPlayers.Values)
		{
			player.ResetAnimation();
		}
	}

	/// <summary>選手ごとの動き（番号 → 動きの並び）を渡す</summary>
	protected void InitialPlayers(Dictionary<int, List<CutSceneSequenceData>> sequenceDatas)
	{
		// Every player receives the full player list, and only keys present in mPlayers are used;
		// other numbers are ignored.
		var players = new List<BasketPlayerObject>(mPlayers.Values);
		foreach (var pair in sequenceDatas)
		{
			BasketPlayerObject player;
			if (mPlayers.TryGetValue(pair.Key, out player))
			{
				player.Initial(null, players, null, pair.Value);
			}
		}
	}

	/// <summary>選手の動きを始める</summary>
	protected void StartActionPlayers()
	{
		foreach (var player in mPlayers.Values)
		{
			player.StartMotion();
		}
	}

	/// <summary>番号（1 から）の選手</summary>
	protected BasketPlayerObject GetBasketPlayer(int index)
	{
		// A number that was never created, including 0, throws KeyNotFoundException.
		return mPlayers[index];
	}
}
