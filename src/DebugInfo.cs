/*
 * Shows a debug overlay. About once per second, Update samples the managed heap size and the frame
 * rate, and LabelDraw writes them to the labels every frame. Start labels the API server, the
 * revision and the loaded level.
 */
using System;
using UnityEngine;

public class DebugInfo : MonoBehaviour
{
    const int SIZE_KB = 1024;
    const int SIZE_MB = 1024 * 1024;

    long mUsedMem;
    long mMaxUsedMem;
    float mFps;

    public UILabel mMemLabel;
    public UILabel mFpsLabel;
    public UILabel mSceneLabel;

    /// <summary>
    /// Starts at 1, so the first Update samples immediately.
    /// </summary>
    float cnt = 1.0f;

	// Use this for initialization
	void Start ()
    {
        Debug.Log("<color=lime>DebugInfo Start</color>");
        mSceneLabel.text = Network.NetworkDefine.UrlApiServer + "\nv" + Network.NetworkDefine.RevisionNumber + "\n" + Application.loadedLevelName;
	}
	
	// Update is called once per frame
	void Update ()
    {
        cnt += 1.0f * Time.deltaTime;

        if( cnt >= 1.0f )
        {
            MemInfoUpdate();
            FpsInfoUpdate();
            cnt = 0;
        }

        LabelDraw();
	}

    public void FpsInfoUpdate()
    {
        // Rate from the last frame only, not an average; a deltaTime of 0.02 s gives 50 FPS.
        mFps = 1.0f / Time.deltaTime;
    }

    public void MemInfoUpdate()
    {
        mUsedMem = GC.GetTotalMemory(false);

        if (mUsedMem > mMaxUsedMem)
        {
            mMaxUsedMem = mUsedMem;
        }
    }

    public void LabelDraw()
    {
        if (mMemLabel != null)
        {
            // Both operands are long, so the division truncates to whole megabytes before
            // formatting; 12,600,000 bytes shows as 12.00MB.
            mMemLabel.text = "使用メモリ " + (mUsedMem / SIZE_MB).ToString("0.00") + "MB";
        }

        if (mFpsLabel != null)
        {
            mFpsLabel.text = mFps.ToString("0.00") + "FPS";
        }
    }
}
