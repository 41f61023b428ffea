/*
 * Item effect codes with explicit values in spaced bands, so members can be reordered or added
 * without shifting existing numbers.
 */
using UnityEngine;

public enum ItemEffectId
{
	None					= 0,
	CurrencyPoint			= 1,
	TeamPoint				= 2,
	QuestPoint				= 3,
	LegendPoint				= 4,

	IncreaseMatchPoint		= 20,
	IncreaseTrainingPoint	= 21,
	IncreaseStamina			= 22,
	FriendMatchLetter		= 23,

	PreTicket				= 30,
	DraftTicket				= 31,

	Breakthrough 			= 40,

	PlayerCapacity 			= 50,
	PlayerExpUp				= 60,
	PlayerLevelUp			= 70,

	RaidTeamPowerUp			= 80,

	GachaTicket				= 100,
	ShoesGachaTicket		= 101,
	ArenaGachaTicket		= 102,

    UniqueBreakthrough		= 10000,
	
}
