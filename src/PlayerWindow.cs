/*
 * Fills a player card in the UI from either a user-owned player record or a catalog player record,
 * or resets it to an empty or unknown state. Each Setup path writes name, season, level,
 * experience, rarity, total power, position, breakthrough markers, skills, face and team logo
 * through properties whose setters refresh the matching widgets. Those refreshers read the shared
 * m_userPlayer and m_player fields, so each Setup assigns them before setting any values. Numeric
 * labels go through UpdateLabelInternal, which either counts up over time or applies at once,
 * depending on the duration last given to Change. Many setters check an Is...Enabled property
 * first and skip widgets not assigned in the Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RENLEZA;

public class PlayerWindow : MonoBehaviour
{
    public const string EmptyPlayerSeason = "";
	public const string UnknownPlayerSeason = "";
    /// <summary>
    /// Breakthrough limit given to MaxBreakthrough by both Setup overloads.
    /// </summary>
    private const int DefaultMaxBreakthroughCount = 3;

    /// <summary>
    /// Sprite names applied to every UISprite breakthrough marker: the first when the user player
    /// has reached its maximum breakthrough, the second otherwise.
    /// </summary>
    public const string BreakthroughMarkerMaxSprite = "light_03GOOD";
    public const string BreakthroughMarketNormalSprite = "light_05";
    

	/// <summary>
	/// The empty and the unknown name read the same text resource key, looked up again on each
	/// access.
	/// </summary>
	public static string EmptyPlayerName { get { return DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_NO_DATA"); } }
	public static string UnknownPlayerName { get { return DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_NO_DATA"); } }

	public Network.UserPlayerData UserPlayer { get { return m_userPlayer; } }
	public DataBase.PlayerData Player { get { return m_player; } }
	public bool IsPositive
	{
		get { return this.m_isPositive; }
		set
		{
			this.m_isPositive = value;
			// Fades every UIWidget under this window's parent, not only this window's own widgets:
			// full alpha when positive, half alpha otherwise.
			float a = this.m_isPositive ? 1.0f : 0.5f;
			UIWidget[] ws = this.transform.parent.GetComponentsInChildren<UIWidget>();
			foreach (var w in ws)
			{
				w.alpha = a;
			}
		}
	}

    #region Name
    [Header("選手名とシリーズ名")]
    [Header("★ UI")]
    [Tooltip("選手名を表示するラベルを指定します。")]
    [SerializeField]
    private UILabel m_nameLabel;
    public UILabel NameLabel { get { return this.m_nameLabel; } set { this.m_nameLabel = value; } }
    public bool IsNameEnabled { get { return this.NameLabel != null; } }
    /// <summary>
    /// Reads and writes go straight to the label; without a label the getter returns an empty
    /// string and the setter does nothing.
    /// </summary>
    public string Name
    {
        get { return this.IsNameEnabled ? this.NameLabel.text : string.Empty; }
        set
        {
            if (this.IsNameEnabled)
            {
                this.NameLabel.text = value;
            }
        }
    }

    [Tooltip("シリーズ名を表示するラベルを指定します。")]
    [SerializeField]
    private UILabel m_seasonLabel;
    public UILabel SeasonLabel { get { return this.m_seasonLabel; } set { this.m_seasonLabel = value; } }
    public bool IsSeasonEnabled { get { return this.SeasonLabel != null; } }
    public string Season
    {
        get { return this.IsSeasonEnabled ? this.SeasonLabel.text : string.Empty; }
        set
        {
            if (this.IsSeasonEnabled)
            {
                // A null season is written as string.Empty, so the label never receives null.
                if (string.IsNullOrEmpty(value))
                {
                    this.SeasonLabel.text = string.Empty;
                }
                else
                {
                    this.SeasonLabel.text = value;
                }
            }
        }
    }
    #endregion

    #region TeamLogo
    [Header("チームロゴ")]
    [Tooltip("チームロゴを表示するスプライトを指定します。")]
    [SerializeField]
    private UISprite m_teamLogoSprite;
    public bool IsTeamLogoEnabled { get { return this.m_teamLogoSprite != null; } }

    /// <summary>
    /// Looks up the original team by id and shows its logo sprite; when the lookup returns null the
    /// logo object is hidden and a warning names this GameObject and the id. Nothing happens if no
    /// logo sprite is assigned.
    /// </summary>
    private void SetupTeamLogo(int originalTeamId)
    {
        if (this.IsTeamLogoEnabled)
        {
            var ot = DataBase.OriginalTeams.Get(originalTeamId);
            var enable = ot != null;
            if (enable)
            {
                this.m_teamLogoSprite.spriteName = ot.team_logo_id;
            }
            else
            {
                Debug.LogWarning(
                    string.Concat(
                         "<color=yellow>PlayerWindow: オリジナルチームデータがないのでロゴを設定できない（"
                        , this.gameObject
                        , "; original_team_id="
                        , originalTeamId
                        , "）</color>")
                    );
            }
            this.m_teamLogoSprite.gameObject.SetActive(enable);
            
        }
    }
    #endregion

    #region Level
    [Header("レベル")]
	[Tooltip("現在のレベル値を表示するラベルに関する設定です。")]
	[SerializeField]
	private ParameterIntLabel m_currentLevel;

	[Tooltip("最大レベル値を表示するラベルに関する設定です。")]
	[SerializeField]
	private ParameterIntLabel m_maxLevel;

	[Tooltip("レベルが最大になっている時に表示するウィジェットを指定します。")]
	[SerializeField]
	private UIWidget m_levelMaxWidget;

	public ParameterIntLabel CurrentLevel { get { return this.m_currentLevel; } }
	public int CurrentLevelValue
	{
		get { return this.CurrentLevel.Value; }
		set
		{
			if (this.IsCurrentLevelEnabled)
			{
				// The callback stores each value it receives in the label and then re-evaluates
				// the level-max widget, so the widget is rechecked on every step of a count-up.
				this.UpdateLabelInternal(this.CurrentLevel, value, (from, to) =>
				{
					this.CurrentLevel.Value = to;
					this.RefreshLevel();
				});
			}
		}
	}
	public bool IsCurrentLevelEnabled { get { return this.CurrentLevel != null && this.CurrentLevel.IsWidgetEnabled; } }

	public ParameterIntLabel MaxLevel { get { return this.m_maxLevel; } }
	public int MaxLevelValue
	{
		get { return this.MaxLevel.Value; }
		set
		{
			if (this.IsMaxLevelEnabled)
			{
				this.UpdateLabelInternal(this.MaxLevel, value, (from, to) => 
				{
					this.MaxLevel.Value = to;
					this.RefreshLevel();
				});
			}
		}
	}
	public bool IsMaxLevelEnabled { get { return this.MaxLevel != null && this.MaxLevel.IsWidgetEnabled; } }

	public bool IsLevelMaxWidgetEnabled { get { return this.m_levelMaxWidget != null; } }

	/// <summary>
	/// Shows the level-max widget only when user player data is set and PlayerDataUtility reports
	/// it at max level; with no user player the widget keeps whatever state it had.
	/// </summary>
	private void RefreshLevel()
	{
		if (this.IsLevelMaxWidgetEnabled && this.m_userPlayer != null)
		{
			bool isLevelMax = false;

			if (this.m_userPlayer != null)
			{
				isLevelMax = PlayerDataUtility.IsLevelMax(this.m_userPlayer);
			}

			this.m_levelMaxWidget.gameObject.SetActive(isLevelMax);
		}
	}
    #endregion

    #region Exp
    [Tooltip("現在のレベルになってからの獲得経験値を表示するラベルに関する設定です。")]
    [Header("経験値")]
    [SerializeField]
    private ParameterIntLabel m_currentExp;

    [Tooltip("次のレベルになるまでに必要な経験値を表示するラベルに関する設定です。")]
    [SerializeField]
    private ParameterIntLabel m_maxExp;

    [Tooltip("経験値のバーとして扱うスプライトを設定します。")]
    [SerializeField]
    private UISprite m_expGaugeSprite;

    /// <summary>
    /// Fill ratio for the experience gauge, limited to 0 to 1 in the Inspector; the ExpProgress
    /// setter does not clamp values written from code.
    /// </summary>
    [Range(0.0f, 1.0f)]
	[SerializeField]
	private float m_expProgress;

	public ParameterIntLabel CurrentExp { get { return this.m_currentExp; } }
    public int CurrentExpValue
    {
        get { return this.m_currentExp.Value; }
        set
        {
            if (this.IsCurrentExpEnabled)
            {
                this.UpdateLabelInternal(this.CurrentExp, value, (from, to) =>
                {
                    this.CurrentExp.Value = to;
                    this.RefreshExp();
                });
            }
        }
    }
    public bool IsCurrentExpEnabled { get { return this.CurrentExp != null && this.CurrentExp.IsWidgetEnabled; } }

    public ParameterIntLabel MaxExp { get { return this.m_maxExp; } }
    public int MaxExpValue
    {
        get { return this.MaxExp.Value; }
        set
        {
            if (this.IsMaxExpEnabled)
            {
                this.UpdateLabelInternal(this.MaxExp, value, (from, to) => 
				{
					this.MaxExp.Value = to;
					this.RefreshExp();
				});
            }
        }
    }
    public bool IsMaxExpEnabled { get { return this.MaxExp != null && this.MaxExp.IsWidgetEnabled; } }

	public bool IsExpGaugeEnabled { get { return this.m_expGaugeSprite != null; } }
	public float ExpProgress
	{
		get { return this.m_expProgress; }
		set
		{
			this.m_expProgress = value;
			this.RefreshExpGauge();
		}
    }

    /// <summary>
    /// Derives the gauge ratio from the two experience labels' values; if either is zero or
    /// negative the ratio is 0. Example: current 30 and max 120 give 0.25.
    /// </summary>
    private void RefreshExp()
    {
        if (IsExpGaugeEnabled)
        {
            this.ExpProgress = 0 < CurrentExpValue && 0 < MaxExpValue ? (float)CurrentExpValue / (float)MaxExpValue : 0;
            this.RefreshExpGauge();
        }
    }

    /// <summary>
    /// Applies ExpProgress to the gauge sprite in one of two ways, chosen by the sprite's type.
    /// </summary>
    private void RefreshExpGauge()
	{
		var s = this.m_expGaugeSprite;
		float fillAmount = this.ExpProgress;

		
		// A Filled sprite takes the ratio directly as its fill amount.
		if(s.type == UISprite.Type.Filled)
		{
			s.fillAmount = fillAmount;
		}
		else
		{
			
			
			// Other sprite types are resized instead: the full width is the parent's UISprite
			// width less four, so the parent must carry a UISprite.
			UISprite contW = s.transform.parent.GetComponent<UISprite>();
			int sW = contW.width-4;		

			int border = (int)(s.border.x + s.border.z);
			
			// Example: parent width 204 gives sW 200 and progress 0.25 gives w 50. The two clamps
			// keep w between the sprite's left plus right border and sW, so progress 0 with
			// borders 8 and 8 still yields 16, and progress above 1 stops at 200.
			int w = (int)(sW * fillAmount);
			
			if(sW < w)
				w = sW;
			
			if(w < border)
				w = border;
				
			s.SetDimensions(w, s.height);
		}
	}
    #endregion

    #region TotalPower
    [Header("総合力")]
    [SerializeField]
    [Tooltip("総合力値を表示するラベルに関する設定です。")]
	private ParameterIntLabel m_totalPower;

	public ParameterIntLabel TotalPower { get { return this.m_totalPower; } }
	public int TotalPowerValue
	{
		get { return this.TotalPower.Value; }
		set
		{
			this.UpdateLabelInternal(this.TotalPower, value, (from, to) =>
			{
				this.TotalPower.Value = to;
				this.RefreshTotalPower();
			});
		}
	}
	/// <summary>
	/// Enabled means the label settings exist and hold a label, because RefreshTotalPower recolors
	/// that label directly.
	/// </summary>
	public bool IsTotalPowerEnabled { get { return this.TotalPower != null && this.TotalPower.Label != null; } }
    #endregion

    #region Position
    private PlayerPositionSet m_positionSet;
	/// <summary>
	/// Finds the first PlayerPositionSet among this object's children, inactive ones included, and
	/// caches it; when none exists the field stays null, so the search runs again on each access.
	/// </summary>
	public PlayerPositionSet PositionSet
	{
		get
		{
			if (this.m_positionSet == null)
			{
				var positionSets = this.GetComponentsInChildren<PlayerPositionSet>(true);
				if (0 < positionSets.Length)
                {
					this.m_positionSet = positionSets[0];
                }
			}
			return this.m_positionSet;
		}
	}

	/// <summary>
	/// Forwards to the position set; the call is dropped when the window has none.
	/// </summary>
	public void SetInTeamPosition(PositionId position, bool inBench = false)
	{
		if (this.PositionSet != null)
		{
			this.PositionSet.SetPositionInTeam(position, inBench);
		}
	}
    #endregion

    #region Rarity
    private int m_rarity;
    [Header("レアリティ")]
    [SerializeField]
    [Tooltip("レアリティのアイコンとして扱うスプライトを設定します。")]
    private UISprite[] m_rarityStars;
    public int Rarity
	{
		get { return this.m_rarity; }
		set
		{
			this.m_rarity = value;
			this.RefreshRarityStars();
        }
    }
    public bool IsRarityEnabled { get { return this.m_rarityStars != null && 0 < this.m_rarityStars.Length; } }
    #endregion

    #region Breakthrough
    [Header("リミットブレイクマーカー")]
    [Tooltip("リミットブレイクマーカーとして扱うウィジェットを任意の個数だけ指定してください。（通常は、リミットブレイク回数の上限数と同じ個数だけ指定することになります）")]
    [SerializeField]
    private List<UIWidget> m_breakthroughMarkers;
    
	private int m_currentBreakthrough;
	/// <summary>
	/// Each write reruns the marker refresh, which restarts the fade tween on every visible marker.
	/// </summary>
	public int CurrentBreakthrough
	{
		get { return this.m_currentBreakthrough; }
		set
		{
			this.m_currentBreakthrough = value;
			this.RefreshBreakthroughMarkers();
		}
	}

	private int m_maxBreakthrough;
	public int MaxBreakthrough
	{
		get { return this.m_maxBreakthrough; }
		set
		{
			this.m_maxBreakthrough = value;
			this.RefreshBreakthroughMarkers();
		}
	}

    /// <summary>
    /// リミットブレイクマーカースプライトを更新します。
    /// </summary>
	private void RefreshBreakthroughMarkers()
    {
		// One sprite is picked for all markers: the max sprite only when user player data is set
		// and has reached its breakthrough maximum, so catalog-only and empty windows always get
		// the normal sprite.
		var spriteName = this.UserPlayer != null && PlayerDataUtility.IsMaxBreakthrough(this.UserPlayer) ?
			BreakthroughMarkerMaxSprite :
			BreakthroughMarketNormalSprite;

		for (int i = 0; i < this.m_breakthroughMarkers.Count; i++)
		{
			var w = this.m_breakthroughMarkers[i];

			if (w == null)
				continue;


			// Marker i is shown when i is below the current count; for example a count of 2 with
			// three markers shows markers 0 and 1 and hides marker 2.
			var visible = i < this.m_currentBreakthrough;
			
			w.gameObject.SetActive(visible);

			
            if (visible)
            {
                // Visible markers pulse between full and 0.95 alpha in a ping-pong loop; the
                // random start delay of up to half a second keeps them from pulsing in step.
                TweenUtils.FadeTo(w, new TweenInfoAdvanced<float>()
                {
                    From = 1.0f
                ,
                    To = 0.95f
                ,
                    Duration = 0.2f
                ,
                    Delay = Random.Range(0.0f, 0.5f)
                ,
                    Style = UITweener.Style.PingPong
                });
            }
            

			// Only markers that are UISprites get the sprite name; other widget types are shown or
			// hidden but keep their look.
			var s = w as UISprite;
			if (s != null)
			{
				s.spriteName = spriteName;
			}
		}
	}
    #endregion

    #region Skill
    private PlayerSkillIndicator[] m_cachedSkillIndicators;
	/// <summary>
	/// Collected once from all children, inactive ones included, and cached; unlike PositionSet, an
	/// empty result is cached too, since GetComponentsInChildren returns an empty array rather than
	/// null.
	/// </summary>
	public PlayerSkillIndicator[] SkillIndicators
	{
		get
		{
			if (this.m_cachedSkillIndicators == null)
			{
				this.m_cachedSkillIndicators = this.GetComponentsInChildren<PlayerSkillIndicator>(true);
			}
			return this.m_cachedSkillIndicators;
		}
	}

	/// <summary>
	/// A null list clears every indicator. Otherwise id i goes to indicator i: ids beyond the
	/// indicator count are dropped by SetupSkill, and indicators beyond the id count are left as
	/// they were.
	/// </summary>
	public void SetupSkills(int[] skillIds)
	{
		if (skillIds == null)
		{
			foreach (var indicator in this.SkillIndicators)
			{
				indicator.SetupToEmpty();
			}
		}
		else
		{
			for (uint i = 0; i < skillIds.Length; i++)
			{
				this.SetupSkill(i, skillIds[i]);
			}
		}
	}

	public void SetupSkill(uint index, int skillId)
	{
		if (this.SkillIndicators == null || this.SkillIndicators.Length <= index)
		{
			return;
		}

		var indicator = this.SkillIndicators[index];
		if (indicator == null)
		{
			return;
		}

		var skill = DataBase.Skills.Get(skillId);

		indicator.Setup(skill);
    }
    #endregion

    #region 3D
    private PlayerFace[] m_faces;
	[Header("★ UI 3D")]
	[Tooltip("選手の顔をうつすテクスチャを設定します。")]
	[SerializeField]
	private UITexture m_faceTexture;

	/// <summary>
	/// Cached the same way as SkillIndicators.
	/// </summary>
	public PlayerFace[] Faces
	{
		get
		{
			if (this.m_faces == null)
			{
				this.m_faces = this.GetComponentsInChildren<PlayerFace>(true);
			}
			return this.m_faces;
		}
	}

	public bool IsFaceTextureEnabled { get { return null != this.m_faceTexture; } }

    [Tooltip("選手の顔表示で、選手のチームのユニフォームにするかどうかを設定します。")]
    [SerializeField]
	private bool m_showOriginalTeam;
    public bool IsOriginalTeam { get { return this.m_showOriginalTeam; } }

	/// <summary>
	/// Picks whose uniform the face wears: the player's own original team when m_showOriginalTeam
	/// is set, otherwise the signed-in user's team from GameStateManager. The first branch reads
	/// Player, so m_player must be set.
	/// </summary>
	public int PlayerTeamId
	{
		get
		{
			return this.IsOriginalTeam ?
				this.Player.original_team_id :
				Singleton<GameStateManager>.Instance.User.Value.original_team_id;
		}
	}
	/// <summary>
	/// Returns 0 when the window holds no user player, for example after Setup with catalog data.
	/// </summary>
	public int PlayerShoesImageId
	{
		get
		{
			return this.m_userPlayer != null ?
				PlayerDataUtility.GetUserPlayerFromShoesImageID(this.m_userPlayer) :
				0;
		}
	}

	/// <summary>
	/// 選手の顔表示をセットアップする.
	/// </summary>
    public bool SetupFace()
    {
        // Returns false without changing anything when no face texture is assigned or it is
        // inactive in the hierarchy; returns true after clearing the texture when there is no
        // player, or after starting the load.
        if (!IsFaceTextureEnabled)
                return false;
        
        if (!m_faceTexture.gameObject.activeInHierarchy)
        {
            Debug.Log("<color=yellow>PlayerWindow: GameObject がアクティブでないといけません（"+ gameObject + "）</color>");
            return false;
        }

		if (this.m_player == null)
		{
            Debug.Log("<color=gray>PlayerWindow: 顔消し（" + gameObject + "）</color>");
            this.m_faceTexture.mainTexture = null;
			return true;
        }

		// Each PlayerFace child is set up with the player id before the texture load starts.
		for (int i=0;i < Faces.Length;i++)
			Faces[i].Setup(this.m_player.player_id);
        
		// The coroutine is started and stopped by method name, taken from a delegate, so
		// StopCoroutine can find a load this window started earlier; a running load is stopped
		// first so two loads from this window do not both set the texture.
		var method = new System.Func<IEnumerator>(_TexEnumerator).Method.Name;

        if (_runLoading)
		{
			//一応
			StopCoroutine(method);
			_runLoading = false;
		}
		
		StartCoroutine(method);
		

        return true;
    }

    private void _Tex()
    {
		var tex = TextureManager.GetFaceTexture(
			this.m_player.player_id
		,	PlayerTeamId
		,	PlayerShoesImageId);

		this.m_faceTexture.mainTexture = tex;
    }

    private bool _runLoading = false;

    /// <summary>
    /// Marks a load as running, waits in 0.1 second steps until the face texture's GameObject is
    /// active in the hierarchy, fetches the texture for player, team and shoes, waits one frame,
    /// then assigns it and clears the running flag.
    /// </summary>
    System.Collections.IEnumerator _TexEnumerator()
    {
        _runLoading = true;

        //顔アイコン読み込みから画像表示までのフレーム開けただけです。空で回して処理重くする必要全くない
        Debug.Log("PlayerWindow: _TexEnumerator Begin.（" + gameObject + "）");

        while (!m_faceTexture.gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(0.1f);
        }

		var tex = TextureManager.GetFaceTexture(
			this.m_player.player_id
		,	PlayerTeamId
		,	PlayerShoesImageId);

		yield return null;

		m_faceTexture.mainTexture = tex;
        

        _runLoading = false;
        
        Debug.Log("PlayerWindow: _TexEnumerator End.（" + gameObject + "）");
	}
	#endregion

	#region Setup
	[Header("★ パラメータ")]
	private bool m_isPositive = true;
	/// <summary>
	/// Fills the window from catalog data, which lacks per-user values. m_userPlayer is cleared
	/// first so refreshers such as rarity colors, the level-max widget and breakthrough sprites
	/// stop reading a previous user player.
	/// </summary>
	public void Setup(DataBase.PlayerData player)
    {
        if (player == null)
        {
            SetupToEmpty();
            return;
        }

        this.m_userPlayer = null;

        this.m_player = player;
        this.SetUnknown(false);


		// The rarity row supplies both the star count and the breakthrough step.
		var rarity = DataBase.Rarities.Get(this.m_player.rarity_id);

		// The name is resolved through same_player_id, not player_id.
		this.Name = DataBase.PlayerNames.ChangeFromSamePlayerId(this.m_player.same_player_id);
        this.Season = this.m_player.season;
        
		// NOTE:
		// わからないので 0 を設定する。
		this.CurrentLevelValue = 0;
		this.CurrentLevel.IsUnknown = true;
		this.MaxLevelValue = 0;
		this.MaxLevel.IsUnknown = true;
		this.CurrentExpValue = 0;
		this.CurrentExp.IsUnknown = true;
		this.MaxExpValue = 0;
		this.MaxExp.IsUnknown = true;

		// Set after m_player so RefreshRarityStars can color the stars from this player's id.
		this.Rarity = rarity.rarity;

		// NOTE:
		// わからないので 0 を設定する。
		this.TotalPowerValue = 0;
		this.TotalPower.IsUnknown = true;

		if (this.PositionSet != null)
		{
			this.PositionSet.Setup(this.m_player);
		}

		//b.reaking through
		this.CurrentBreakthrough = rarity.breakthrough_step;
		// The face is set up here, as in the user-player overload.
		this.MaxBreakthrough = DefaultMaxBreakthroughCount;

		//顔アイコンセットアップ。
		this.SetupFace();

		// Skill ids come from the catalog record here and from the user record in the other
		// overload.
		this.SetupSkills(PlayerDataUtility.GetSkillIdsArray(this.m_player));

		//チームロゴ
		this.SetupTeamLogo(this.m_player.original_team_id);
		
    }

	/// <summary>
	/// Shared state read by the refreshers: m_userPlayer becomes non-null only through Setup with
	/// user data, while m_player is set by both overloads and cleared by the empty and unknown
	/// states.
	/// </summary>
	private Network.UserPlayerData m_userPlayer;
	private DataBase.PlayerData m_player;

	/// <summary>
	/// ウィンドウを作ります。
	/// </summary>
	/// <param name="userPlayer">ユーザーの選手データ。</param>
    public void Setup(Network.UserPlayerData userPlayer)
	{
		if (userPlayer == null)
		{
			this.SetupToEmpty();
			return;
		}

		// Assigned before any value setter runs, because the level-max, rarity, breakthrough and
		// total power refreshers read it.
		this.m_userPlayer = userPlayer;
		// The catalog record is fetched by the user player's id and used for name, season,
		// position and face.
		this.m_player = DataBase.Players.Get(this.UserPlayer.player_id);
		
		this.SetUnknown(false);

		// The level row for this level and rarity gives the experience needed for the next level,
		// which becomes the gauge maximum; for example exp 30 against a row value of 120 fills a
		// quarter of the gauge.
		var pl = DataBase.PlayerLevels.Get(userPlayer.level, userPlayer.rarity_id);
		var rarity = DataBase.Rarities.Get(userPlayer.rarity_id);


        this.Name = DataBase.PlayerNames.ChangeFromSamePlayerId(this.m_player.same_player_id);
        this.Season = this.m_player.season;
        this.CurrentLevelValue = userPlayer.level;
		this.MaxLevelValue = rarity.max_level;
		this.CurrentExpValue = userPlayer.exp;
		this.MaxExpValue = pl.exp;
		this.Rarity = rarity.rarity;
		this.TotalPowerValue = TeamUtility.TotalPower(userPlayer);

		if (this.PositionSet != null)
		{
			this.PositionSet.Setup(this.m_player);
		}

		//b.reaking through
		this.CurrentBreakthrough = rarity.breakthrough_step;
		this.MaxBreakthrough = DefaultMaxBreakthroughCount;

		this.SetupSkills(PlayerDataUtility.GetSkillIdsArray(this.m_userPlayer));

		//顔アイコンセットアップ。
		this.SetupFace();

        //チームロゴ
        this.SetupTeamLogo(Singleton<GameStateManager>.Instance.User.Value.original_team_id);

    }

    /// <summary>
    /// ウィンドウを何もないときの状態でセットアップします (空)。
    /// </summary>
    public void SetupToEmpty()
	{
		// Both player fields are cleared first so the refreshers take their no-player paths: stars
		// hidden with unchanged color, every breakthrough marker hidden, the face cleared when its
		// texture is active.
		this.m_userPlayer = null;

		this.m_player = null;

		this.SetUnknown(false);

		this.Name = EmptyPlayerName;
		this.Season = string.Empty;
		this.CurrentLevelValue = 0;
		this.MaxLevelValue = 0;
		this.CurrentExpValue = 0;
		this.MaxExpValue = 0;
		this.Rarity = 0;
		this.TotalPowerValue = 0;
		if (this.PositionSet != null)
		{
			this.PositionSet.Setup(null);
		}
		this.CurrentBreakthrough = 0;
		this.MaxBreakthrough = 0;
		//顔アイコンセットアップ。
		this.SetupFace();
		this.SetupTeamLogo(0);//なし
	}

	/// <summary>
	/// ウィンドウを未知なるデータが不明な時の状態でセットアップします (不明)。
	/// </summary>
	public void SetupToUnknown()
	{
		// Marks the numeric labels unknown through SetUnknown but does not reassign their values;
		// name, season, stars, position, breakthrough, face and logo are reset as in the empty
		// state.
		this.m_userPlayer = null;

		this.m_player = null;

		this.SetUnknown(true);

		this.Name = UnknownPlayerName;
		this.Season = UnknownPlayerSeason;
		this.Rarity = 0;
		if (this.PositionSet != null)
		{
			this.PositionSet.Setup(null);
		}
		this.CurrentBreakthrough = 0;
		this.MaxBreakthrough = 0;
		//顔アイコンセットアップ。
		this.SetupFace();
		this.SetupTeamLogo(0);//なし
	}

    #endregion

    #region UI
    /// <summary>
    /// カウントアップで上書きするか(対象論理プロパティの変更あり)
    /// </summary>
    private bool m_enableCountup;
    /// <summary>
    /// カウントアップ時間(対象論理プロパティの変更あり)
    /// </summary>
    private float m_countupDuration = 0.5f;

    /// <summary>
    /// ウィンドウを作り直します。
    /// </summary>
    /// <param name="player">リロードする際に表示させる選手データ。</param>
	public void Change(Network.UserPlayerData player, float countupDuration = 0f)
    {
        // The count-up settings stay in these fields after this call, so later Setup calls count
        // up too until Change is called again; Refresh passes the default 0 and so turns count-up
        // off.
        m_countupDuration = countupDuration;
        m_enableCountup = 0f < countupDuration;//時間があればカウントアップする
        this.Setup(player);
	}
    
	/// <summary>
	/// 指定したUIに値を反映する.
	/// </summary>
	/// <param name="pil"></param>
	/// <param name="value"></param>
	/// <param name="onChange"></param>
	private void UpdateLabelInternal(ParameterIntLabel pil, int value, ParameterCountup.ChangeCurrentValueHandler onChange)
	{
        // With count-up on, the value, duration and callback go to the label's count-up; otherwise
        // onChange runs once right away with 0 as the previous value, which the callbacks in this
        // class ignore.
        if (m_enableCountup)
        {
            pil.SetValueToCountup(value, m_countupDuration, onChange);
        }
        else
        {
            onChange(0, value);
        }
	}
    /// <summary>
    /// 不明状態を変更する.
    /// </summary>
    /// <param name="flag"></param>
	public void SetUnknown(bool flag)
	{
		// Only labels that exist and have their widget enabled are flagged; missing ones are
		// skipped.
		if (this.IsCurrentLevelEnabled)
		{
			this.CurrentLevel.IsUnknown = flag;
		}
		if (this.IsMaxLevelEnabled)
		{
			this.MaxLevel.IsUnknown = flag;
		}
		if (this.IsCurrentExpEnabled)
		{
			this.CurrentExp.IsUnknown = flag;
		}
		if (this.IsMaxExpEnabled)
		{
			this.MaxExp.IsUnknown = flag;
		}
		if (this.IsTotalPowerEnabled)
		{
			this.TotalPower.IsUnknown = flag;
		}
    }

    /// <summary>
    /// 現在のデータで各パラメータを更新する。
    /// </summary>
    public void Refresh()
    {
        // Rebuilds from the stored user player with count-up off; if the window holds only catalog
        // data or nothing, m_userPlayer is null and this ends in SetupToEmpty.
        this.Change(this.m_userPlayer);
    }

	private void RefreshRarityStars()
	{
		// Star i is shown when i is below the rarity, so rarity 3 shows stars 0 to 2. Color comes
		// from the user player's id when set, else the catalog player's; with neither, colors stay
		// as they were.
		for (int i = 0; i < this.m_rarityStars.Length; i++)
		{
			if (this.m_userPlayer != null)
            {
                this.m_rarityStars[i].color = PlayerDataUtility.GetPlayerRarityColor(this.m_userPlayer.player_id);
            }
            else if(this.m_player != null)
            {
                this.m_rarityStars[i].color = PlayerDataUtility.GetPlayerRarityColor(this.m_player.player_id);
            }
			this.m_rarityStars[i].gameObject.SetActive(i < this.m_rarity);
        }
	}

	private void RefreshTotalPower()
	{
		if (this.IsTotalPowerEnabled)
		{
			this.TotalPower.Refresh();

			// Only user data has a color rule; catalog and empty windows keep the label's current
			// color.
			if (this.UserPlayer != null)
			{
				this.TotalPower.Label.color = PlayerDataUtility.GetColorOfTotalPower(this.UserPlayer);
			}
		}
	}
	#endregion
}
