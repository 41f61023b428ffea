/*
 * Keeps a GUI marker over a world object by projecting a point 0.7 above the target through the
 * world camera's viewport into GUI camera space. It hides the marker when the target is null or
 * behind the camera. There is no Update, so an owner must call FloatingUpdate each frame.
 */
using UnityEngine;

public class FloatingSprite : MonoBehaviour {

	[SerializeField]
	 Camera mGuiCamera;

	[SerializeField]
	 UISprite mTargetMark;

	[SerializeField]
	 Camera mWorldCamera;

	 GameObject mTarget;

	
	public void ChangeCamera(Camera camera) {
		mWorldCamera = camera;
	}
		
	
	public void ChangeTarget(GameObject target) {
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		
		mTarget = target;
	}
	
	
	public void FloatingUpdate() {
		if(mWorldCamera == null) {
			return;
		}
		
		if(mTarget == null) {
			if(gameObject.activeSelf) {
				gameObject.SetActive(false);
			}
			
			return;
		}
		
		
		Vector3 playerPosition = mTarget.transform.position;
		playerPosition.y += 0.7f;
		
		// A negative dot product means the target is behind the camera, so the marker is hidden
		// but still positioned.
		if(Vector3.Dot(mWorldCamera.transform.forward, mTarget.transform.position - mWorldCamera.transform.position) < 0) {
			if(gameObject.activeSelf) {
				gameObject.SetActive(false);
			}
		} else {
			if(!gameObject.activeSelf) {
				gameObject.SetActive(true);
			}
		}
		
	
		Vector3 screenPoint = mGuiCamera.ViewportToWorldPoint(mWorldCamera.WorldToViewportPoint(playerPosition));
		screenPoint.z = 0f;
		
		transform.position = screenPoint;
		
	}
	
	
	public void SetMarkAlpha(float alpha) {
		mTargetMark.alpha = alpha;
	}
}
