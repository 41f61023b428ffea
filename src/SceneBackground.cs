/*
 * Holds references to the parts of a screen background (texture, gradations, box, accent and white
 * shadow). From the inspector context menu, it can also stretch its own widget over the enclosing
 * UIRoot.
 */
using UnityEngine;


/// <summary> 機能画面背景シーン </summary>
[RequireComponent(typeof(UIWidget))]
public class SceneBackground : MonoBehaviour {
    
    [SerializeField, Header("子コンポーネントたち")] private UITexture m_backgroundTexture     = null; // 背景
    [SerializeField]                                private UISprite  m_gradationLeftSprite  = null; // 左グラデーション
    [SerializeField]                                private UISprite  m_gradationRightSprite = null; // 右グラデーション
    [SerializeField]                                private UISprite  m_blackBoxSprite       = null; // 黒い箱
    [SerializeField]                                private UISprite  m_accentSprite         = null; // 装飾
    [SerializeField]                                private UISprite  m_whiteShadowSprite    = null; // 白い影

    // 参照

    /// <summary> 背景 </summary>
    public UITexture BackgroundTexture { get { return m_backgroundTexture; } }

    /// <summary> 左グラデーション </summary>
    public UISprite GradationLeftSprite { get { return m_gradationLeftSprite; } }

    /// <summary> 右グラデーション </summary>
    public UISprite GradationRightSprite { get { return m_gradationRightSprite; } }

    /// <summary> 黒い箱 </summary>
    public UISprite BlackBoxSprite { get { return m_blackBoxSprite; } }

    /// <summary> 装飾 </summary>
    public UISprite AccentSprite { get { return m_accentSprite; } }

    /// <summary> 白い影を表示するか </summary>
    public bool IsWhiteShadowVisible {
        // Reads false when the shadow sprite is missing, and setting it then does nothing. Only
        // the sprite's own active flag is read, not its parents' flags.
        get { return m_whiteShadowSprite != null && m_whiteShadowSprite.gameObject.activeSelf; }
        set { if (m_whiteShadowSprite != null) { m_whiteShadowSprite.gameObject.SetActive(value); } }
    }

    /// <summary> 広げた UI Root に吸着させる </summary>
    [ContextMenu("背景を UI Root に吸着させる")]
    public void FitToUIRoot() {
        
        // RequireComponent guarantees that this widget exists.
        UIWidget widget = GetComponent<UIWidget>();

        UIRoot uiRoot = transform.GetComponentInParent<UIRoot>();

        // Without a UIRoot among the parents, the method only warns and leaves the anchors as they
        // were.
        if (uiRoot == null) {
            Debug.LogWarning("<color=yellow>UI Root の下に置いてから再度試してください！</color>");
            return;
        }

        // All four anchor offsets are zero, so the widget's edges sit on the root's edges.
        widget.SetAnchor(uiRoot.gameObject, 0, 0, 0, 0);
            
        Debug.Log("<color=gray>" + uiRoot + " に吸着させました</color>");
    }
}
