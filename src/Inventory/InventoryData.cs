/*
 * Holds one inventory item in a single flat record shared by shoes, sprays and medals, with Type
 * telling which fields apply. The shoe constructor copies all its fields from the network shoe
 * record, and the spray constructor copies only the spray subset. The medal and default
 * constructors set nothing but Type, so every other field keeps its default value. Ability and
 * skill names are not stored; each read looks them up from the stored ids. The condition window
 * compares EnhanceCount against the enhance-count thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataBase;

namespace Inventory
{
	[Serializable]
	public class InventoryData
	{
		public int InventoryLimit; //所持上限
		public const int INVENTORY_CATEGORY_SHOES = 1;
		public const int INVENTORY_CATEGORY_SPRAY = 2;
		public const int INVENTORY_CATEGORY_WRISTBAND = 3;
		public const int INVENTORY_CATEGORY_MEDAL = 4;
		public DataType	Type; //データタイプ
		public int RiseResultValue1;
		public int RiseResultValue2;
		public int RiseResultValue3;
		public int UserPlayerId;
		public bool CantEquip;
		public long UserShoesId;
		public int ShoesId;
		public string Name;
		public string Description;
		public int Rarity;
		public int Grade;
		public int MedalSlot;
		public int ImageID;
		public bool IsEquipPointGuard;
		public bool IsEquipShootingGuard;
		public bool IsEquipSmallForward;
		public bool IsEquipPowerForward;
		public bool IsEquipCenter;
		public int RiseType1;

		/// <summary>
		/// パラメーターに依存しているので、enum ENUM_STATUS　と同期が必要
		/// </summary>
		public string RiseAbilityName1
		{
			// The name is recomputed on every read, so a change to RiseType1 shows up at once.
			get	{	return PlayerDataUtility.AbilityParameterName( RiseType1 );	}
		}
		public int RiseInitValue1;
		public int RiseScaleValue1;
		/// <summary>
		/// This is the EnhanceCount at which the first bottom-up bonus applies. Zero means the
		/// condition window shows no such condition.
		/// </summary>
		public int RiseBottomupEnhanceCount1;
		public int RiseBottomupValue1;

		/// <summary>
		/// パラメーターに依存しているので、enum ENUM_STATUS　と同期が必要
		/// </summary>
		public string RiseAbilityName2
		{
			get	{	return PlayerDataUtility.AbilityParameterName( RiseType2 );	}
		}
		public int RiseType2;
		public int RiseInitValue2;
		public int RiseScaleValue2;
		public int RiseBottomupEnhanceCount2;
		public int RiseBottomupValue2;
		public int SkillIdInit;
		/// <summary>
		/// スキルidに依存しているので、SkillNames.txtと同期が必要
		/// </summary>
		public string SkillNameInit
		{
			get	{	return SkillNames.Change ( SkillIdInit );	}
		}
		public int SkillIdUpgrade;
		/// <summary>
		/// スキルidに依存しているので、SkillNames.txtと同期が必要
		/// </summary>
		public string SkillNameUpgrade
		{
			get	{	return SkillNames.Change ( SkillIdUpgrade );	}
		}
		/// <summary>
		/// Zero means the condition window shows no skill condition. Otherwise EnhanceCount must
		/// reach this value for the condition to count as met.
		/// </summary>
		public int SkillUpgradeEnhanceCount;
		public int EnhanceSprayId1;
		public int EnhanceSprayId2;
		public int EnhanceSprayId3;
		public int EnhancePrice;
		/// <summary>
		/// This is compared with each threshold, and reaching a threshold exactly counts as met: a
		/// count of 3 against a threshold of 3 is met.
		/// </summary>
		public int EnhanceCount;
		public long EquipPlayerId;
		public long SellPrice;
		public List<UnityEngine.Object> EquipMedals;
		[JsonNonSerialized]
		public DateTime CreatedDate;
		[JsonNonSerialized]
		public DateTime UpdatedDate;
		public int SprayId;
		public bool IsSpecial;
		public int Amount;

		/// <summary>
		/// The shoe id arrives as text. long.Parse throws if it is not a whole number within the
		/// range of long, which stops construction.
		/// </summary>
		public InventoryData(int _inventoryLimit, Network.InventoryShoesData _data, DataType _dataType)
		{
			this. InventoryLimit = _inventoryLimit;

			this.UserShoesId = long.Parse(_data.user_shoes_id);
			this.ShoesId = _data.shoes_id;
			this.Name = _data.name;
			this.Description = _data.description;
			this.Rarity = _data.rarity;
			this.Grade = _data.grade;
			this.MedalSlot = _data.medal_slot;
			this.ImageID = _data.image_id;
			this.IsEquipPointGuard = _data.is_equip_point_guard;
			this.IsEquipShootingGuard = _data.is_equip_shooting_guard;
			this.IsEquipSmallForward = _data.is_equip_small_forward;
			this.IsEquipPowerForward = _data.is_equip_power_forward;
			this.IsEquipCenter = _data.is_equip_center;
			this.RiseType1 = _data.rise_type1;
			this.RiseInitValue1 = _data.rise_init_value1;
			this.RiseScaleValue1 = _data.rise_scale_value1;
			this.RiseBottomupEnhanceCount1 = _data.rise_bottomup_enhance_count1;
			this.RiseBottomupValue1 = _data.rise_bottomup_value1;
			this.RiseType2 = _data.rise_type2;
			this.RiseInitValue2 = _data.rise_init_value2;
			this.RiseScaleValue2 = _data.rise_scale_value2;
			this.RiseBottomupEnhanceCount2 = _data.rise_bottomup_enhance_count2;
			this.RiseBottomupValue2 = _data.rise_bottomup_value2;
			this.SkillIdInit = _data.skill_id_init;
			this.SkillIdUpgrade = _data.skill_id_upgrade;
			this.SkillUpgradeEnhanceCount = _data.skill_upgrade_enhance_count;
			this.EnhanceSprayId1 = _data.enhance_spray_id1;
			this.EnhanceSprayId2 = _data.enhance_spray_id2;
			this.EnhanceSprayId3 = _data.enhance_spray_id3;
			this.EnhancePrice = _data.enhance_price;
			this.EnhanceCount = _data.enhance_count;
			this.EquipPlayerId = _data.equip_player_id;
			this.SellPrice = _data.sell_price;
			// The reference to the network record's list is stored, so both objects share one list
			// instance.
			this.EquipMedals = _data.equip_medals;
			this.CreatedDate = _data.created_date;
			this.UpdatedDate = _data.updated_date;
			this.Type = _dataType;
		}

		/// <summary>
		/// Only spray fields are set here. Shoe-only fields stay at zero, false or null.
		/// </summary>
		public InventoryData(int _inventoryLimit, Network.InventorySprayData _data, DataType _dataType)
		{
			this.InventoryLimit = _inventoryLimit; //t_inventory_limit_num

			this.SprayId = _data.spray_id;			// t_spray.spray_id
			this.IsSpecial = _data.is_special;		// t_spray.is_special
			this.Name = _data.name;					// t_spray.name
			this.Description = _data.description;	// t_spray.description
			this.Rarity = _data.rarity;				// t_spray.rarity
			this.Grade = _data.grade;				// t_spray.grade
			// icon_file carries the image id as text. A value that does not parse as an int leaves
			// ImageID at 0.
			if (!int.TryParse(_data.icon_file, out this.ImageID))
			{
				this.ImageID = 0;
			}									// t_spray.icon_file
			this.Amount = _data.amount;				// t_user_spray_list.amount
			this.SellPrice = _data.sell_price;		// t_spray.sell_price
			this.CreatedDate = _data.created_date;	// t_user_spray_list.created_date
			this.UpdatedDate = _data.updated_date;	// t_user_spray_list.updated_date
			this.Type = _dataType;					// InventoryData.DataType
		}
		/// <summary>
		/// _data is not read, so a medal item carries only its Type.
		/// </summary>
		public InventoryData
		(Network.InventoryMedalData _data,
		 DataType _dataType)
		{
			Type = _dataType;
		}

	
		/// <summary>
		/// Type None, with every other field at its default value.
		/// </summary>
		public InventoryData()
		{
			Type = DataType.None;
		}


	}
}
