/*
 * Builds the player-name column of the stats table, one row per PlayerSimpleData. It uses the same
 * reuse scheme, 50-unit row spacing and alternating backgrounds as StatsParam. Setup passes each
 * entry to its row's SetupData, and Kill destroys the rows, with OnDestroy also releasing the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using StatsWindowData;

public class StatsPlayerName : MonoBehaviour {

	//--------------------------------------------------------------------------
	//　変数
	//--------------------------------------------------------------------------
    // 選手名項目生成用プレハブ
    [Header("選手名生成用プレハブ")]
    [SerializeField]
    GameObject PlayerNameItemPrefab;
	
    // 選手名用スクロールビュー
    [Header("選手名用スクロールビュー")]
    [SerializeField]
    UIScrollView ScrollView;
	
    // 選手名アイテムオブジェクト
    List<PlayerNameAccess> PlayerNameObjList = new List<PlayerNameAccess>();

	//--------------------------------------------------------------------------
	//　関数
	//--------------------------------------------------------------------------
	//このクラスの破棄
    void OnDestroy()
    {
        Kill(true);
        return;
    }

    /// <summary>
    /// Same contract as StatsParam.Kill: false keeps an empty list for reuse, and true releases it.
    /// </summary>
    public void Kill(bool in_isDestroy)
    {
        if (PlayerNameObjList != null)
        {
            for (int i = 0; i < PlayerNameObjList.Count; i++)
            {
                Destroy(PlayerNameObjList[i].gameObject);
                PlayerNameObjList[i] = null;
            }
            PlayerNameObjList.Clear();

            if (in_isDestroy == true)
            {
                PlayerNameObjList.TrimExcess();
                PlayerNameObjList = null;
            }
        }
    }

	//初期設定
	public void Setup(PlayerSimpleData[] in_playerSimpleDataArray)
	{
		for(int i=0; i<in_playerSimpleDataArray.Length; i++)
		{
			// Reuses existing rows and creates only new ones; extra old rows are deactivated below.
			if(PlayerNameObjList.Count > i)
			{
				PlayerNameObjList[i].Active = true;
				PlayerNameObjList[i].SetupData(in_playerSimpleDataArray[i]);
			}
			else
			{
				GameObject PlayerNameObj = (GameObject)Instantiate(PlayerNameItemPrefab);
				PlayerNameObj.transform.parent = this.transform;
				PlayerNameObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				// Row i sits at y -50*i and is named PlayerName_i, so the fifth row is
				// PlayerName_4 at y -200.
				PlayerNameObj.transform.localPosition = new Vector3(0.0f, -50*i, 0f);
				PlayerNameObj.name = "PlayerName_" + i.ToString();
                TeamUtility.ChangeLayersChildlen(PlayerNameObj, LayerMask.LayerToName(this.gameObject.layer));
                PlayerNameObj.GetComponent<UISprite>().spriteName = i % 2 == 0 ? "Table_bg02" : "Table_bg01";
                PlayerNameObj.GetComponent<UIDragScrollView>().scrollView = ScrollView;
				
				// スクリプト設定
				PlayerNameAccess playerName = PlayerNameObj.GetComponent<PlayerNameAccess>();
				playerName.Active = true;
				playerName.SetupData(in_playerSimpleDataArray[i]);
				PlayerNameObjList.Add(playerName);
			}
		}
		// Surplus rows from a longer earlier roster are deactivated rather than destroyed.
		for(int i=in_playerSimpleDataArray.Length; i<PlayerNameObjList.Count; i++)
		{
			PlayerNameObjList[i].Active = false;
		}
	}
	//--------------------------------------------------------------------------
}
