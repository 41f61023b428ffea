/// <summary>
/// ページ送りのカーソル。Index を MinIndex～MaxPage-1 の間で進めたり戻したりする
/// </summary>
public class CCursolController
{
	/// <summary>今のカーソル位置</summary>
	public int Index { get; set; }

	/// <summary>ページ数</summary>
	public int MaxPage { get; private set; }

	// 戻せる下限
	private int m_minIndex;

	// 端で反対側へ回り込むか
	private bool m_isLoop;

	/// <summary>
	/// カーソルを設定する
	/// </summary>
	/// <param name="in_index">カーソル位置</param>
	/// <param name="in_minIndex">戻せる下限</param>
	/// <param name="in_maxPage">ページ数</param>
	/// <param name="in_isLoop">端で反対側へ回り込むか</param>
	public void SetCursol(int in_index, int in_minIndex, int in_maxPage, bool in_isLoop)
	{
		Index = in_index;
		m_minIndex = in_minIndex;
		MaxPage = in_maxPage;
		m_isLoop = in_isLoop;
	}

	/// <summary>一つ戻す</summary>
	public void prevCursol()
	{
		if (Index > m_minIndex)
		{
			Index--;
		}
		else if (m_isLoop)
		{
			Index = MaxPage - 1;
		}
	}

	/// <summary>一つ進める</summary>
	public void advanceCursol()
	{
		if (Index < MaxPage - 1)
		{
			Index++;
		}
		else if (m_isLoop)
		{
			Index = m_minIndex;
		}
	}
}
