using UnityEngine;

/// <summary>
/// シングルトンの MonoBehaviour 基底クラス
/// The instance is found or made on first use; subclasses keep their own Awake/OnDestroy.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// インスタンス取得。無ければ作る
    /// </summary>
    public static T Instance
    {
        get { return IsExists ? instance : CreateInstance(); }
    }

    /// <summary>
    /// インスタンスが存在するか（シーンに置かれたものも探す）
    /// </summary>
    public static bool IsExists
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance != null;
        }
    }

    /// <summary>
    /// 既存のインスタンスを返す。無ければ T の名前のプレハブか GameObject から作り、シーンをまたいで残す
    /// </summary>
    public static T CreateInstance()
    {
        if (IsExists)
        {
            return instance;
        }
        // Made from the prefab of the same name where Resources holds one (as NetworkManager is), so
        // that its serialized references are set; otherwise a bare object.
        GameObject prefab = Resources.Load(typeof(T).Name) as GameObject;
        if (prefab != null)
        {
            GameObject copy = (GameObject)Instantiate(prefab);
            copy.name = typeof(T).Name;
            DontDestroyOnLoad(copy);
            instance = copy.GetComponent<T>();
            return instance;
        }
        GameObject go = new GameObject(typeof(T).Name);
        DontDestroyOnLoad(go);
        // The component is added while the object is inactive, so the subclass's Awake runs only
        // at SetActive(true), when Instance already returns it.
        go.SetActive(false);
        instance = go.AddComponent<T>();
        go.SetActive(true);
        return instance;
    }
}
