//技能类型：Null 为无效技能（HumanProperty 不添加），None 为装备没有技能
public enum SkillType
{
	Null,
	None,
	//毒（攻击技能，damage）
	Poison,
	//冰（缓速技能，slowDonwPercent）
	Ice
}
