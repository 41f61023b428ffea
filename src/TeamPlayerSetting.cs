/*
 * Owns the player models and their info-display objects for the formation screen. They are kept in
 * four dictionaries, split by user versus opponent and by model versus display. CreatePlayer loads
 * model data, replaces any model under the same key, positions and tags it, and adds an info
 * display only if that key has none yet. CreateEmptyPlayerObject adds just a display. Other
 * members look objects up by key to move, animate, show, hide or destroy them, and ActiveControl
 * sorts keys into starters and bench using TeamUtility's team data. Destroyed entries are removed
 * from their dictionary, so their keys can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チーム編成画面の選手モデルと、その上の情報表示（PlayerDrawData）を選手ごとに持つ。
/// 自チームと相手チームを別に持ち、どちらもユーザー選手ID（空き枠は「枠番号 × -10」）で引く。
/// </summary>
public class TeamPlayerSetting : MonoBehaviour
{
    /// <summary>
    /// The tags tell user models from opponent models; PartnerModelTagSet restores the opponent
    /// tag.
    /// </summary>
    private const string USER_TAG = "TeamScenePlayer";
    private const string PARTNER_TAG = "OpponentPlayer";
    private const string IDLE_ANIMATION = "idle_02";

    [Header("選手モデルの親")]
    [SerializeField]
    private Transform m_modelRoot = null;

    [Header("選手情報表示のプレハブ（PlayerDrawData）と親")]
    [SerializeField]
    private GameObject m_dataObjPrefab = null;
    [SerializeField]
    private Transform m_dataRoot = null;

    /// <summary>
    /// Local rotations indexed by slot: user models face -140 degrees around Y and opponent models
    /// face +140.
    /// </summary>
    [Header("枠ごとのモデルの向き（0～4 スタメン、5～9 ベンチ）")]
    public Vector3[] UserPlayerRotation = new Vector3[] {
        new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f),
        new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f), new Vector3(0f, -140f, 0f) };
    public Vector3[] OpponentPlayerRotation = new Vector3[] {
        new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f),
        new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f), new Vector3(0f, 140f, 0f) };

    /// <summary>
    /// Filled slots are keyed by user player ID and empty slots by the slot index times -10.
    /// </summary>
    private Dictionary<int, GameObject> m_userModels = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_partnerModels = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_userDataObjs = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_partnerDataObjs = new Dictionary<int, GameObject>();

    /// <summary>
    /// 選手モデルを作る（同じ選手のモデルがあれば作り直す）。side は 0 が自チーム、1 が相手。
    /// </summary>
    public IEnumerator CreatePlayer(int in_userPlayerId, int in_playerId, string in_uniformNumber, int in_originalTeamId, int in_shoesImageId,
                                    Vector3 in_pos, Vector3 in_rot, Vector3 in_scale, int in_side, Action in_onCreated = null)
    {
        bool isUser = (in_side == 0);
        // The coroutine waits for the model data check to finish before calling Generate.
        yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(in_playerId, in_originalTeamId, in_shoesImageId));

        var models = isUser ? m_userModels : m_partnerModels;
        // The old model is destroyed first, so each key holds one model even when a player is
        // created again.
        DestroyEntry(models, in_userPlayerId);
        GameObject model = CT_ModelManager.Generate(in_playerId, in_originalTeamId, in_shoesImageId, in_uniformNumber, isUser);
        // Falls back to this object when no model root is assigned.
        model.transform.parent = (m_modelRoot != null) ? m_modelRoot : transform;
        model.transform.localPosition = in_pos;
        model.transform.localEulerAngles = in_rot;
        model.transform.localScale = in_scale;
        model.tag = isUser ? USER_TAG : PARTNER_TAG;
        // A BoxCollider is added when the model has no collider, so that it can be touched;
        // UserPlayerColliderEnableOnec later toggles colliders.
        if (model.GetComponent<Collider>() == null)
        {
            model.AddComponent<BoxCollider>();
        }
        models[in_userPlayerId] = model;
        AnimationControll.ChangeAnim(model, IDLE_ANIMATION);

        // A display is made only once per key, so a recreated model keeps its existing display at
        // that display's old position.
        CreateDataObj(isUser, in_userPlayerId, in_pos);

        // The callback runs after both the model and its display exist.
        if (in_onCreated != null)
        {
            in_onCreated();
        }
    }

    /// <summary>
    /// 選手のいない枠の情報表示だけを作る（in_key は枠の負のキー、in_dataKey は表示を引くキー）
    /// </summary>
    public void CreateEmptyPlayerObject(int in_key, int in_dataKey, Vector3 in_pos)
    {
        // The display is stored under in_key but looked up under in_dataKey; TeamOrganization
        // passes the same value for both.
        CreateDataObj(true, in_key, in_pos);
        var obj = GetDataObj(true, in_dataKey);
        var playerDrawData = (obj != null) ? obj.GetComponent<PlayerDrawData>() : null;
        if (playerDrawData != null)
        {
            playerDrawData.SetupData(true);
        }
    }

    public GameObject GetDataObj(bool in_isUser, int in_key)
    {
        GameObject obj;
        (in_isUser ? m_userDataObjs : m_partnerDataObjs).TryGetValue(in_key, out obj);
        return obj;
    }

    public GameObject GetModel(int in_userPlayerId, bool in_isUser)
    {
        GameObject model;
        (in_isUser ? m_userModels : m_partnerModels).TryGetValue(in_userPlayerId, out model);
        return model;
    }

    /// <summary>自チームにその選手のモデルがあるか</summary>
    public bool IsUserPlayerIndex(int in_userPlayerId)
    {
        // Only models are checked; a key with only an info display returns false.
        return m_userModels.ContainsKey(in_userPlayerId);
    }

    /// <summary>自チームの選手のモデルと情報表示を消す</summary>
    public void RemoveUserPlayerIndex(int in_userPlayerId)
    {
        DestroyEntry(m_userModels, in_userPlayerId);
        DestroyEntry(m_userDataObjs, in_userPlayerId);
    }

    /// <summary>自チームの情報表示だけを消す</summary>
    public void RemoveObjData(int in_key)
    {
        // Removes the display but leaves any model stored under the same key.
        DestroyEntry(m_userDataObjs, in_key);
    }

    /// <summary>自チームの選手の情報表示を位置へ移す</summary>
    public void SetStateObjectPosition(int in_userPlayerId, Vector3 in_pos)
    {
        var obj = GetDataObj(true, in_userPlayerId);
        if (obj != null)
        {
            obj.transform.localPosition = in_pos;
        }
    }

    /// <summary>選手 1 人の待機アニメーションを始める（隠れているモデルはそのまま）</summary>
    public void AnimationChangeOnec(int in_userPlayerId, bool in_isUser)
    {
        var model = GetModel(in_userPlayerId, in_isUser);
        // Hidden models, and models under a hidden parent, are skipped.
        if (model != null && model.activeInHierarchy)
        {
            AnimationControll.ChangeAnim(model, IDLE_ANIMATION);
        }
    }

    /// <summary>チームのスタメンかベンチの全員の待機アニメーションを始める</summary>
    public void AnimationChangeAll(Network.UserTeamData in_teamData, bool in_isStartingMember, bool in_isUser)
    {
        // The ids come from the team data, so the flag picks starters or bench no matter what is
        // visible now.
        var ids = TeamUtility.GetTeamMemberArray(in_teamData, in_isStartingMember ? UserTeamCategory.StartingMember : UserTeamCategory.BenchMember);
        foreach (int id in ids)
        {
            AnimationChangeOnec(id, in_isUser);
        }
    }

    /// <summary>自チームの選手 1 人のタッチ判定を切り替える</summary>
    public void UserPlayerColliderEnableOnec(bool in_isEnable, int in_userPlayerId)
    {
        var model = GetModel(in_userPlayerId, true);
        if (model != null)
        {
            // Child colliders are toggled too, including any BoxCollider added in CreatePlayer.
            foreach (var collider in model.GetComponentsInChildren<Collider>())
            {
                collider.enabled = in_isEnable;
            }
        }
    }

    /// <summary>自チームの選手 1 人のモデルと情報表示を切り替える</summary>
    public void UserPlayerModdelAcitveControlOnec(bool in_isActive, int in_userPlayerId)
    {
        // Model and display toggle together only when they share the same key.
        SetActive(m_userModels, in_userPlayerId, in_isActive);
        SetActive(m_userDataObjs, in_userPlayerId, in_isActive);
    }

    /// <summary>自チームのスタメン・ベンチのモデルの表示を切り替える</summary>
    public void UserPlayerModelActiveControl(bool in_isStarterActive, bool in_isBenchActive)
    {
        ActiveControl(TeamUtility._UserTeamData, m_userModels, m_userDataObjs, in_isStarterActive, in_isBenchActive);
    }

    /// <summary>相手チームのスタメン・ベンチのモデルの表示を切り替える</summary>
    public void PartnerPlayerModelActiveControl(bool in_isStarterActive, bool in_isBenchActive)
    {
        ActiveControl(TeamUtility._PartnerTeamData, m_partnerModels, m_partnerDataObjs, in_isStarterActive, in_isBenchActive);
    }

    /// <summary>相手チームのモデルにタグを付け直す</summary>
    public void PartnerModelTagSet()
    {
        // Only opponent models are retagged; null entries are skipped.
        foreach (var model in m_partnerModels.Values)
        {
            if (model != null)
            {
                model.tag = PARTNER_TAG;
            }
        }
    }

    /// <summary>
    /// モデルと情報表示を全部消す（in_isPartner は相手チーム、in_isUser は自チーム）
    /// </summary>
    public void Reset(bool in_isPartner, bool in_isUser)
    {
        // Both flags true clears everything; both false does nothing.
        if (in_isPartner)
        {
            DestroyAll(m_partnerModels);
            DestroyAll(m_partnerDataObjs);
        }
        if (in_isUser)
        {
            DestroyAll(m_userModels);
            DestroyAll(m_userDataObjs);
        }
    }

    private void CreateDataObj(bool in_isUser, int in_key, Vector3 in_pos)
    {
        var dataObjs = in_isUser ? m_userDataObjs : m_partnerDataObjs;
        // With no prefab, no display is made; an existing key is kept rather than replaced.
        if (m_dataObjPrefab == null || dataObjs.ContainsKey(in_key))
        {
            return;
        }
        var obj = (GameObject)Instantiate(m_dataObjPrefab);
        obj.transform.parent = (m_dataRoot != null) ? m_dataRoot : transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = in_pos;
        // Activated explicitly, in case the prefab is saved inactive.
        obj.SetActive(true);
        dataObjs[in_key] = obj;
    }

    private void ActiveControl(Network.UserTeamData in_teamData, Dictionary<int, GameObject> in_models, Dictionary<int, GameObject> in_dataObjs,
                               bool in_isStarterActive, bool in_isBenchActive)
    {
        // With no team data, nothing is toggled.
        if (in_teamData == null)
        {
            return;
        }
        var starters = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.StartingMember);
        foreach (var id in new List<int>(in_models.Keys))
        {
            // A key found in the starter list takes the starter flag, and any other key takes the
            // bench flag. Only model keys are visited, so a display with no model, such as an
            // empty slot, keeps its state.
            bool isActive = (Array.IndexOf(starters, id) >= 0) ? in_isStarterActive : in_isBenchActive;
            SetActive(in_models, id, isActive);
            SetActive(in_dataObjs, id, isActive);
        }
    }

    private static void SetActive(Dictionary<int, GameObject> in_objs, int in_key, bool in_isActive)
    {
        GameObject obj;
        // Missing keys and destroyed objects are ignored.
        if (in_objs.TryGetValue(in_key, out obj) && obj != null)
        {
            obj.SetActive(in_isActive);
        }
    }

    private static void DestroyEntry(Dictionary<int, GameObject> in_objs, int in_key)
    {
        GameObject obj;
        if (in_objs.TryGetValue(in_key, out obj))
        {
            if (obj != null)
            {
                // Unity defers the actual destruction to the end of the frame, but the entry is
                // removed at once, so the key is free right away.
                Destroy(obj);
            }
            in_objs.Remove(in_key);
        }
    }

    private static void DestroyAll(Dictionary<int, GameObject> in_objs)
    {
        foreach (var obj in in_objs.Values)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        // Cleared after the loop, because removing entries while enumerating Values would throw.
        in_objs.Clear();
    }
}
