using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選手の 3D モデルを作る。
/// モデルは「根 / PlayerBaseRoot(Clone)(Clone)（Animator）/ 骨と影」の形で、
/// 骨には BasketPlayerObject が探す名前（head, chest, root, skl_all, R_ball_locator, L_ball_locator, L_foot）を付ける。
/// （メッシュは持たない）
/// </summary>
public class CT_ModelManager : Singleton<CT_ModelManager>
{
	/// <summary>
	/// Generate creates these as children of the Animator object in this order. AttachBallOnHand
	/// finds the ball locators among them by name.
	/// </summary>
	private static readonly string[] BoneNames = { "skl_all", "root", "chest", "head", "R_ball_locator", "L_ball_locator", "L_foot", "shadow(Clone)" };

	/// <summary>アセットを確かめ終えたモデル（頭、ユニフォーム、シューズの組み合わせ）</summary>
	private readonly HashSet<string> m_checkedModels = new HashSet<string>();

	/// <summary>マネージャーを用意する</summary>
	public static void GetInstance()
	{
		CreateInstance();
	}

	/// <summary>頭のモデルのファイル名</summary>
	public static string GetHeadName(int playerId)
	{
		// Pads the id to four digits: player 12 gives head_0012.
		return "head_" + playerId.ToString("0000");
	}

	/// <summary>ユニフォームのモデルのファイル名</summary>
	public static string GetUniFileName(int uniformId, bool isHome)
	{
		// Uniform 7 at home gives uniform_007_home. Ids above 999 print in full.
		return string.Format("uniform_{0:D3}_{1}", uniformId, isHome ? "home" : "away");
	}

	/// <summary>ユニフォームのテクスチャのファイル名</summary>
	public static string GetUniTextureFileName(int uniformId, bool isHome)
	{
		return GetUniFileName(uniformId, isHome) + "_tex";
	}

	/// <summary>選手のモデルに要るアセット（頭、ユニフォーム）を確かめる</summary>
	public IEnumerator CheckModelDataPlayer(int playerId, int uniformId)
	{
		return CheckModelData(playerId, uniformId, 0);
	}

	/// <summary>選手のモデルに要るアセット（頭、ユニフォーム、シューズ）を確かめる</summary>
	public IEnumerator CheckModelData(int playerId, int uniformId, int shoesImageId)
	{
		// The key always uses the home uniform name, so the home and away versions of one uniform
		// count as a single check.
		string key = GetHeadName(playerId) + "/" + GetUniFileName(uniformId, true) + "/" + shoesImageId;
		if (!m_checkedModels.Contains(key))
		{
			// Only an unseen key waits a frame before it is recorded. Repeat checks finish without
			// yielding.
			yield return null;
			m_checkedModels.Add(key);
		}
	}

	/// <summary>シューズ無しで選手のモデルを作る</summary>
	public static GameObject GeneratePlayer(int playerId, int uniformId, string backNumber, bool isHome = true)
	{
		return Generate(playerId, uniformId, 0, backNumber, isHome);
	}

	/// <summary>選手のモデルを作る</summary>
	public static GameObject Generate(int playerId, int uniformId, int shoesImageId, string backNumber, bool isHome)
	{
		var root = new GameObject(string.Format("Player_{0}_{1}_{2}", playerId, GetUniFileName(uniformId, isHome), backNumber));
		var body = new GameObject("PlayerBaseRoot(Clone)(Clone)");
		body.transform.parent = root.transform;
		body.AddComponent<Animator>();
		foreach (string boneName in BoneNames)
		{
			new GameObject(boneName).transform.parent = body.transform;
		}
		return root;
	}

	/// <summary>手にボールを持たせる（isRight なら右手、角度は度）</summary>
	public static void AttachBallOnHand(GameObject model, bool isRight, float x, float y, float z)
	{
		// GetChild(0) is the PlayerBaseRoot object that Generate adds first, and the locators are
		// its direct children, so the model must have Generate's layout.
		Transform hand = model.transform.GetChild(0).FindChild(isRight ? "R_ball_locator" : "L_ball_locator");
		var ball = new GameObject("ball");
		ball.transform.parent = hand;
		ball.transform.localPosition = Vector3.zero;
		ball.transform.localRotation = Quaternion.Euler(x, y, z);
	}
}
