/*
 * Holds a camera at the local rotation, position and field of view captured in OnEnable by
 * rewriting them every LateUpdate, which undoes changes made earlier in the frame.
 */
using UnityEngine;

public class AnimationLatch : MonoBehaviour {
	Quaternion mLatchRotation;
	Vector3 mLatchPosition;
	float mLatchFieldOfView;

	 Camera mCamera;

	 void Awake () {
		if(mCamera == null){
			mCamera = gameObject.GetComponent<Camera>();	
}
	}

	 void OnEnable () {
		mLatchRotation = transform.localRotation;
		mLatchPosition = transform.localPosition;
		mLatchFieldOfView = mCamera.fieldOfView;
	}

	 void LateUpdate () {
		transform.localRotation = mLatchRotation;
		transform.localPosition = mLatchPosition;

		mCamera.fieldOfView = mLatchFieldOfView;		
	}
}
