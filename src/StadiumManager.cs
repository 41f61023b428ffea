/*
 * Keeps one stadium preview with five player models under a singleton. The Initial coroutine
 * destroys any earlier stadium and models, builds a new stadium, creates the five players one
 * after another at preset positions and finally switches the camera to the full-screen viewport. A
 * flag set only at the very end of Initial gates SetAllActive. SetAllActive shows or hides the
 * camera, players and stadium, and does the opposite to a scene object named StadiumSpawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DataBase;
using Network;
using StatsWindowData;

/// <summary>
/// 現在の戦闘シーンにかかわらず生成されたスタジアムを管理するクラス
/// </summary>
public class StadiumManager : Singleton<StadiumManager>
{
    // 試合スタジアムを映すカメラ
    [Header("モデル表示するカメラ")]
    [SerializeField]
    private Camera ModelCamera;

    // プレイヤーを立たせる場所
    [SerializeField]
    [Header("プレイヤーを表示する座標")]
    private Transform[] playerPositions;

    // プレイヤーを配置するためのオブジェクト(ゼロ固定のため)
    [SerializeField]
    [Header("プレイヤーを配置するオブジェクト")]
    private GameObject playerPosition;

    
    // 試合が作られたか
    private bool					UnknownFlag = false;
    // 試合をするスタジアム
    private Stadium					ModelStadium;
    //必殺ワザ表示の為にプレイヤーのリストを作成しておく
    private List<GameObject>		PlayerModelList;
    //ステージオブジェクトの取得（キャッシュ用）
    private GameObject				StadiumSpawn;

    //レイヤーを有効か無効か
    public void SetAllActive(bool _active)
    {
        // Does nothing until Initial has run to completion, so a call made while models are still
        // being created is ignored.
        if (UnknownFlag == false)
            return;

        ModelCamera.gameObject.SetActive(_active);
        playerPosition.SetActive(_active);

        if (null != ModelStadium)
            ModelStadium.gameObject.SetActive(_active);

        // GameObject.Find only finds active objects. Once StadiumSpawn has been hidden, the lookup
        // returns null and the cached reference is used to show it again.
        if (null != GameObject.Find("StadiumSpawn"))
            StadiumSpawn = GameObject.Find("StadiumSpawn");
        if (null != StadiumSpawn)
        {
            StadiumSpawn.SetActive(!_active);
        }
    }

    /// <summary>
    /// メンバーの作成
    /// </summary>
    public IEnumerator Initial(
        int _ownTeamId, 
        UserTeamData _players, 
        int _ctTeamId)
    {
        // もし生成されていたら消す
        if (UnknownFlag == true)
        {
            // On a repeat call the previous models and stadium are destroyed immediately so they
            // do not overlap the new ones.
            foreach (var oldPlayerModel in PlayerModelList)
                DestroyImmediate(oldPlayerModel);

            DestroyImmediate(ModelStadium.gameObject);
        }

        //プレイヤーリストの作成
        PlayerModelList = new List<GameObject>();

        // ステージの生成
        ModelStadium = ResourceManager.Instance.LoadStadium(1).GetComponent<Stadium>();

        //生成
        ModelStadium.Initial(this.gameObject, _ctTeamId, _ownTeamId, true, 1);
        // The call above passes _ctTeamId as own and _ownTeamId as opponent with useOpponentCourt
        // true. As a result, the court and the mOwnTeam logo both come from _ownTeamId, and
        // _ctTeamId's logo goes on the opponent logo object.
        ModelStadium.ChangeAdvertisementScrollSpeed(0.1f);

        //一回待つ
        yield return 0;

        // Each user player ID is resolved to its player data and shoe image ID before any model is
        // created.
        var user_player1 = TeamUtility.GetUserPlayerData(_players.user_player_id1);
        var user_player2 = TeamUtility.GetUserPlayerData(_players.user_player_id2);
        var user_player3 = TeamUtility.GetUserPlayerData(_players.user_player_id3);
        var user_player4 = TeamUtility.GetUserPlayerData(_players.user_player_id4);
        var user_player5 = TeamUtility.GetUserPlayerData(_players.user_player_id5);
        var user_shoes1 = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player1);
        var user_shoes2 = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player2);
        var user_shoes3 = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player3);
        var user_shoes4 = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player4);
        var user_shoes5 = PlayerDataUtility.GetUserPlayerFromShoesImageID(user_player5);

        // プレイヤー生成
        yield return StartCoroutine(PlayerCreate(Players.Get(user_player1.player_id), _ownTeamId, user_shoes1, true, 0));
        // Players are created one at a time in roster order, and slot n goes to
        // playerPositions[n], so that array needs at least five entries.
        yield return StartCoroutine(PlayerCreate(Players.Get(user_player2.player_id), _ownTeamId, user_shoes2, true, 1));
        yield return StartCoroutine(PlayerCreate(Players.Get(user_player3.player_id), _ownTeamId, user_shoes3, true, 2));
        yield return StartCoroutine(PlayerCreate(Players.Get(user_player4.player_id), _ownTeamId, user_shoes4, true, 3));
        yield return StartCoroutine(PlayerCreate(Players.Get(user_player5.player_id), _ownTeamId, user_shoes5, true, 4));


        // カメラを全画面サイズにセット
        SetCameraFullScreen();

        //生成済み
        UnknownFlag = true;
    }

    /// <summary>
    /// プレイヤー作成
    /// </summary>
    IEnumerator PlayerCreate(PlayerData _player, int _teamId, int _shoesId, bool _isHome, int _posIdx)
    {
        yield return StartCoroutine(CT_ModelManager.Instance.CheckModelData(_player.player_id, _teamId, _shoesId));

        // Generate runs only after CheckModelData has finished for this player, team and shoe
        // combination.
        var model = CT_ModelManager.Generate(_player.player_id, _teamId, _shoesId, _player.uniform_number, _isHome);

        // Parenting to the position marker and resetting the local transform places the model
        // exactly on its marker. The Model layer is then applied to the model and every child.
        model.transform.parent = playerPositions[_posIdx];
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = Vector3.one;
        model.transform.localRotation = Quaternion.identity;
        TeamUtility.ChangeLayersChildlen(model, "Model");
        PlayerModelList.Add(model);
    }

    /// <summary>
    /// トップ画面でのカメラ設定へ
    /// </summary>
    public void SetCameraTopScreen()
    {
        // The viewport rect is in screen fractions: it starts 40% across and 18% up, covers the
        // right 60% of the width and 70% of the height, and ends at 88% up.
        ModelCamera.rect = new Rect(0.4f, 0.18f, 0.6f, 0.70f);
    }

    /// <summary>
    /// バトル画面でのカメラ設定へ
    /// </summary>
    public void SetCameraFullScreen()
    {
        // Uses the full width, from 15% to 95% of the screen height.
        ModelCamera.rect = new Rect(0.0f, 0.15f, 1.0f, 0.80f);
    }

    /// <summary>
    /// カメラのDepth指定
    /// </summary>
    public void SetCameraDepth(int _depth)
    {
        // Cameras with a higher depth draw over those with a lower one.
        ModelCamera.depth = _depth;
    }
}
