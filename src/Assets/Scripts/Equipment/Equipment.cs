/*
 * Holds the stat bonuses and the optional skill that an equipment item grants. SkillProprety
 * groups the skill data. SetEquipmentProperty overwrites every field of an Equipment from plain
 * integers and a boolean, casting the integer codes to GameItemName and SkillType.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity show and save it as a nested field of Equipment.
/// </summary>
[System.Serializable]
public class SkillProprety {
	// 指出此技能是否為主動技能
	public		bool					isActiveSkill			= false;
	// 指出主動技能屬於哪一種類型
	public		SkillType				skillType				= SkillType.None;
	// 當類型為攻擊技能 damage 為強制攻擊
	public		int						damage					= 0;
	// 當類型為緩速技能 slowDonwPercent 為緩速百分比
	public		int						slowDonwPercent			= 0;
	// 當類型為緩速技能時 設定緩速時間
	public		float					lastTime				= 0f;

	// 此設定區域為技能管理 (index為當前編號)
	public		int						index					= 0;
}

public class Equipment : MonoBehaviour {
	// 背包物件
	public	GameItemName				gameItemName					=	GameItemName.None;
	// 該裝備提供的共通屬性
	public	int							base_hp							=	0;
	public	int							base_weaponAtkPercent			=	0;
	public	int							base_weaponReloadSpeedPercent	=	0;
	public	int							base_weaponAccuracyPercent		=	0;
	public	int							base_crit						=	0;
	public	int							base_critDamage					=	0;
	public	int							base_defensePercent				=	0;
	public	int							base_moveSpeedPercent			=	0;
	public	int							base_viewPercent				=	0;
	public	int							base_hitRatePercent				=	0;
	// 該裝備提供的技能屬性
	public	SkillProprety				skillProprety					=	new SkillProprety();

	public void Initialized() {

	}

	// 當拿起來的時候才初始化屬性
	public void SetEquipmentProperty(int _gameItemName, int _base_hp, int _base_weaponAtkPercent, int _base_weaponReloadSpeedPercent, int _base_weaponAccuracyPercent, int _base_crit, int _base_critDamage, int _base_defensePercent, int _base_moveSpeedPercent, int _base_viewPercent, int _base_hitRatePercent, int _skillType,
		bool _isActiveSkill, int _damage, int _slowDonwPercent) {
		// 裝備物件類型
		gameItemName							=	(GameItemName)_gameItemName;
		// 一般屬性
		base_hp									=	_base_hp;
		base_weaponAtkPercent					=	_base_weaponAtkPercent;
		base_weaponReloadSpeedPercent			=	_base_weaponReloadSpeedPercent;
		base_weaponAccuracyPercent				=	_base_weaponAccuracyPercent;
		base_crit								=	_base_crit;
		base_critDamage							=	_base_critDamage;
		base_defensePercent						=	_base_defensePercent;
		base_moveSpeedPercent					=	_base_moveSpeedPercent;
		base_viewPercent						=	_base_viewPercent;
		base_hitRatePercent						=	_base_hitRatePercent;
		// 技能屬性
		skillProprety							=	new SkillProprety();
		skillProprety.isActiveSkill				=	_isActiveSkill;
		// Enum casts do not check range, so an integer with no matching SkillType member is still
		// stored as that value.
		skillProprety.skillType					=	(SkillType)_skillType;
		skillProprety.damage					=	_damage;
		skillProprety.slowDonwPercent			=	_slowDonwPercent;
	}
}
