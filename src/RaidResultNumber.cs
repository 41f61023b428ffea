/*
 * Displays a non-negative integer as a row of digit sprites cloned from a template. It can then
 * shift the whole object toward the right edge of a 960-unit-wide layout.
 */
using UnityEngine;

public class RaidResultNumber : MonoBehaviour
{
	// 再配置のオフセット
	const float m_AddPos = -20.0f;

	// 画面の横幅
	const float m_ScreenWidth = 960.0f;

	/// <summary>
	/// The template's width sets the spacing between digits, and each digit is an activated clone
	/// of it whose sprite name is set from that digit.
	/// </summary>
	[SerializeField, Header("数字のスプライト")]
	UISprite m_NumSprite;

	// 数字表示
	UISprite[] m_NumDisplay;

	// 数字の横幅
	float m_Width;

	// 値
	int m_Value;

	// 長さ
	int m_Length;

	// 数字をセットして配置する
	public void SetNumber( int num )
	{
		// 普通に持ってくるだけ
		m_Width = m_NumSprite.localSize.x;

		// 値を保存
		m_Value = num;

		// 数字（string）を取得
		string value = m_Value.ToString("D");

		// 長さを計算
		m_Length = value.Length;

		// 数字の配列を作る
		m_NumDisplay = new UISprite[m_Length];

		// 開始位置
		float StartPos = (-m_Width / 2) * m_Length;

		// 数字を配置する.
		for( int i = 0; i < m_NumDisplay.Length; i++ )
		{
			// 数字（string）を取得
			char valueNumber = value[i];

			// 数字（数値）を取得
			int createNum = int.Parse(valueNumber.ToString());

			// Spriteをインスタンス化
			m_NumDisplay[i] = Instantiate(m_NumSprite) as UISprite;

			// 非表示を解除
			m_NumDisplay[i].gameObject.SetActive( true );

			// スプライトを設定
			m_NumDisplay[i].spriteName = string.Format( "raid_number_count_{0}", createNum );

			// 親を自分の場所に
			m_NumDisplay[i].transform.parent = transform;

			// サイズ調整
			m_NumDisplay[i].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			// 角度調整
			m_NumDisplay[i].transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 0.0f ) );

			// 配置調整
			m_NumDisplay[i].transform.localPosition = new Vector3( StartPos + ( i * m_Width ), 0.0f );
		}
	}

	/// <summary>
	/// Call this only after SetNumber, which sets m_Length and m_Width.
	/// </summary>
	public void SetBonusNumPosition()
	{
		// For example, 3 digits of width 40 give 480 - 60 = 420, and with the offset the object
		// lands at x 400, y 100.
		float Pos = (m_ScreenWidth / 2) - (m_Length * m_Width / 2);
		this.gameObject.transform.localPosition = new Vector3(Pos + m_AddPos, 100.0f);
	}
}
