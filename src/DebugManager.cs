/*
 * Keeps a single DebugManager. Awake destroys any later copy, and in debug builds GetInstance
 * instantiates the Debug/DebugMenu prefab from Resources when none exists yet.
 */
using System;
using UnityEngine;
using Network;

public class DebugManager : MonoBehaviour
{
    private static DebugManager instance;

    static readonly string PREFAB_PATH = "Debug/DebugMenu";

    public static DebugManager Instance
    {
        get { return GetInstance(); }
    }
    
    private void Awake()
    {
        Debug.Log("DebugManager Awake");
        if (instance != null)
        {
            Debug.Log("破棄");
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// instance is set only in Awake, so the result is non-null only after a DebugManager has
    /// awoken. In non-debug builds no prefab is loaded, and this can return null.
    /// </summary>
    public static DebugManager GetInstance()
    {
        if (Debug.isDebugBuild && instance == null)
        {
            UnityEngine.Object prefab = Resources.Load(PREFAB_PATH);
            Instantiate(prefab);
            Debug.Log("生成");
            prefab = null;
            Resources.UnloadUnusedAssets();
        }

        return instance;
    }
}
