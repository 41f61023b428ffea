/*
 * Places a match marker on a map from its team's preset position and shows its state. A cleared
 * star sprite marks a cleared match, and full scale, raised depth and rotation mark the selected
 * match.
 */
using UnityEngine;
using System.Collections.Generic;
using DataBase;

public class NormalMatchStage : MonoBehaviour
{
    [SerializeField]
    private UITweener m_TweenRotation;

    [SerializeField]
    private UISprite m_Star;


    private bool m_ClearedFlag;
    private bool m_UnlockedFlag;

    private int m_NormalMatchId;

    private NormalMatchData m_NormalMatchData;


    /// <summary>
    /// Selected markers use full scale, and unselected ones use half size in x and y.
    /// </summary>
    private static readonly Vector3 NONSELECT_SCALE = new Vector3(0.5f, 0.5f, 1f);

    private static readonly string SPRITE_STAR_CLEAR = "star_clear";
    private static readonly string SPRITE_STAR_NOT_CLEAR = "star";

    /// <summary>
    /// A higher NGUI depth draws on top, so the selected star is drawn above its neighbours.
    /// </summary>
    private static readonly int DEPTH_SELECTED = 7;
    private static readonly int DEPTH_NOT_SELECTED = 6;

    /// <summary>
    /// Local positions keyed by original team id; teams missing from this table keep their current
    /// position.
    /// </summary>
    private static readonly Dictionary<int, Vector3> s_PositionOnWorldByTeamId = new Dictionary<int, Vector3>()
    {
        { 1, new Vector3(267f, 127f, 0f) },
        { 2, new Vector3(252f, 100f, 0f) },
        { 3, new Vector3(249f, 103f, 0f) },
        { 4, new Vector3(230f, 79f, 0f) },
        { 5, new Vector3(190f, 123f, 0f) },
        { 6, new Vector3(98f, 50f, 0f) },
        { 7, new Vector3(170f, 67f, 0f) },
        { 8, new Vector3(142f, 79f, 0f) },
        { 9, new Vector3(130f, 32f, 0f) },
        { 10, new Vector3(95f, 80f, 0f) },
        { 11, new Vector3(184f, -57f, 0f) },
        { 12, new Vector3(225f, -9f, 0f) },
        { 13, new Vector3(248f, -140f, 0f) },
        { 14, new Vector3(234f, -115f, 0f) },
        { 15, new Vector3(234f, 58f, 0f) },
        { 16, new Vector3(19f, -105f, 0f) },
        { 17, new Vector3(50f, -134f, 0f) },
        { 18, new Vector3(125f, -35f, 0f) },
        { 19, new Vector3(108f, -126f, 0f) },
        { 20, new Vector3(10f, -163f, 0f) },
        { 21, new Vector3(-84f, -9f, 0f) },
        { 22, new Vector3(24f, 102f, 0f) },
        { 23, new Vector3(0f, -57f, 0f) },
        { 24, new Vector3(-261f, 79f, 0f) },
        { 25, new Vector3(-163f, 9f, 0f) },
        { 26, new Vector3(-261f, -18f, 0f) },
        { 27, new Vector3(-229f, -85f, 0f) },
        { 28, new Vector3(-228f, -84f, 0f) },
        { 29, new Vector3(-140f, -105f, 0f) },
        { 30, new Vector3(-265f, 0f, 0f) },
        { 102, new Vector3(-100f, 0f, 0f) },
        { 103, new Vector3(100f, 0f, 0f) },
    };


    public bool ClearedFlag
    {
        get
        {
            return m_ClearedFlag;
        }
        set
        {
            m_ClearedFlag = value;
            // Setting either flag through its property redraws the icon at once.
            UpdateIcon();
        }
    }

    public bool UnlockedFlag
    {
        get
        {
            return m_UnlockedFlag;
        }
        set
        {
            m_UnlockedFlag = value;
            UpdateIcon();
        }
    }

    public int NormalMatchId
    {
        get
        {
            return m_NormalMatchId;
        }
    }

    public NormalMatchData MatchMasterData
    {
        get
        {
            return m_NormalMatchData;
        }
    }

    private void Start()
    {
        // Replaces the inspector references with components on this same GameObject, which may be
        // null, hence the null checks elsewhere.
        m_Star = GetComponent<UISprite>();
        m_TweenRotation = GetComponent<TweenRotation>();
    }

    public void Init(int normalMatchId)
    {
        m_NormalMatchId = normalMatchId;

        // Looks up the match, then its team, to get the original team id used to place the marker.
        m_NormalMatchData = NormalMatches.Get(normalMatchId);
        var normalMatchTeam = NormalMatchTeams.Get(m_NormalMatchData.normal_match_team_id);

        Vector3 position;
        if (s_PositionOnWorldByTeamId.TryGetValue(normalMatchTeam.original_team_id, out position) == true)
        {
            transform.localPosition = position;
        }

        // The fields are set directly, bypassing the setters, so the icon is redrawn only once,
        // below.
        m_ClearedFlag = false;
        m_UnlockedFlag = false;

        UpdateIcon();
    }

    public void UpdateIcon()
    {
        if (m_Star != null)
        {
            // The sprite is chosen from the cleared flag alone; MakePixelPerfect then sizes it to
            // that sprite.
            if (m_ClearedFlag == true)
            {
                m_Star.spriteName = SPRITE_STAR_CLEAR;
                m_Star.MakePixelPerfect();                
            }
            else
            {
                m_Star.spriteName = SPRITE_STAR_NOT_CLEAR;
                m_Star.MakePixelPerfect();
            }
        }
    }

    public void Select(bool flag)
    {
        if (flag == true)
        {
            transform.localScale = Vector3.one;

            if (m_Star != null)
            {
                m_Star.depth = DEPTH_SELECTED;
            }

            if (m_TweenRotation != null)
            {
                m_TweenRotation.enabled = true;
                m_TweenRotation.PlayForward();
            }
        }
        else
        {
            transform.localScale = NONSELECT_SCALE;

            if (m_Star != null)
            {
                m_Star.depth = DEPTH_NOT_SELECTED;
            }

            if (m_TweenRotation != null)
            {
                // Rewinds the rotation before disabling it, so a later selection starts from the
                // initial angle.
                m_TweenRotation.ResetToBeginning();
                m_TweenRotation.enabled = false;
            }
        }
    }
}
