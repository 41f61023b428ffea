/*
 * Animates the scene-change loading text by coloring one character at a time. The highlight moves
 * every 0.2 seconds of FixedUpdate time once Setup has run, and the area fades in with an alpha
 * tween.
 */
using UnityEngine;

/// <summary>
/// シーンチェンジローディング
/// </summary>
public class SceneChangeLoading : MonoBehaviour
{
	[Header("ローディングラベル")]
	[SerializeField] private UILabel		LoadingLabel;		// ローディングの文字用ラベル
	[Header("透過アニメーション")]
	[SerializeField] private TweenAlpha		TwArea;

	private string 	m_loading;//テキストを保存する変数
	private int		m_insertPoint;//文字を挿入する位置
	private float	m_time;
	private bool	m_isSetrupEnd;
		
	// 開始処理
	void Start()
	{
		Setup();
	}

	// 固定更新
	void FixedUpdate()
	{
		if(m_isSetrupEnd)
		{
			m_time += Time.deltaTime;
			if(m_time > 0.2f)
			{
				m_time = 0f;
				m_insertPoint++;
				StringColorChange();

			}
		}
	}

	/// <summary>
	/// テキストの色を一部分ソワソワさせながら変化させる
	/// </summary>
	private void StringColorChange()
	{

		//文字列の最後なら初期化する
		if(m_loading.ToCharArray().Length <= m_insertPoint )
		{
			m_insertPoint = 0;
		}
		//もし元のデータに空白があった場合は飛ばす
		if(m_loading.ToCharArray()[m_insertPoint] == 32)
		{
			// A space is skipped by one step so the highlight does not land on a blank. Code 32 is
			// the space character.
			m_insertPoint ++;
		}

		string addColor = "[ffc000]";
		string closeColor =  "[-]";
		// The eight-character color tag goes in first, so the closing tag at +9 wraps exactly one
		// character. For example, "Loading" at 2 gives "Lo[ffc000]a[-]ding".
		LoadingLabel.text = m_loading.Insert(m_insertPoint,addColor).Insert(m_insertPoint + 9,closeColor);
	}

	public void OnDestory()
	{
		TwArea.PlayReverse();
	}

	public void Setup()
	{
		//変数の値を初期化
		m_loading = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_LABEL_LOADING" );
		StringColorChange();
		m_isSetrupEnd = true;



		TwArea.enabled = true;

		TwArea.duration = 0.15f;
		TwArea.ResetToBeginning();
		
		TwArea.PlayForward();
	}
}
