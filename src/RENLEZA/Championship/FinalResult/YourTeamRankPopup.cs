/*
 * Announces the user's final rank and category. Setup writes the category into the localized
 * message and replaces the digit objects from an earlier call with one RankNumberDigit per digit
 * of the rank. When the popup starts opening, the digit grid is laid out and shrunk for long
 * numbers. The digits then animate from the last one to the first.
 */
using Network;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 自分のチームの順位発表ポップアップの制御を行います．
	/// </summary>
	public sealed class YourTeamRankPopup : AbstractPopup
	{
		/// <summary>
		/// ポップアップ種別を取得します．
		/// </summary>
		public override Kind PopupKind
		{
			get
			{
				return Kind.YourTeamRank;
			}
		}

		[SerializeField]
		[Header( "UI" )]
		[Header( "--- 桁別の順位数値を表示するラベルオブジェクトのプレハブ ---" )]
		private GameObject m_rankDigitPrefab;

		[Header( "--- 順位の前に表示するラベル ---" )]
		[SerializeField]
		private UILabel m_messagePreLabel;

		[Header( "--- 順位の数値スプライトを整頓するグリッド ---" )]
		[SerializeField]
		private UIGrid m_rankDigitsGrid;

		/// <summary>
		/// 順位の桁のGUI用オブジェクト配列です．
		/// </summary>
		private RankNumberDigit[] m_rankNumberDigits;

		[SerializeField, Header( "--- アニメーション再生の遅延時間（秒単位） ---" )]
		private float m_delay = 1f;

		[SerializeField, Header( "--- 数字アニメーションの間隔（秒単位） ---" )]
		private float m_interval = 0.5f;

		private void Awake()
        {
			Opening += OnSelfOpening;
		}

		private void OnDestroy()
        {
			Opening -= OnSelfOpening;
		}

		public void Setup( ChampionshipUserResultData userResult )
        {
			var rankOrder = m_messagePreLabel.GetComponent<CTLocalize>();
			string rankOrderText = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( rankOrder.Key );
			var category = CategoryUtility.GetName( userResult.entry_category, false );
			rankOrder.Label.text = string.Format( rankOrderText, category );

			// Old digits are destroyed before the new ones are created, so repeated Setup calls do
			// not stack digits in the grid.
			DeleteDigits( m_rankNumberDigits );
			m_rankNumberDigits = CreateDigits( userResult.rank );
		}

		/// <summary>
		/// 順位の数値を桁ごとに分け、その数だけスプライトオブジェクトを複製して配置します．
		/// 表示する順位の数値に応じた見た目に変化します．
		/// </summary>
		/// <param name="rankNumber">順位</param>
		private RankNumberDigit[] CreateDigits( int rankNumber )
        {
			int[] digitNumbers = Utility.GetNumbersDivideIntoDigit( rankNumber );
			var digits = new List<RankNumberDigit>( digitNumbers.Length );
			for ( int i = 0 ; i < digitNumbers.Length ; i++ ) {
				var numberDigit = digitNumbers[i];
				var digitObj = Instantiate( m_rankDigitPrefab ) as GameObject;
				Utility.SetParent( digitObj, m_rankDigitsGrid );
				// Each copy is placed under the grid and named by its position and digit, for
				// example Figure 0 (1).
				digitObj.name = string.Format( "Figure {0:D} ({1:D})", i, numberDigit );
				var rankNumberDigit = digitObj.GetComponent<RankNumberDigit>();
				rankNumberDigit.SetNumber( numberDigit );
				digits.Add( rankNumberDigit );
			}
			return digits.ToArray();
		}

		private void DeleteDigits( RankNumberDigit[] digits )
        {
			if ( digits != null ) {
				for ( int i = 0 ; i < digits.Length ; i++ ) {
					Destroy( digits[i].gameObject );
				}
			}
		}

		/// <summary>
		/// ウィンドウが開く時、配置を整理してから数字の配置アニメーションを再生します．
		/// </summary>
		/// <param name="popup">制御対象のポップアップウィンドウ</param>
		private void OnSelfOpening( Popups.BlackWindowPopup popup ) 
		{
			// The grid is laid out only for this popup's own Opening event.
			if ( popup == this ) {
				Reposition();
			}
			// Begin now number animation
			RunAnimations();
		}

		/// <summary>
		/// 順位の数字配置を整理します．
		/// 数字からスプライトへ差し替えるオブジェクトの親に配置されているUIGridコンポーネントのReposition()が呼ばれます．
		/// </summary>
		[ContextMenu( "Reposition" )]
		private void Reposition()
		{
			m_rankDigitsGrid.Reposition();
			// 幅を同じにしないまま、伸縮させるとアニメーションにも影響してしまう．
			var digits = m_rankDigitsGrid.GetComponentsInChildren<RankNumberDigit>();
			// Shrinks by 0.1 per extra digit, down to 0.5. One digit keeps 1.0, three digits give
			// 0.8, and six or more give 0.5.
			float scale = Mathf.Max( 1f - ( digits.Length - 1 ) * 0.1f, 0.5f );
			m_rankDigitsGrid.transform.localScale = new Vector3( scale, scale, 1f );
		}

		/// <summary>
		/// 数字アニメーションを開始します．
		/// </summary>
		private void RunAnimations()
		{
			for ( int i = 0, length = m_rankNumberDigits.Length ; i < length ; i++ ) {
				var digit = m_rankNumberDigits[i];
				// Later digits start earlier. With the defaults of 1 s and 0.5 s, three digits
				// begin at 2.0, 1.5 and 1.0 s for indices 0, 1 and 2.
				digit.Begin( m_delay + ( ( length - i - 1 ) * m_interval ) );
			}
		}
	}
}
