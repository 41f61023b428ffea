/*
 * Loads a face texture through TextureManager and puts it on a UITexture, with each Setup overload
 * choosing the lookup and recording TeamId.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 選手の顔画像をテクスチャに表示する
/// </summary>
public class PlayerFace : MonoBehaviour
{
	[SerializeField, Tooltip("顔を表示するテクスチャ")]
	private UITexture m_texture;

	/// <summary>読み込みのコルーチンを動かす対象（自身が非アクティブでも読めるように）</summary>
	public MonoBehaviour Model3DCoroutineTarget { get; set; }

	/// <summary>ユニフォームのチーム ID</summary>
	public int TeamId { get; private set; }

	/// <summary>自チームのユニフォームで顔を表示する</summary>
	public void Setup(int playerId)
	{
		// Uses the user's original team and shoes image 0.
		Setup(playerId, Singleton<GameStateManager>.Instance.User.Value.original_team_id, 0);
	}

	/// <summary>所持選手の顔（シューズ込み）を表示する</summary>
	public void Setup(int playerId, int teamId, int shoesImageId)
	{
		TeamId = teamId;
		Load(() => TextureManager.GetFaceTexture(playerId, teamId, shoesImageId));
	}

	/// <summary>マスターの選手の顔を表示する</summary>
	public void SetupPlayer(int playerId, int teamId)
	{
		TeamId = teamId;
		Load(() => TextureManager.GetFaceTexturePlayer(playerId, teamId, true));
	}

	private void Load(System.Func<Texture2D> getTexture)
	{
		// Running the coroutine on another behaviour lets loading proceed while this object is
		// inactive, since an inactive object cannot start coroutines.
		MonoBehaviour target = Model3DCoroutineTarget != null ? Model3DCoroutineTarget : this;
		target.StartCoroutine(LoadCoroutine(getTexture));
	}

	private IEnumerator LoadCoroutine(System.Func<Texture2D> getTexture)
	{
		// The texture is fetched synchronously as the coroutine starts; only the assignment waits
		// a frame.
		Texture2D texture = getTexture();
		// 取得から表示まで 1 フレーム空ける
		yield return null;
		if (m_texture != null)
		{
			m_texture.mainTexture = texture;
		}
	}
}
