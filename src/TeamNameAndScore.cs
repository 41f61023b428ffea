/*
 * Fills a match header with the user's team logo, team name and nickname, and unless player-only,
 * the opponent's as well, with three-digit scores and quarter text, all read from
 * GameStateManager. Logos load in coroutines that assign the texture when ready, so they can
 * appear after Init returns. ActiveAccessObj is indexed by position: SetActiveTeamInfo toggles
 * entries 0 and 1 opposite to each other, and SetActiveScore toggles entry 2 together with
 * QuarterLabel.
 */
using UnityEngine;
using Network;
using DataBase;


public class TeamNameAndScore : MonoBehaviour 
{
	[SerializeField] private UITexture[] LogoArray = null;
	[SerializeField] private UILabel[] TeamNameArray = null;
	[SerializeField] private UILabel[] UserNameArray = null;
	
	[SerializeField] private UISprite[] UserScore		= null;
	[SerializeField] private UISprite[] PartnerScore	= null;
	[SerializeField] private UILabel QuarterLabel       = null;
	
	[SerializeField] private GameObject[] ActiveAccessObj = null;
    [SerializeField] private UIPanel UsePanel;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init (bool in_isPlayerOnly)
	{
		UserData userData = Singleton<GameStateManager>.Instance.User.Value;
		var origin = OriginalTeams.Get(userData.original_team_id);
		//アイコン表示
        StartCoroutine (Singleton<CacheManager>.Instance.TeamLogo.LoadLogo (origin.original_team_id, 64, (tex) =>{
				LogoArray[0].mainTexture = tex;
			}
	    ));
		
		//オリジナルチーム名表示
		TeamNameArray [0].text = OriginalTeamNames.Change (userData.original_team_id);
		
		//ユーザネーム
		UserNameArray [0].text = userData.nickname;
		
		//個人戦専用表示設定
		if (in_isPlayerOnly) {

			// Player-only mode hides entries 1 and 2 and the quarter label, leaving entry 0
			// unchanged.
			ActiveAccessObj [1].SetActive (false);
			ActiveAccessObj [2].SetActive (false);
			QuarterLabel.enabled = false;
				
		} else {

			ActiveAccessObj [0].SetActive (true);
			ActiveAccessObj [1].SetActive (true);
			ActiveAccessObj [2].SetActive (true);
			OpponentUserData opponentData = Singleton<GameStateManager>.Instance.OpponentUser;
            string quater = string.Empty;
            // Values 0 to 3 map to the four quarters and 4 to overtime; any other value leaves the
            // label empty.
            switch (Singleton<GameStateManager>.Instance.CurrentQuaterNumber)
            {
                case 0:
                    quater = DataBase.TextResources.Change("COMMON_FIRST_QUATER");
                    break;
                case 1:
                    quater = DataBase.TextResources.Change("COMMON_SECOND_QUATER");
                    break;
                case 2:
                    quater = DataBase.TextResources.Change("COMMON_THIRD_QUATER");
                    break;
                case 3:
                    quater = DataBase.TextResources.Change("COMMON_FORTH_QUATER");
                    break;
                case 4:
                    quater = DataBase.TextResources.Change("COMMON_OVERTIME");
                    break;
                default:
                    break;
            }
			
			QuarterLabel.enabled = true;
            QuarterLabel.text = quater;
			
			int userScore = Singleton<GameStateManager>.Instance.UserScore;
			int opponentScore = Singleton<GameStateManager>.Instance.OpponentScore;
			
			int hundreds;
			int lastTwoDigits;
			int tens;
			int ones;
			
			// The score is split into three digits: 123 gives hundreds 1, remainder 23, tens 2 and
			// ones 3.
			hundreds = userScore / 100;
			lastTwoDigits = userScore % 100;
			tens = lastTwoDigits / 10;
			ones = lastTwoDigits % 10;
			
			int[] digits = {hundreds , tens , ones };
			for( int i = 0 ; i < 3 ; i++)
			{
				// Each digit selects a sprite named number_count_ followed by the digit, such as
				// number_count_2.
				UserScore[i].spriteName = "number_count_" + digits[i];
			}
			
			hundreds = opponentScore / 100;
			lastTwoDigits = opponentScore % 100;
			tens = lastTwoDigits / 10;
			ones = lastTwoDigits % 10;
			
			digits = new int[3]{hundreds , tens , ones };
			for( int i = 0 ; i < 3 ; i++)
			{
				PartnerScore[i].spriteName = "number_count_" + digits[i];
			}

			// origin is reused to look up the opponent's team for the second logo.
			origin = OriginalTeams.Get(opponentData.original_team_id);
			//アイコン表示
			StartCoroutine (Singleton<CacheManager>.Instance.TeamLogo.LoadLogo (origin.original_team_id, 64 , (tex) =>{
				LogoArray[1].mainTexture = tex;
			}
			));
			
			//オリジナルチーム名表示
			TeamNameArray [1].text = OriginalTeamNames.Change (opponentData.original_team_id);
			
			//ユーザネーム
			UserNameArray [1].text = opponentData.nickname;
		}
	}
	
	//スコア表示変更
	public void SetActiveScore(bool active)
	{
		ActiveAccessObj [2].SetActive (active);
		QuarterLabel.enabled = active;

	}
	
	//選手紹介か対戦相手紹介の切り替え
	public void SetActiveTeamInfo(bool isOwn)
	{
		ActiveAccessObj [0].SetActive (isOwn);
		ActiveAccessObj [1].SetActive (!isOwn);
	}
}
