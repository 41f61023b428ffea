/*
 * Shows at most one of the object's direct children as the current pose and hides the rest.
 * PutPoseObjects, run from the context menu, collects those children into the serialized list;
 * setting CurrentPose stores the index and calls Refresh, which deactivates every pose and then
 * activates the chosen one. IsVisible switches the whole object on or off.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENLEZA
{
    /// <summary>
    /// モーションテスト用バージョン
    /// </summary>
    public class NavigatorController : MonoBehaviour
    {
        /// <summary>
        /// 現在のポーズ
        /// </summary>
        public int CurrentPose
        {
            get
            {
                return m_currentPose;
            }

            set
            {
                // Setting the same index again still runs Refresh.
                m_currentPose = value;
                Refresh();
            }
        }

        /// <summary>
        /// ポーズオブジェクト
        /// </summary>
        public GameObject[] PoseObjects
        {
            get
            {
                return m_poseObjects;
            }
        }

        /// <summary>
        /// ナビゲータの表示/非表示
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return m_visible;
            }

            set
            {
                m_visible = value;
                gameObject.SetActive(m_visible);
            }
        }

        /// <summary>
        /// ポーズオブジェクト
        /// </summary>
        [ContextMenu("Put Pose Objects")]
        public void PutPoseObjects()
        {
            // GetComponentsInChildren with true also returns this object and inactive descendants,
            // so the parent check keeps only direct children, in hierarchy order.
            Transform[] transforms = GetComponentsInChildren<Transform>(true);

            List<GameObject> list = new List<GameObject>(transforms.Length);
            foreach (Transform tf in transforms)
            {
                if (tf.parent == transform)
                {
                    list.Add(tf.gameObject);
                }
            }
            m_poseObjects = list.ToArray();
        }

        [SerializeField]
        int m_currentPose = 0;  //!< 現在のポーズのインデックス

        /// <summary>
        /// Null until PutPoseObjects fills it; Refresh enumerates it without a null check, so the
        /// list has to be set first.
        /// </summary>
        [SerializeField, BeginDisable]
        GameObject[] m_poseObjects = null;  //!< ポーズオブジェクトリスト
        [SerializeField, EndDisable]
        bool m_visible = true;  //!< 表示フラグ

        // リフレッシュ
        [ContextMenu("Refresh")]
        void Refresh()
        {
            // すべて無効にする
            foreach (GameObject go in m_poseObjects)
            {
                go.SetActive(false);
            }

            // 範囲外だったら
            if (m_currentPose < 0 || m_poseObjects.Length <= m_currentPose)
            {
                // An out-of-range index only logs a warning and leaves every pose hidden, e.g.
                // index 3 with three poses.
                Debug.LogWarning("Refresh: <color=yellow>Current Pose out of index</color>");
            }
            else
            {
                m_poseObjects[m_currentPose].SetActive(true);
            }
        }
    }
} // namespace RENLEZA
