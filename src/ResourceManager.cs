/*
 * Loads prefabs, a texture and an animation clip from Resources by fixed paths. Each GameObject
 * loader goes through Create, which returns a fresh clone of the prefab. When no prefab is found,
 * it returns an empty GameObject named after the path's last segment, so those loaders always
 * return an object.
 */
using UnityEngine;

/// <summary>
/// 演出で使う 3D の部品（スタジアム、ボール、トロフィー、演出カメラ）を Resources から作って渡す。
/// パスの最後は部品のコンポーネントの名前。
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
	/// <summary>path の部品を複製して返す。無ければ空のオブジェクト。</summary>
	private static GameObject Create(string path)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		// For example, a missing "Effect/ResultEffectCamera" gives an empty object named
		// "ResultEffectCamera". A path with no '/' keeps its whole text, because LastIndexOf
		// returns -1.
		return prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(path.Substring(path.LastIndexOf('/') + 1));
	}

	/// <summary>試合のスタジアム</summary>
	public GameObject LoadStadium(int stadiumId)
	{
		// The id is zero-padded to at least two digits: 3 gives "3DAssets/Stadium/03/Stadium", and
		// 12 stays "12".
		return Create("3DAssets/Stadium/" + stadiumId.ToString("00") + "/Stadium");
	}

	/// <summary>リミットブレイク演出のスタジアム</summary>
	public GameObject LoadDraftStadium()
	{
		return Create("3DAssets/Stadium/DraftStadium");
	}

	public GameObject LoadBasketBall()
	{
		return Create("3DAssets/Ball/BasketBallObject");
	}

	public GameObject LoadChampionsTrophy()
	{
		return Create("3DAssets/Trophy/ChampionsTrophy");
	}

	/// <summary>試合結果（勝利）の演出カメラ</summary>
	public GameObject LoadResultEffectCamera()
	{
		return Create("Effect/ResultEffectCamera");
	}

	public GameObject LoadPlayerLevelUpCamera()
	{
		return Create("Effect/PlayerLevelUpCamera");
	}

	public GameObject LoadTeamLevelUpCamera()
	{
		return Create("Effect/TeamLevelUpCamera");
	}

	/// <summary>PV 用のコートのテクスチャ（無ければ null）</summary>
	public Texture LoadCourtForPv()
	{
		// Unlike the GameObject loaders, this and the clip loader below pass back null when
		// nothing loads.
		return Resources.Load<Texture>("3DAssets/Court/court_pv");
	}

	/// <summary>リミットブレイク演出の場面 scene のカメラアニメーション</summary>
	public AnimationClip LoadBreakthroughProductionClip(int scene)
	{
		// The path is "camera_" plus the scene number, e.g. camera_2. The as cast also gives null
		// when the asset there is not an AnimationClip.
		return Resources.Load("BreakthroughProduction/Camera/camera_" + scene) as AnimationClip;
	}
}
