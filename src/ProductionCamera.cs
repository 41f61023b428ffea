/*
 * Holds a camera under a pivot object: clips are added by name and played on the camera's
 * Animation, the pivot's rotation turns the view, and an optional start callback fires on each
 * clip change.
 */
using System;
using UnityEngine;

/// <summary>
/// 演出シーンのカメラ。この物体が回転の中心で、カメラはその子。
/// 演出ごとのカメラアニメーションを持ち、名前で切り替える。
/// </summary>
public class ProductionCamera : MonoBehaviour
{
	[SerializeField]
	private Camera	m_camera;

	private Action	m_onStart;

	private Animation CameraAnimation
	{
		get
		{
			Animation anim = m_camera.GetComponent<Animation>();
			// Adds an Animation the first time one is missing, so clips can be registered before
			// any exists.
			return anim != null ? anim : m_camera.gameObject.AddComponent<Animation>();
		}
	}

	/// <summary>演出の始めに呼ぶ処理を設定する</summary>
	public void Initial(Action onStart)
	{
		m_onStart = onStart;
	}

	/// <summary>カメラアニメーションを name で登録する</summary>
	public void AddCameraAnimation(AnimationClip clip, string name)
	{
		CameraAnimation.AddClip(clip, name);
	}

	/// <summary>name のカメラアニメーションに切り替え、演出を始める</summary>
	public void ChangeCameraAnimation(string name)
	{
		// The callback still runs when the animation is disabled or the name is not registered; in
		// that case no clip plays.
		if (CameraAnimation.enabled && CameraAnimation[name] != null)
		{
			CameraAnimation.Play(name);
		}
		if (m_onStart != null)
		{
			m_onStart();
		}
	}

	public void SetActiveCameraAnimation(bool isActive)
	{
		CameraAnimation.enabled = isActive;
	}

	public void SetFieldOfViewCamera(float fieldOfView)
	{
		m_camera.fieldOfView = fieldOfView;
	}

	public void SetPositionCamera(Vector3 position)
	{
		m_camera.transform.localPosition = position;
	}

	public void SetRotationCamera(Quaternion rotation)
	{
		m_camera.transform.localRotation = rotation;
	}

	/// <summary>回転の中心の向きを決める</summary>
	public void SetWorldRotation(Quaternion rotation)
	{
		transform.localRotation = rotation;
	}

	/// <summary>回転の中心を縦軸のまわりに angle 度回す</summary>
	public void RotationWorldCamera(float angle)
	{
		// Turns about the pivot's own up axis and adds to its current rotation.
		transform.Rotate(Vector3.up, angle);
	}
}
