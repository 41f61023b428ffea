/*
 * Lists the game's screens in order with implicit values from 0, most tagged with a Label scene
 * name, many with a TextResourceKey and some with DontDisplayGrandMenu. Because values are
 * implicit, inserting or removing a member shifts every later value.
 */
using UnityEngine;


public enum GameScene
{
	[Label			("TitleScene")]
	[DontDisplayGrandMenu]
	Title,

	[Label							("TopScene")]
	[TextResourceKey		("TOP_TITLE")]
	Top,

	[Label			("TeamScene")]
	[DontDisplayGrandMenu]
	Team,

	[TextResourceKey		("DRAFT_TITLE_TOP")]
	[Label				    ("DraftScene")]
	Draft,

	[TextResourceKey		("TRAINING_TITLE")]
    [Label						("TrainingScene")]
	Training,

	[TextResourceKey		("ITEM_TITLE")]
    [Label						("ItemScene")]
	Item,

	[Label			("MatchScene")]
	[DontDisplayGrandMenu]
	Match,

	[TextResourceKey		("CHAMPIONSHIP_TITLE")]
    [Label					("PlayOffScene")]
	PlayOff,

	[Label				("DeliveryBoxScene")]
	[TextResourceKey
	               		("DELIVERYBOX_TITLE")]
	DeliveryBox,

	[TextResourceKey		("FRIEND_TITLE")]
	[Label						("FriendScene")]
	Friend,

	[TextResourceKey		("FRIENDLYMATCH_HEADER_TITLE")]
	[Label								("FriendlyMatchScene")]

	FriendlyMatch,

	[Label						("QuestScene")]
	[TextResourceKey		("QUEST_TITLE")]
	Quest,

	[Label							("BreakthroughScene")]
	[TextResourceKey		("BREAKTHROUGH_TITLE")]
	Breakthrough,

	[Label							("TransferScene")]
	[TextResourceKey		("TRANS_TITLE")]
	Transfer,

	[Label							("InventoryScene")]
	[TextResourceKey		("INVENTORY_TITLE")]
	Inventory,

	[Label							("AccessoryEnhanceScene")]
	[TextResourceKey		("ACCESSORY_ENHANCE_TITLE")]
	AccessoryEnhance,

	/// <summary>
	/// PictorialBook, like TutorialMatch, has a Label but neither a TextResourceKey nor
	/// DontDisplayGrandMenu.
	/// </summary>
	[Label								("PictorialBookScene")]
	PictorialBook,

	[Label							("ShopScene")]
	[TextResourceKey		("SHOP_TITLE")]
	Shop,

	[TextResourceKey		("OPTION_TITLE")]
	[Label						("OptionScene")]
	Option,

	[Label							("OwnerScene")]
	[TextResourceKey		("USER_INFORMATIONAL_TITLE")]
	Owner,

	[Label							("PlayByPlayScene")]
	[DontDisplayGrandMenu]
	PlayByPlay,

	[Label							("TutorialScene")]
	[DontDisplayGrandMenu]
	Tutorial,

	[Label							("SignUpScene")]
	[DontDisplayGrandMenu]
	SignUp,

	[Label							("OtherScene")]
	[TextResourceKey		("COMMON_OTHER")]
	Other,

	[Label						("MissionScene")]
	[TextResourceKey		("MISSION_TITLE")]
	Mission,

	[Label							("ArenaScene")]
	[TextResourceKey		("ARENA_MATCH_TITLE")]
	Arena,

	/// <summary>
	/// MenuKind carries no attributes and sits mid-list, so it takes value 26 and the entries after
	/// it follow on from 27.
	/// </summary>
	MenuKind,

	/// <summary>
	/// NameChange and TeamChange reuse the SignUp Label "SignUpScene", so a Label alone does not
	/// identify one member.
	/// </summary>
	[Label				("SignUpScene")]
	[DontDisplayGrandMenu]
	NameChange,

	[Label			("SignUpScene")]
	[DontDisplayGrandMenu]
	TeamChange,

	[Label							("TutorialMatchScene")]
	TutorialMatch,

	[Label							("ProductionScene")]
	[DontDisplayGrandMenu]
	ProductionScene,

	/// <summary>
	/// SpecialMatch shares the QUEST_TITLE key with Quest.
	/// </summary>
	[Label				("SpecialMatchScene")]
	[DontDisplayGrandMenu]
	[TextResourceKey		("QUEST_TITLE")]
	SpecialMatch,

	[Label							("TradeScene")]
	[TextResourceKey		("COMMON_MENU_TRADE")]
	Trade,

	/// <summary>
	/// Kind is last with value 33, equal to the number of members before it, MenuKind included.
	/// </summary>
	Kind,
}
