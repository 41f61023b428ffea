/*
 * Scrolls the renderer's main texture offset each frame by the configured X and Y speeds.
 */
using UnityEngine;

/// <summary>
/// マテリアルのテクスチャを流す（スクロール広告や床）
/// </summary>
public class CMateriaAnimation : MonoBehaviour
{
	[SerializeField, Tooltip("X 方向に流れる速さ（1 秒あたり）")]
	private float	m_xSpeed;
	[SerializeField, Tooltip("Y 方向に流れる速さ（1 秒あたり）")]
	private float	m_ySpeed;

	private Vector2	m_offset;

	/// <summary>X 方向の速さを変える（符号で向きが変わる）</summary>
	public void ChangeXSpeed(float speed)
	{
		m_xSpeed = speed;
	}

	private void Update()
	{
		float x = m_offset.x + m_xSpeed * Time.deltaTime;
		float y = m_offset.y + m_ySpeed * Time.deltaTime;
		// 0 以上 1 未満に折り返す
		m_offset = new Vector2(x - Mathf.FloorToInt(x), y - Mathf.FloorToInt(y));
		Renderer target = gameObject.renderer;
		if (target != null)
		{
			target.material.mainTextureOffset = m_offset;
		}
	}
}
