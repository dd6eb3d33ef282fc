/*
 * Holds a character's combat and movement stats as obscured integers, along with a list of stacked
 * skill effects. AddProperty and RemoveProperty change the stats. Max HP and current HP are scaled
 * by the same factor, so the HP ratio is kept. Skills stack by type: a new amount of an existing
 * type is summed into its entry, and the entry is dropped when a Poison or Ice value sums back to
 * exactly zero. For the locally owned character, Awake starts the anti-cheat detector, and its
 * callback leaves the room at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class HumanProperty : MonoBehaviour
{
    private Human human;
    private GameCamera gameCamera;
    private bool isCheating;

    /// <summary>
    /// Percent fields use 100 as the base value. ObscuredInt converts implicitly to and from int,
    /// so the arithmetic below reads and writes through it.
    /// </summary>
    public ObscuredInt maxHp = 100, nowHp = 100, fellDownMaxHp = 60, fellDownNowHp = 60;
    public ObscuredInt weaponAtkPercent = 100, weaponReloadSpeedPercent = 100, weaponAccuracyPercent = 0, critPercent = 5, critDamagePercent = 120;
    public ObscuredInt defensePercent = 0;
    public ObscuredInt moveSpeedPercent = 100, moveSpeedPercent_Extra = 0, viewPercent = 100, hitRatePercent = 0;
    public List<SkillProprety> skillPropreties = new List<SkillProprety>();

    private void Awake()
    {
        human = GetComponent<Human>();
        // Awake needs an object tagged "GameCamera" that has a GameCamera component. Without one,
        // FindWithTag returns null and the GetComponent call throws.
        gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();

        if (human.isMine)
        {
            ObscuredCheatingDetector.StartDetection(OnCheaterDetected);
        }
    }

    private void OnCheaterDetected()
    {
        // The isCheating flag makes LeaveRoom run only once, even if the detector reports several
        // times.
        if (human.isMine && !isCheating)
        {
            isCheating = true;
            human.gameManager.LeaveRoom();
        }
    }

    public void UnityUpdate()
    {
        for (int i = 0; i < skillPropreties.Count; i++)
        {
            if (!skillPropreties[i].isActiveSkill)
            {
                CheckPassiveSkill(i);
            }
        }
    }

    public void AddProperty(int _maxHp, int _weaponAtkPercent, int _weaponReloadSpeedPercent, int _weaponAccuracyPercent, int _critPercent, int _critDamagePercent, int _defensePercent, int _moveSpeedPercent, int _viewPercent, int _hitRatePercent)
    {
        // Max HP and current HP scale by the same ratio. For example, maxHp 100, nowHp 60 and
        // _maxHp 20 give a ratio of 1.2, so the new values are maxHp 120 and nowHp 72.
        float value = (maxHp + _maxHp) / (float)maxHp;
        maxHp = Mathf.RoundToInt(maxHp * value);
        nowHp = Mathf.RoundToInt(nowHp * value);

        weaponAtkPercent += _weaponAtkPercent;
        weaponReloadSpeedPercent += _weaponReloadSpeedPercent;
        weaponAccuracyPercent += _weaponAccuracyPercent;
        critPercent += _critPercent;
        critDamagePercent += _critDamagePercent;
        defensePercent += _defensePercent;
        // moveSpeedPercent is rebuilt from 100 each call, not added to. Only the latest
        // _moveSpeedPercent counts, plus the current extra. For example, 10 with extra 20 gives
        // 130.
        moveSpeedPercent = 100 + _moveSpeedPercent + moveSpeedPercent_Extra;
        viewPercent += _viewPercent;
        hitRatePercent += _hitRatePercent;
    }

    public void RemoveProperty(int _maxHp, int _weaponAtkPercent, int _weaponReloadSpeedPercent, int _weaponAccuracyPercent, int _critPercent, int _critDamagePercent, int _defensePercent, int _moveSpeedPercent, int _viewPercent, int _hitRatePercent)
    {
        // Scaling down mirrors AddProperty. For example, maxHp 120, nowHp 72 and _maxHp 20 give a
        // ratio of 100/120, so the values return to maxHp 100 and nowHp 60. Rounding can still
        // move nowHp by one in other cases.
        float value = (maxHp - _maxHp) / (float)maxHp;
        maxHp = Mathf.RoundToInt(maxHp * value);
        nowHp = Mathf.RoundToInt(nowHp * value);

        weaponAtkPercent -= _weaponAtkPercent;
        weaponReloadSpeedPercent -= _weaponReloadSpeedPercent;
        weaponAccuracyPercent -= _weaponAccuracyPercent;
        critPercent -= _critPercent;
        critDamagePercent -= _critDamagePercent;
        defensePercent -= _defensePercent;
        // This uses the same formula as AddProperty, so the argument becomes the new move-speed
        // bonus rather than being subtracted.
        moveSpeedPercent = 100 + _moveSpeedPercent + moveSpeedPercent_Extra;
        viewPercent -= _viewPercent;
        hitRatePercent -= _hitRatePercent;
    }

    public void AddMoveSpeedExtra(int _moveSpeedPercent_Extra)
    {
        // The stored extra is replaced, not summed, but the new extra is still added on top of the
        // current moveSpeedPercent. For example, 110 with extra 15 gives 125.
        moveSpeedPercent_Extra = _moveSpeedPercent_Extra;
        moveSpeedPercent += moveSpeedPercent_Extra;
    }

    public void RemoveMoveSpeedExtra(int _moveSpeedPercent_Extra)
    {
        moveSpeedPercent_Extra = 0;
        // The argument is subtracted, not the stored extra, so callers must pass the same value
        // they gave to AddMoveSpeedExtra.
        moveSpeedPercent -= _moveSpeedPercent_Extra;
    }

    public void AddSkill(SkillProprety _skillProprety)
    {
        if (_skillProprety.skillType == SkillType.Null)
        {
            return;
        }

        for (int i = 0; i < skillPropreties.Count; i++)
        {
            if (skillPropreties[i].skillType == _skillProprety.skillType)
            {
                SuperpositionSkillProperty(i, _skillProprety, true);
                return;
            }
        }
        // The new entry carries only the skill type. The incoming values are then added into it by
        // the shared stacking code.
        skillPropreties.Add(new SkillProprety { skillType = _skillProprety.skillType });
        SuperpositionSkillProperty(skillPropreties.Count - 1, _skillProprety, true);
    }

    public void RemoveSkill(SkillProprety _skillProprety)
    {
        for (int i = 0; i < skillPropreties.Count; i++)
        {
            if (_skillProprety.skillType != SkillType.Null && skillPropreties[i].skillType == _skillProprety.skillType)
            {
                SuperpositionSkillProperty(i, _skillProprety, false);
                return;
            }
        }
    }

    private void SuperpositionSkillProperty(int skillPropretyIndex, SkillProprety _skillProprety, bool isAdd)
    {
        // The sign of addValue decides between stacking and unstacking. For example, adding Poison
        // damage 5 twice gives 10. Removing one of them gives 5, and removing the other gives 0,
        // which deletes the entry.
        int addValue = isAdd ? 1 : -1;
        switch (_skillProprety.skillType)
        {
            case SkillType.Poison:

                skillPropreties[skillPropretyIndex].damage += _skillProprety.damage * addValue;

                // An entry is removed only when its value is exactly zero. A value that goes below
                // zero stays in the list.
                if (skillPropreties[skillPropretyIndex].damage == 0)
                {
                    skillPropreties.RemoveAt(skillPropretyIndex);
                }

                break;
            case SkillType.Ice:

                skillPropreties[skillPropretyIndex].slowDonwPercent += _skillProprety.slowDonwPercent * addValue;

                if (skillPropreties[skillPropretyIndex].slowDonwPercent == 0)
                {
                    skillPropreties.RemoveAt(skillPropretyIndex);
                }

                break;
        }
    }

    private void CheckPassiveSkill(int skillIndex)
    {

    }

    /// <summary>
    /// Returns the stored value of the first entry with a matching type. It returns 0 when the type
    /// is absent, and also for any type other than Poison or Ice.
    /// </summary>
    public int GetSkillTypeValue(SkillType _skillType)
    {
        for (int i = 0; i < skillPropreties.Count; i++)
        {
            if (_skillType == skillPropreties[i].skillType)
            {
                switch (_skillType)
                {
                    case SkillType.Poison:

                        return skillPropreties[i].damage;
                    case SkillType.Ice:

                        return skillPropreties[i].slowDonwPercent;
                }
            }
        }

        return 0;
    }
}
