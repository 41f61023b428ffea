/*
 * Fills the NGUI widgets on the match result screen. Each player row shows level, experience
 * gained and a gauge. A team block shows names, a logo and per-quarter scores, and a three-digit
 * total is drawn from number sprites. ResultView calls PlayerResultInfo.Setup for each row and
 * Setup on every ResultItemBase child. TeamItem then passes the same ResultData to its
 * QuaterPoints and TotalScore parts, and each part picks owner or opponent scores by the isOwner
 * flag. Level requirements come from DataBase.PlayerLevels, looked up by level and rarity.
 */
using UnityEngine;

namespace ResultItem
{
	/// <summary>
	/// 選手リザルトを表示する
	/// </summary>
	public class PlayerResultInfo : MonoBehaviour
	{
        // 獲得経験値
        [SerializeField, Header("獲得経験値")]
        private GameObject m_GetExp;
		
		/// <summary>
		/// プレイヤーのポジションアイコン
		/// </summary>
		[Header("3. プレイヤーのポジションアイコン")]
        [Header("2. ヘッダの場合は設定しない")]
        [Header("1. 以下プレハブ用設定。")]
		[SerializeField]
		private UISprite m_positionSprite;
		
		/// <summary>
        /// 各ステータスのUILabel
		/// </summary>
        [Header("4. 各ステータスのラベル")]
		[SerializeField]
		private UILabel m_nameLabel;
		
		/// <summary>
		/// Update uses this label's text as a format string, so the prefab text should hold a {0}
		/// placeholder for the gained experience.
		/// </summary>
		[SerializeField]
		private UILabel m_expLabel;

        [SerializeField]
        private UILabel m_levelLabel;

        /// <summary>
        /// Setup changes only its X scale, to show progress through the current level.
        /// </summary>
        [Header("5. 経験値バー")]
        [SerializeField]
        private GameObject m_Gauge_Add;
		
		/// <summary>
		/// Shown and replayed from the start when the level rose, hidden otherwise.
		/// </summary>
		[SerializeField]
		private TweenPosition TwLevelupAnim;
		
		/// <summary>
		/// 獲得経験値
		/// </summary>
		private int getExp = 0;

		void Start()
		{}
	
		void Update()
		{
			// The label's own text is the format string. Once {0} has been replaced on the first
			// frame, later frames find no placeholder and leave the text unchanged.
			if(m_expLabel)
				m_expLabel.text = string.Format(m_expLabel.text, getExp);
		}
	
		/// <summary>
		/// 選手の結果を設定する
		/// </summary>
		/// <param name='data'>
		/// 選手の結果データ
		/// </param>
		/// <param name='changeBg'>
		/// 背景を切り替えるか
		/// </param>
		public void Setup( PlayerResultData data, bool changeBg )
		{
			// レイヤーの修正
			TeamUtility.ChangeLayersChildlen( gameObject, LayerMask.LayerToName( transform.parent.gameObject.layer ) );

			// 獲得経験値表示
			getExp = data.exp - data.exp_prev;
			// Negative when exp fell, for example exp 10 after exp_prev 90 across a level-up. It
			// is clamped here, and a level-up recomputes getExp further down.
			if(0 > getExp)
				getExp = 0;

			// 選手の名前をセットする
			m_nameLabel.text = data.name;

			// Drives both the level-up tween and the two level-up-only experience calculations
			// below.
			bool isLevelup = false;	// レベルアップしているか
			// レベルアップしたかどうかで表示する
			if( data.level > data.level_prev )
			{
				isLevelup = true;
				TwLevelupAnim.gameObject.SetActive( true );
				TwLevelupAnim.ResetToBeginning();
				TwLevelupAnim.PlayForward();
				// Orange (R 1, G about 0.7, B 0) marks a raised level. The else branch puts the
				// label back to white.
				m_levelLabel.color = new Color( 1f, (float)0xb2 / 255, 0f );
			}
			else
			{
				TwLevelupAnim.gameObject.SetActive( false );
				m_levelLabel.color = Color.white;
			}

			m_levelLabel.text = data.level.ToString();

			// ポジション名を表示する
			m_positionSprite.spriteName = PlayerDataUtility.GetPositionIconName( data.position );

			// 背景のアルファを切り替え
			if( changeBg )
			{
				// Includes inactive children, so every sprite named Table_bg02 in the row becomes
				// Table_bg01. ResultView passes true for even rows, which gives alternating
				// backgrounds.
				var	sprites	= GetComponentsInChildren<UISprite>(true);
				foreach( var sprite in sprites )
				{
					if( sprite.spriteName != "Table_bg02" )
						continue;
					sprite.spriteName = "Table_bg01";
				}
			}



			// 経験値バーを増加させるぶんの経験値を求める
			int addExp = 0;
			if( isLevelup )
			{
				// addExp is what was still needed to finish the previous level: that level's
				// requirement minus the progress held before, for example 100 - 80 = 20.
				var m = DataBase.PlayerLevels.Get( data.level_prev, data.rarity_id );
				if( m != null )
					addExp = m.exp - data.exp_prev;
			}

			// バーの長さを設定
			// 必要な経験値を求める。

			int needExp = 0;
			// The requirement of the new current level, used as the gauge's denominator.
			DataBase.PlayerLevelData master = DataBase.PlayerLevels.Get( data.level, data.rarity_id );

			if( master != null )
				needExp = master.exp;

			// Falls back to 100 when no row is found or its requirement is 0, so the division
			// below never divides by zero.
			if( needExp == 0 )
				needExp = 100;
			
			// レベルアップだったら、合計経験値を求める。
			if( isLevelup )
			{
				int middleExp = 0;
				if( 1 < data.level - data.level_prev )
				{
					// Each level strictly between the old and new ones was crossed completely, so
					// its whole requirement is added. From level 3 to 6 that is levels 4 and 5.
					for (int levelUpDivide = data.level_prev + 1 ; levelUpDivide < data.level ; levelUpDivide++)
					{
						middleExp += DataBase.PlayerLevels.Get( levelUpDivide, data.rarity_id ).exp;
					}
				}
				
				// Total gain is the rest of the old level, plus the whole middle levels, plus
				// progress into the new level, for example 20 + 150 + 30 = 200. Update then shows
				// this value.
				getExp = addExp + middleExp + data.exp;
			}
			
			// data.exp is progress within the current level, so 30 of 200 gives 0.15. The 0.001
			// floor keeps the gauge from shrinking to zero width, and 1 caps overflow.
			float sx = Mathf.Clamp( (float)data.exp / (float)needExp, 0.001f, 1f );
			m_Gauge_Add.transform.localScale = new Vector3( sx, 1f, 1f );
		}
	}
	
	
	
	/// <summary>
	/// クォーターごとの得点表示NGUI（スクロールビューの要素）
	/// </summary>
	public class QuaterPoints : MonoBehaviour
	{
		/// <summary>
		/// スコアラベル
		/// </summary>
		[Header("スコアラベル")]
		public UILabel[] m_scoreLabels;
		
		/// <summary>
		/// スコア設定
		/// </summary>
		public void Setup( ResultData data, bool isOwner )
		{
			// The label array length sets how many quarters are written, so the chosen score array
			// needs at least that many entries. Each score is shown as its absolute value.
			int[] scores;
			if( isOwner )
			{
				scores = data.owner_scores;
			}
			else // !isOwner
			{
				scores = data.opponent_scores;
			}
			
			for (int i = 0; i < m_scoreLabels.Length; i++)
			{
				m_scoreLabels[i].text = Mathf.Abs( scores[i] ).ToString();
			}
		}
	}

	/// <summary>
	/// 独立して必要な要素以外基本クラス
	/// </summary>
	public class ResultItemBase : MonoBehaviour
	{
		/// <summary>
		/// Empty by default. ResultView.Setup calls it on every ResultItemBase below it, inactive
		/// ones included, so subclasses such as TeamItem fill themselves from the shared
		/// ResultData.
		/// </summary>
		public virtual void Setup( ResultData data )
		{
			
		}
	}

	/// <summary>
	/// チームアイテム  
	/// </summary>
	public class TeamItem : ResultItemBase
	{
		/// <summary>
		/// チームロゴネームのフォーマット
		/// </summary>
		private const string TEAM_LOGO_NAME_FORMAT = "logo_256_{0:000}";
		
		/// <summary>
		/// ユーザー側のチーム情報だった場合はTrue
		/// </summary>
		[SerializeField, Header("ユーザー側のチーム情報だった場合はTrue")]
		private bool isOwner = false;
		
		/// <summary>
		/// ユーザー名Label
		/// </summary>
		[SerializeField, Header("各オブジェクトをセットする")]
		private UILabel m_userNameLabel;
		
		/// <summary>
		/// チーム名Label
		/// </summary>
		[SerializeField]
		private UILabel m_teamNameLabel;
		
		/// <summary>
		/// チームロゴSprite
		/// </summary>
		[SerializeField]
		private UITexture m_teamLogoSprite;
		
		[SerializeField]
		private UITexture m_teamLogoBackgroundSprite;

		/// <summary>
		/// 総合得点 計算して求める。
		/// </summary>
		[SerializeField]
		private TotalScore[] m_totalScoreItems;

		/// <summary>
		/// クォーターごと得点
		/// </summary>
		[SerializeField]
		private QuaterPoints m_quaterPointsItem;

		/// <summary>
		/// isOwner, set in the inspector, picks the owner or opponent fields. The logo loads in a
		/// coroutine, and its callback puts the same texture on both the logo and its background.
		/// </summary>
		public override void Setup( ResultData data )
		{
			// ユーザー名とチーム名をセットする
			if(isOwner)
			{
				m_userNameLabel.text = data.owner_nickname;
				m_teamNameLabel.text = DataBase.TextDataManagerBase<DataBase.OriginalTeamNames>.Change( data.owner_team_data.original_team_id );
				StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(data.owner_team_data.original_team_id, 256, (tex) => {
					this.m_teamLogoBackgroundSprite.mainTexture = tex;
					this.m_teamLogoSprite.mainTexture = tex;
				}));
			} 
			else
			{
				m_userNameLabel.text = data.opponent_nickname;
				m_teamNameLabel.text = DataBase.TextDataManagerBase<DataBase.OriginalTeamNames>.Change( data.opponent_team_data.original_team_id );
				StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(data.opponent_team_data.original_team_id, 256, (tex) => {
					this.m_teamLogoBackgroundSprite.mainTexture = tex;
					this.m_teamLogoSprite.mainTexture = tex;
				}));
			}
			
			// The score parts get the same isOwner flag, so one TeamItem shows one side
			// throughout.
			m_quaterPointsItem.Setup( data, isOwner );

			foreach( var item in m_totalScoreItems )
			{
				item.Setup( data, isOwner );
			}
		}
	}
	
	/// <summary>
	/// 総合得点画像を設定。
	/// </summary>
	public class TotalScore : MonoBehaviour
	{
		/// <summary>
		/// 数のスプライト名フォーマット
		/// </summary>
		private const string NUMBER_SPRITE_NAME_FORMAT = "number_count_{0}";
		
		/// <summary>
		/// 3桁分のUISpriteを置く
		/// </summary>
		[Header("3桁分のUISpriteを置く")]
		public UISprite[] m_digits;
		
		/// <summary>
		/// スコアを設定
		/// </summary>
		public void Setup( ResultData data, bool isOwner )
		{
			var scores = ( isOwner ) ? data.owner_scores : data.opponent_scores;
			// Sums all quarters, takes the absolute value, then caps at 999 to fit three digit
			// sprites.
			int totalScore = 0;
			
			foreach( var score in scores )
			{
				totalScore += score;
			}
			totalScore = Mathf.Abs( totalScore );
			
			if( totalScore < 0 )
				totalScore = 0;
			
			if( totalScore > 999 )
				totalScore = 999;
			
			// Digit i is totalScore / 10^i % 10. Higher digits are hidden while the score is below
			// 10^i, but the ones digit always shows. For 47: i=0 gives 7, i=1 gives 4, and i=2 is
			// hidden since 47 < 100. A score of 0 shows a single 0.
			for( int i = 0; i < m_digits.Length; i++ )
			{
				int pow = (int)Mathf.Pow(10, i);
				if( totalScore < pow && 0 != i)
				{
					m_digits[i].enabled = false;
				}
				else
				{
					int num = totalScore;
					if( pow > 0 )
						num = totalScore / pow;

					num %= 10;
  					
					m_digits[i].enabled = true;
					m_digits[i].spriteName = string.Format( NUMBER_SPRITE_NAME_FORMAT, num );
				}
			}
		}
		
		/// <summary>
		/// Same digit layout for a number passed in directly. Here negatives become 0 instead of
		/// their absolute value.
		/// </summary>
		public void Setup( int _num)
		{
			var totalScore = _num;
			
			if( totalScore < 0 )
			    totalScore = 0;
			
			if( totalScore > 999 )
			    totalScore = 999;
			
			
			for( int i = 0; i < m_digits.Length; i++ )
			{
				int pow = (int)Mathf.Pow(10, i);
				if( totalScore < pow && 0 != i)
				{
					m_digits[i].enabled = false;
				}
				else
				{
					int num = totalScore;
					if( pow > 0 )
						num = totalScore / pow;
					
					num %= 10;
					
					m_digits[i].enabled = true;
					m_digits[i].spriteName = string.Format( NUMBER_SPRITE_NAME_FORMAT, num );
				}
			}
		}
	}
}
