/*
 * Fills the skill call-out panel: trigger text, skill name and description from the text
 * databases, a name colour by rarity, and a background sprite built from owner and rarity. The own
 * and opponent setups differ only in the owner value. The camera methods move the model camera
 * onto a target and back under the spawn point.
 */
using UnityEngine;

/// <summary>
/// スキルのコール演出を再生するオブジェクトスクリプト
/// </summary>
public class SkillEffectObject : MonoBehaviour
{
	[SerializeField] private UISprite mBackGround = null;
	[SerializeField] private UILabel mSkillActionParam = null;
	[SerializeField] private UILabel mSkillName = null;
	[SerializeField] private UILabel mSkillExplain = null;
	[SerializeField] private GameObject mModelSpawn = null;
	[SerializeField] private Camera mModelCamera = null;

	/// <summary>
	/// 自分のスキルを設定
	/// </summary>
	public void SetupOwnSkill( int skillId, int skillRarityId) {
		mSkillActionParam.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "NX_SKILL_TRIGGER_MESSAGE" );
		mSkillName.text = DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( skillId );
		mSkillExplain.text = DataBase.TextDataManagerBase<DataBase.SkillDescriptions>.Change( skillId );

		SetSkillNameColor( skillRarityId );

		// Owner value padded to two digits, then rarity; owner 1 and rarity 3 would give
		// "skill01_3".
		string format = string.Format( "skill{0:D2}_{1}", (int)SkillExplainOwnerId.OWN,  skillRarityId );
		mBackGround.spriteName = format;
	}

	/// <summary>
	/// 相手のスキルを設定
	/// </summary>
	public void SetupOppSkill( int skillId, int skillRarityId) {
		mSkillActionParam.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "NX_SKILL_TRIGGER_MESSAGE" );
		mSkillName.text = DataBase.TextDataManagerBase<DataBase.SkillNames>.Change( skillId );
		mSkillExplain.text = DataBase.TextDataManagerBase<DataBase.SkillDescriptions>.Change( skillId );

		SetSkillNameColor( skillRarityId );

		string format = string.Format( "skill{0:D2}_{1}", (int)SkillExplainOwnerId.OPP,  skillRarityId );
		mBackGround.spriteName = format;
	}

	/// <summary>
	/// モデルの配置位置を返す
	/// </summary>
	public Transform GetPlayerSpawn() {
		return mModelSpawn.transform;
	}

	/// <summary>
	/// モデルのカメラを配置する
	/// </summary>
	public void DeployPlayerPosition(GameObject target)
	{
		mModelCamera.transform.parent = target.transform;
		// Places the camera 1.34 up and 1.4 forward in the target's local space.
		mModelCamera.transform.localPosition = new Vector3(0.0f, 1.34f, 1.4f);
	}

	/// <summary>
	/// モデルのカメラを元の位置に戻す
	/// </summary>
	public void ResetCameraPosition()
	{
		// Only re-parents; setting transform.parent keeps the current world position, so the
		// camera is not moved back to its earlier local offset.
		mModelCamera.transform.parent = mModelSpawn.transform;
	}

	/// <summary>
	/// Rarities other than NORMAL and SPECIAL leave the name's previous colour and gradient
	/// unchanged.
	/// </summary>
	private void SetSkillNameColor( int skillTypeId ) {
		if ( skillTypeId == (int)SkillRarityId.NORMAL ) {
			mSkillName.applyGradient = false;
			mSkillName.color = new Color(68f/255f,124f/255f,1f);
		}
		else if ( skillTypeId == (int)SkillRarityId.SPECIAL ) {
			mSkillName.applyGradient = true;
			mSkillName.gradientTop = new Color(1f,212f/255f,99f/255f);
			mSkillName.gradientBottom = Color.white;
			mSkillName.color = Color.white;
		}
	}
}
