/*
 * Builds one scrollable column of stat values in a stats table, one row per string, and reuses row
 * objects across calls. Setup fills existing rows, instantiates only the rows it lacks and hides
 * any surplus. Kill destroys every row and runs again when the component is destroyed. The stats
 * type only affects the names given to newly created rows.
 */
using UnityEngine;
using System.Collections.Generic;
using StatsWindowData;

public class StatsParam : MonoBehaviour {

	//--------------------------------------------------------------------------
	//　列挙型
	//--------------------------------------------------------------------------
    public enum StatsType
    {
        MIN,
        PTS,
        REB,
        AST,
        STL,
        BLK,
        EFF,
        FGM_A,
        PM3_A,
        FTM_A,
        PF,
        TO,
        /// <summary>
        /// MAX has no case in GetCreateObjectName, so rows created with it get no prefix, only the
        /// index.
        /// </summary>
        MAX,
    }

	//--------------------------------------------------------------------------
	//　変数
	//--------------------------------------------------------------------------
    // スタッツアイテム生成用プレハブ
    [Header("スタッツアイテム生成用プレハブ")]
    [SerializeField]
    GameObject StatsParamItemPrefab;

    // スタッツアイテム用スクロールビュー
    [Header("スタッツアイテム用スクロールビュー")]
    [SerializeField]
    UIScrollView ScrollView;

    // スタッツアイテムオブジェクト
    List<StatsParamAccess> StatsParamObjList = new List<StatsParamAccess>();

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
    /// With false, rows are destroyed but the list stays ready for the next Setup. With true, the
    /// list itself is released, and a later Kill returns at the null check.
    /// </summary>
    public void Kill(bool in_isDestroy)
    {
        if (StatsParamObjList != null)
        {
            for(int i=0; i < StatsParamObjList.Count; i++)
            {
                // Destroy is deferred to the end of the frame, so the rows stay visible until
                // then.
                Destroy(StatsParamObjList[i].gameObject);
                StatsParamObjList[i] = null;
            }
            StatsParamObjList.Clear();

            if (in_isDestroy == true)
            {
                StatsParamObjList.TrimExcess();
                StatsParamObjList = null;
            }
        }
    }
	
	//初期設定
	public void Setup(string[] StatsParam, StatsType in_eStatsType)
	{
        // An empty array hides every existing row without destroying any.
        for (int i = 0; i < StatsParam.Length; i++)
        {
            // Existing rows are reused and only missing ones are created; rows beyond the new
            // length are deactivated below.
            if (StatsParamObjList.Count > i)
            {
                StatsParamObjList[i].Active = true;
                StatsParamObjList[i].ParamData = StatsParam[i].ToString();
            }
            else
            {
                GameObject StatsParamObj = (GameObject)Instantiate(StatsParamItemPrefab);
                StatsParamObj.transform.parent = this.transform;
                StatsParamObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // Rows stack downward 50 units apart: row 0 sits at y 0 and row 3 at y -150.
                StatsParamObj.transform.localPosition = new Vector3(0.0f, -50*i, 0f);
                // Only new rows are named, so a PTS row at index 2 becomes PTS_2. Reused rows keep
                // their first name even if a later call passes another type.
                StatsParamObj.name = GetCreateObjectName(in_eStatsType) + i.ToString();
                // New rows take this object's layer and alternate backgrounds, with Table_bg02 on
                // even indices and Table_bg01 on odd ones. They also hook into the scroll view so
                // dragging a row scrolls the column.
                TeamUtility.ChangeLayersChildlen(StatsParamObj, LayerMask.LayerToName(this.gameObject.layer));
                StatsParamObj.GetComponent<UISprite>().spriteName = i % 2 == 0 ? "Table_bg02" : "Table_bg01";
                StatsParamObj.GetComponent<UIDragScrollView>().scrollView = ScrollView;
                // スクリプト設定
                StatsParamAccess statsParamAccess = StatsParamObj.GetComponent<StatsParamAccess> ();
                statsParamAccess.Active = true;
                statsParamAccess.ParamData = StatsParam[i];
                StatsParamObjList.Add(statsParamAccess);
            }
        }
        // Rows past the new length are only deactivated, so a later Setup with more values can
        // bring them back.
        for (int i = StatsParam.Length; i < StatsParamObjList.Count; i++)
        {
            StatsParamObjList[i].Active = false;
        }

		return;
	}

    private string GetCreateObjectName(StatsParam.StatsType in_eStatsType)
    {
        switch (in_eStatsType)
        {
            case StatsParam.StatsType.MIN:
                    return "MIN_";
            case StatsParam.StatsType.PTS:
                    return "PTS_";
            case StatsParam.StatsType.REB:
                    return "REB_";
            case StatsParam.StatsType.AST:
                    return "AST_";
            case StatsParam.StatsType.STL:
                    return "STL_";
            case StatsParam.StatsType.BLK:
                    return "BLK_";
            case StatsParam.StatsType.EFF:
                    return "EFF_";
            case StatsParam.StatsType.FGM_A:
                    return "FGM_A_";
            case StatsParam.StatsType.PM3_A:
                    // PM3_A is the one type whose prefix differs from its enum name.
                    return "3PM-A_";
            case StatsParam.StatsType.FTM_A:
                    return "FTM_A_";
            case StatsParam.StatsType.PF:
                    return "PF_";
            case StatsParam.StatsType.TO:
                    return "TO_";
            default: return string.Empty;
        }
    }
	
	//--------------------------------------------------------------------------
}
