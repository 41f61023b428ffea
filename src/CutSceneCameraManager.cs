/*
 * Loads a camera AnimationClip onto the Animation component of the cut-scene camera object, from
 * an asset bundle or, in LoadCameraAnimationForLocalPath, from a project asset path. It then
 * starts, pauses and resumes that clip by name. Initial must run first, because it caches the
 * transforms and the Animation used by the play and stop methods. Each loader records the name of
 * the clip it added in mCameraAnimationName, and the play and stop calls look the clip up by that
 * name. The control-scene loader also keeps a map from type id to clip name, which
 * StartControllSceneCameraAnimation uses to pick a clip.
 */
using UnityEngine;
using System.Collections;
using Constant;
using System.Collections.Generic;

public class CutSceneCameraManager : MonoBehaviour {

    [SerializeField]
    private CutSceneCameraObject mCameraObj;
    [SerializeField]
    private Camera mSubCamera;
    /// <summary>
    /// Cached once in Initial; the play and stop methods use this reference, while the loaders
    /// fetch or add the Animation on the camera object themselves.
    /// </summary>
    private Animation mMainCameraAnimation;

    private Transform mThisTransform;
    private Transform mMainCameraTransform;
    private Transform mSubCameraTransform;

    /// <summary>
    /// Name under which the current clip was added. Most loaders remove the clip stored under the
    /// old name before loading, so normally only one such clip stays attached.
    /// </summary>
    private string mCameraAnimationName;

    /// <summary>
    /// Gives the bundle folder; for example, pattern 3 and sub id 2 give
    /// "3DAssets/CameraAnimation/Pattern3/2".
    /// </summary>
    private readonly string CAMERA_ASSET_PATH_FORMAT = "3DAssets/CameraAnimation/Pattern{0}/{1}";
    private readonly string CAMERA_FILENAME_FORMAT = "camera_{0}_{1}_{2}.anim";
    private readonly string CAMERA_FILENAME_FORMAT_CONTROLL = "camera_{0}.anim";

    private readonly string EVENT_CAMERA_ASSET_PATH_FORMAT = "3DAssets/CameraAnimation/EventCamera/Event{0}";
    private readonly string EVENT_CAMERA_FILENAME_FORMAT = "camera1.anim";

    /// <summary>
    /// Maps a control cut-scene type id to the clip name it was added under. A repeated id
    /// overwrites its entry.
    /// </summary>
    private Dictionary<int, string> mControllSceneCameraName = new Dictionary<int, string>();

    /// <summary>
    /// Passes both callbacks through to the camera object and caches the transforms and Animation
    /// that later calls depend on.
    /// </summary>
    public void Initial(System.Action finishCallback, System.Action skillStartCallback)
    {
		mCameraObj.Initial(finishCallback, skillStartCallback);
        mThisTransform = this.transform;
        mMainCameraTransform = mCameraObj.transform;
        mSubCameraTransform = mSubCamera.transform;
        mMainCameraAnimation = mCameraObj.GetAnimation();
    }

    public void StartCameraAnimation()
    {
        // With no clips attached there is nothing to play, so the call returns quietly.
        if(mMainCameraAnimation.GetClipCount() == 0)
            return;

        mMainCameraAnimation.Play(mCameraAnimationName);
    }

    /// <summary>
    /// Resumes by restoring normal speed rather than calling Play, so playback continues from the
    /// frame where a stop left it.
    /// </summary>
    public void PlayCameraAnimation()
    {
        // The indexer needs a clip already added under mCameraAnimationName by one of the load
        // methods.
        mMainCameraAnimation[mCameraAnimationName].speed = 1;
    }

    /// <summary>
    /// Speed 0 freezes the clip at its current time without rewinding it; PlayCameraAnimation
    /// resumes from there.
    /// </summary>
    public void StopCameraAnimation()
    {
        mMainCameraAnimation[mCameraAnimationName].speed = 0;
    }

    /// <summary>
    /// Performs the same operation as StopCameraAnimation, on the same cached Animation and clip
    /// name.
    /// </summary>
    public void StopMainCameraAnimation()
    {
        mMainCameraAnimation[mCameraAnimationName].speed = 0;
    }

    /// <summary>
    /// The index must be a type id already stored by LoadCameraAnimationForControllCutScene; the
    /// dictionary lookup fails for any other value.
    /// </summary>
    public void StartControllSceneCameraAnimation(int index)
    {
        Animation anim = mCameraObj.gameObject.GetComponent<Animation>();
        anim.Play(mControllSceneCameraName[index]);
    }

	public Camera GetMainCamera()
	{
		return mCameraObj.GetCamera();
	}

    public Camera GetSubCamera()
    {
        return mSubCamera;
    }

    public Transform GetMainCameraTransform()
    {
        return mMainCameraTransform;
    }

    public Transform GetSubCameraTransform()
    {
        return mSubCameraTransform;
    }

    public CutSceneCameraObject GetCutSceneCamera()
    {
        return mCameraObj;
    }

	/// <summary>
	/// Coroutine; callers should wait for it to finish before starting the animation, since the
	/// clip is only added inside the bundle callback.
	/// </summary>
	public IEnumerator LoadCameraAnimation(int patternId, int patternSubId, int patternIdType)
    {
		// Each call adds a new AssetBundleLoader component to this object.
		AssetBundleLoader BundleLoader = this.gameObject.AddComponent<AssetBundleLoader>();

        Animation anim = mCameraObj.gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            anim = mCameraObj.gameObject.AddComponent<Animation>();
        }

        // Removes the previously loaded clip so the old and new clips don't stay attached
        // together.
        if(!string.IsNullOrEmpty(mCameraAnimationName))
        {
            anim.RemoveClip(mCameraAnimationName);
        }

        string path = string.Format(CAMERA_ASSET_PATH_FORMAT, patternId, patternSubId);
        yield return StartCoroutine(BundleLoader.Load(path, (bundle) =>
        {
            // Exceptions in the callback are logged rather than allowed to end the coroutine, so
            // the outer code still reaches the log line after the yield.
            try
            {
                // The name is set before the clip is looked up, so it changes even if the clip
                // turns out to be missing. For example, 3, 2, 1 give "camera_3_2_1.anim".
                mCameraAnimationName = string.Format(CAMERA_FILENAME_FORMAT, patternId, patternSubId, patternIdType);
                AnimationClip clip = bundle.Load(mCameraAnimationName) as AnimationClip;
                if(clip != null)
                {
                    anim.AddClip(clip, mCameraAnimationName);
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                    Debug.LogWarning("clip is Null!!!");
                }

                bundle.Unload(true);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e);
            }
        }));
        Debug.LogWarning("#####" + path);
    }


	/// <summary>
	/// Unlike the other loaders, this one doesn't remove the previous clip first, so clips for
	/// several type ids can coexist and be chosen later by index.
	/// </summary>
	public IEnumerator LoadCameraAnimationForControllCutScene(int patternId, int patternSubId, int patternTypeId)
    {
		AssetBundleLoader BundleLoader = this.gameObject.AddComponent<AssetBundleLoader>();

        Animation anim = mCameraObj.gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            anim = mCameraObj.gameObject.AddComponent<Animation>();
        }

        // Type 0 loads "camera_{patternId}.anim" from the Pattern folder itself. Any other type
        // loads from a subfolder named by ControllCutSceneTypeName and uses the sub id, so pattern
        // 5, sub 2, type 1 loads "camera_2.anim" from "Pattern5/<type name>".
        int cameraId = patternId;
        string path = string.Format("3DAssets/CameraAnimation/ControllPattern/Pattern{0}", patternId);
        if (patternTypeId != 0)
        {
            path = string.Format("3DAssets/CameraAnimation/ControllPattern/Pattern{0}/{1}", patternId, CutSceneDefine.ControllCutSceneTypeName[patternTypeId]);
            cameraId = patternSubId;
        }

        yield return StartCoroutine(BundleLoader.Load(path, (bundle) =>
        {
            try
            {
                mCameraAnimationName = string.Format(CAMERA_FILENAME_FORMAT_CONTROLL, cameraId);
                AnimationClip clip = bundle.Load(mCameraAnimationName) as AnimationClip;

                if(clip != null)
                {
                    // The clip is stored under the type id as a string, for example "1", instead
                    // of its file name; StartControllSceneCameraAnimation plays it through the
                    // dictionary entry written next.
                    mCameraAnimationName = patternTypeId.ToString();
                    if (mControllSceneCameraName.ContainsKey(patternTypeId))
                        mControllSceneCameraName[patternTypeId] = mCameraAnimationName;
                    else
                        mControllSceneCameraName.Add(patternTypeId, mCameraAnimationName);
                    anim.AddClip(clip, mCameraAnimationName);
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                    Debug.LogWarning("clip is Null!!!");
                }

                bundle.Unload(true);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e);
            }
        }));
        Debug.LogWarning("#####" + path);
    }

    /// <summary>
    /// Synchronous counterpart of the bundle loaders. It reads the clip directly from its asset
    /// path under Assets/AssetBundles, using the same folder layout as the bundles.
    /// </summary>
    public void LoadCameraAnimationForLocalPath(CutScenePatternDataMono patternData)
    {
        string path = string.Format("Assets/AssetBundles/3DAssets/CameraAnimation/Pattern{0}/{1}/camera_{0}_{1}_{2}.anim",
                                    patternData.Id, patternData.SubId, patternData.IdType);
        // Control cut scenes use the ControllPattern folders: type 0 gives
        // Pattern{ControllCutSceneId}/camera_{ControllCutSceneId}.anim, and other types add the
        // type-name subfolder and use ControllCutSceneSubId in the file name.
        if(patternData.IsControllCutScene)
        {
            if (patternData.ControllCutSceneType == 0)
                path = string.Format("Assets/AssetBundles/3DAssets/CameraAnimation/ControllPattern/Pattern{0}/camera_{0}.anim",
                                     patternData.ControllCutSceneId);
            else
                path = string.Format("Assets/AssetBundles/3DAssets/CameraAnimation/ControllPattern/Pattern{0}/{1}/camera_{2}.anim",
                                     patternData.ControllCutSceneId, CutSceneDefine.ControllCutSceneTypeName[patternData.ControllCutSceneType],
                                     patternData.ControllCutSceneSubId);
        }

        Animation anim = mCameraObj.gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            anim = mCameraObj.gameObject.AddComponent<Animation>();
        }

        if (!string.IsNullOrEmpty(mCameraAnimationName))
        {
            anim.RemoveClip(mCameraAnimationName);
        }

        AnimationClip animClip = Resources.LoadAssetAtPath<AnimationClip>(path);
        // The clip is always added under the camera_{Id}_{SubId}_{IdType} name, including for
        // control cut scenes, so StartCameraAnimation plays it by that name.
        mCameraAnimationName = string.Format(CAMERA_FILENAME_FORMAT, patternData.Id, patternData.SubId, patternData.IdType);
        Debug.LogWarning("#####" + path);
        if (animClip != null)
        {
            anim.AddClip(animClip, mCameraAnimationName);
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Debug.LogWarning("clip is Null!!!");
            Debug.LogWarning("clip path : " + path);
        }
    }

	/// <summary>
	/// Loads the event camera clip from the folder "3DAssets/CameraAnimation/Event{eventId}". For
	/// example, event 7 reads from Event7.
	/// </summary>
	public IEnumerator LoadEventCameraAnimation(int eventId)
	{
		AssetBundleLoader BundleLoader = this.gameObject.AddComponent<AssetBundleLoader>();

        Animation anim = mCameraObj.gameObject.GetComponent<Animation>();
        if (anim == null)
        {
            anim = mCameraObj.gameObject.AddComponent<Animation>();
        }

        if(!string.IsNullOrEmpty(mCameraAnimationName))
        {
            anim.RemoveClip(mCameraAnimationName);
        }

        string path = string.Format(EVENT_CAMERA_ASSET_PATH_FORMAT, eventId);
        yield return StartCoroutine(BundleLoader.Load(path, (bundle) =>
                                                      {
            try
            {
                // Every event bundle is expected to hold its clip under the same fixed name, so
                // mCameraAnimationName ends up the same for every event.
                mCameraAnimationName = EVENT_CAMERA_FILENAME_FORMAT;
                AnimationClip clip = bundle.Load(mCameraAnimationName) as AnimationClip;
                if(clip != null)
                {
                    anim.AddClip(clip, mCameraAnimationName);
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                    Debug.LogWarning("clip is Null!!!");
                }
                
                bundle.Unload(true);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e);
            }
        }));
        Debug.LogWarning("#####" + path);
    }

    /// <summary>
    /// Delegates to the camera object; this manager keeps no state of its own for this.
    /// </summary>
    public bool IsStartControllScene()
    {
        return mCameraObj.IsStartControllScene();
    }
}
