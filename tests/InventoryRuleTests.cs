using System.Collections.Generic;
using System.Linq;
using DataBase;
using Inventory;
using Network;
using Training;
using UnityEngine;
using System.Text.Json.Nodes;
using Xunit;
using static InventoryTests;
using static Game;

/// <summary>The rules the inventory and training features rest on: what can break through, be sold, and what a training costs and gives.</summary>
[Collection("game")]
public class InventoryRuleTests
{
	/// <summary>
	/// Every built player has user_player_id 1; a skillId of 0 names no row in the Skills table.
	/// </summary>
	static UserPlayerData Player(int playerId, int rarityId, int level = 1, int skillId = 0)
	{
		return new UserPlayerData { user_player_id = 1, player_id = playerId, rarity_id = rarityId, level = level, skill_id1 = skillId };
	}

	[Fact]
	public void APlayerBreaksThroughUntilTheLastRarityAndThenOnlyWhileASkillCanRise()
	{
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["Rarities"] = "rarity_id,rarity,max_level,breakthrough_step,next_rarity_id,team_point\n11,1,20,0,12,10\n12,1,25,1,0,20\n",
			["Skills"] = "skill_id,level,next_skill_id,team_point\n1,1,2,30\n2,2,0,0\n",
		});

		// Rarity 11 has next_rarity_id 12, so it is not the last and can break through; rarity 12
		// has next 0, so it is the last. There a breakthrough depends on the skill: skill 1 rises
		// to 2, so it passes; skill 2 has next 0 and skill 0 has no row, so both are refused.
		Assert.False(Player(1001, 11).IsMaxBreakthrough());
		Assert.True(Player(1001, 11).CanBreakthrough());
		Assert.True(Player(1001, 12).IsMaxBreakthrough());
		Assert.False(Player(1001, 12).CanBreakthrough());
		Assert.True(Player(1001, 12, skillId: 1).CanBreakthrough());
		Assert.False(Player(1001, 12, skillId: 2).CanBreakthrough());
		// The team points asked: the rarity's before the last rarity, the skills' after it.
		Assert.Equal(10, RENLEZA.Breakthrough.Model.GetNeedTeamPoints(Player(1001, 11), RENLEZA.Breakthrough.Subject.MaxLevelUp));
		Assert.Equal(30, RENLEZA.Breakthrough.Model.GetNeedTeamPoints(Player(1001, 12, skillId: 1), RENLEZA.Breakthrough.Subject.SkillLevelUp));
	}

	[Fact]
	public void OnlyPlayersOfTheSamePlayerAndNoHigherRarityAreMaterial()
	{
		var owned = new[]
		{
			new UserPlayerData { user_player_id = 1, player_id = 1001, rarity_id = 12 },
			new UserPlayerData { user_player_id = 2, player_id = 1001, rarity_id = 11 },
			new UserPlayerData { user_player_id = 3, player_id = 1002, rarity_id = 11 },
			new UserPlayerData { user_player_id = 4, player_id = 1001, rarity_id = 21 },
		};

		// Only id 2 qualifies for base owned[0] (player 1001, rarity 12): id 1 is the base itself,
		// id 3 is another player, and id 4 has rarity 21, above 12.
		Assert.Equal(new[] { 2 }, owned[0].GetMaterialPlayersInList(owned).Select(p => p.user_player_id));
	}

	[Fact]
	public void OnlySellablePlayersTransferAndTheirPriceRisesWithTheirLevel()
	{
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["Players"] = "player_id,sell_flg,sell_price\n1001,1,155\n1002,0,50\n",
		});

		// sell_flg 1 lets player 1001 be sold and 0 refuses player 1002; at level 10 the price is
		// the plain sell_price of 155.
		Assert.True(Player(1001, 11).CanTransfer());
		Assert.False(Player(1002, 11).CanTransfer());
		Assert.Equal(155, Player(1001, 11, level: 10).CalculateTransferPrice());
		// 110 % from level 11, truncated: 170.5 gives 170.
		Assert.Equal(170, Player(1001, 11, level: 15).CalculateTransferPrice());
		// 155 × 1.7 = 263.5 truncates to 263, and 155 × 2 gives 310 at level 61.
		Assert.Equal(263, Player(1001, 11, level: 55).CalculateTransferPrice());
		Assert.Equal(310, Player(1001, 11, level: 61).CalculateTransferPrice());
	}

	[Fact]
	public void EachMultiplierOfATrainingCostsAndGivesItsScaleTimesTheTrainingsOwn()
	{
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["PersonalTrainings"] = "personal_training_id,training_point_cost,max_num,score_type_excellent\n1,2,10,100\n",
			["PersonalTrainingScales"] = "personal_training_scale_id,personal_training_id,scale\n1,1,1\n2,1,3\n3,9,5\n",
			["PersonalTrainingScoreExps"] = "personal_training_score_exp_id,personal_training_id,score,player_exp\n1,1,0,2\n2,1,700,12\n",
			["PersonalTrainingAutos"] = "personal_training_auto_id,training_point_cost,min_player_exp,max_player_exp\n1,1,4,6\n",
			["PersonalTrainingScaleAutos"] = "personal_training_scale_auto_id,scale\n1,1\n2,5\n",
		});

		// Scale rows 1 and 2 belong to training 1; row 3 points at training 9 and is not among the
		// results.
		var miniGame = MiniGameTraining.GetMultipleInfos(MiniGameTraining.Id.Shoot).ToArray();
		Assert.Equal(new[] { 1, 2 }, miniGame.Select(i => i.Id));
		// NeedPoint is the cost of 2 times the scale: 2 × 1 = 2 and 2 × 3 = 6. Experience for
		// scale 3 is the score rows' 2 and 12 times 3, giving 6 and 36.
		Assert.Equal(new[] { 2, 6 }, miniGame.Select(i => i.NeedPoint));
		Assert.Equal((6, 36), (miniGame[1].AcquireExpMin, miniGame[1].AcquireExpMax));
		// In this table 1000 equals score_type_excellent 100 times max_num 10.
		Assert.Equal(1000, MiniGameTraining.GetMaximumScoreOf(MiniGameTraining.Id.Shoot));

		var auto = AutoTraining.GetMultipleInfos().ToArray();
		// The auto scales 1 and 5 give the training count and the need of cost 1 × scale. Scale 5
		// yields exp 4 × 5 = 20 and 6 × 5 = 30.
		Assert.Equal(new[] { 1, 5 }, auto.Select(i => i.TrainingCount));
		Assert.Equal(new[] { 1, 5 }, auto.Select(i => i.NeedPoint));
		Assert.Equal((20, 30), (auto[1].AcquireExpMin, auto[1].AcquireExpMax));
	}

	[Fact]
	public void ABreakthroughAskingMoreTeamPointsThanTheUserHasIsRefusedWithoutARequest()
	{
		using (var game = new Game())
		{
			var scene = OpenBreakthrough(game);
			var select = scene.GetView<RENLEZA.Breakthrough.PlayerSelectView>();
			var list = (CListPoolCreator)Get(select, "m_memberList");
			// The base is found by its index in the base list, since list clicks take positions
			// rather than ids; the first material is then picked.
			list.itemClicked(System.Array.FindIndex(scene.Model.GetBasePlayerList(), p => p.user_player_id == 1));
			list.itemClicked(0);
			// This is one point below the 10 that the dialog then asks for.
			GameStateManager.Instance.User.Value.team_point = 9;
			select.OnClickDecideButton();

			Assert.Equal("This needs 10 team points.", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Settle(game);
			Assert.Null(GameObject.Find("SimpleDialogMessage"));
			Assert.Equal(11, (int)State(game)["user_players"][0]["rarity_id"]);
			Assert.Equal(8, State(game)["user_players"].AsArray().Count);
		}
	}

	[Fact]
	public void AnEnhanceNeedsTheTeamPointsAndAFailedOneStillTakesThemAndTheSprays()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			GameStateManager.Instance.GotoScene(GameScene.AccessoryEnhance);
			game.RunUntil(() => Application.loadedLevelName == "AccessoryEnhanceScene");
			var scene = WireEnhance();
			var list = (CListPoolCreator)Get(scene, "AccessoryListCreator");
			// Slots are read only once the list has rows and no network call is pending.
			game.RunUntil(() => list.ItemPool.Count > 0 && NetworkManager.Instance.ProcessCount == 0);
			var slots = (SortedList<int, GameObject>)Get(list.ItemPool[0].GetComponent<EnhanceInventoryList>(), "PoolData");
			var button = ((UIButton)Get(scene, "EnhanceButton")).GetComponent<BoxCollider>();

			// The second shoes cost 300: with less the button stays off.
			GameStateManager.Instance.User.Value.team_point = 299;
			// With only the 300-point shoes picked, 299 points leave the button off.
			slots[1].GetComponent<InventorySlot>().OnButtonClick();
			Assert.Equal("300", ((UILabel)Get(scene, "TeamPointPay")).text);
			Assert.False(button.enabled);
			GameStateManager.Instance.User.Value.team_point = 1000;
			slots[0].GetComponent<InventorySlot>().OnButtonClick();
			slots[1].GetComponent<InventorySlot>().OnButtonClick();
			Assert.True(button.enabled);

			// Their enhance never takes: the failure is shown, the count stays, the price and the spray are gone.
			scene.OnClickEnhanceButton();
			InventoryTests.Scene<EnhanceConfirmationPopup>().OnClickYesButton();
			game.RunUntil(() => InventoryTests.Scene<AnimationUIRoot>() != null);
			// The animation reports the failure before the result popup is reached, and skipping
			// it leads there.
			Assert.False((bool)Get(InventoryTests.Scene<AnimationUIRoot>(), "IsSuccess"));
			InventoryTests.Scene<AnimationUIRoot>().OnClickSkip();
			game.RunUntil(() => InventoryTests.Scene<EnhanceResultPopup>() != null);
			InventoryTests.Scene<EnhanceResultPopup>().OnClickOK();
			Settle(game);

			Assert.Equal(700, GameStateManager.Instance.User.Value.team_point);
			JsonObject state = State(game);
			Assert.Equal(700, (int)state["user"]["team_point"]);
			Assert.Equal(1, (int)state["user_shoes"][1]["enhance_count"]);
			Assert.Equal(1, (int)state["user_sprays"][1]["amount"]);
		}
	}
}
