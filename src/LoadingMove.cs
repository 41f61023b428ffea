using UnityEngine;

/// <summary>
/// ローディングの動き
/// 
/// 【使い方】レイアウト上の親オブジェクトにコンポーネントに追加
/// </summary>
public class LoadingMove : MonoBehaviour
{
	/// <summary>
	/// The rotation speed is in degrees per second.
	/// </summary>
	private const float SPEED = 180f;	// スピード
	private const float MAX_Z_ROTATE = 180f;

	public GameObject mLoadingObj;

	private float z = 0;
	private float rotZ = 0;

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start()
	{
		// なし
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// なし
	}

	/// <summary>
	/// 固定更新処理
	/// </summary>
	void FixedUpdate()
	{
		this.RotateMove();
	}

	public void RotateMove(){
		// Decreases by 180 degrees per second and wraps from -180 back to +180.
		z -= SPEED * Time.deltaTime;
		if(z <= -MAX_Z_ROTATE)
		{
			z = MAX_Z_ROTATE;
		}

		// Snaps to steps of 60 degrees, so the spinner ticks instead of turning smoothly. For
		// example, z=-70 gives floor(-1.17)=-2, which is -120.
		rotZ = Mathf.FloorToInt(z/60f) * 60f;

		Quaternion quaternion = Quaternion.Euler(0f,0f,rotZ);
		mLoadingObj.transform.localRotation = quaternion;
	}

}
