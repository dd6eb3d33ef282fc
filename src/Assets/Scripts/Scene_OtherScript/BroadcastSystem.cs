/*
 * Shows on-screen broadcast lines as a stack of labels. Each added message is either plain text or
 * a combat death line that CombineContent builds from the cause and the two IDs. It is
 * instantiated under a root, tracked in messageList, and the stack is then relaid so the newest
 * sits at the bottom. Entries whose labels were destroyed elsewhere are dropped before each add,
 * and Reset destroys every remaining label.
 */
using UnityEngine;
using System.Collections;

public class BroadcastSystem : MonoBehaviour
{
    [SerializeField]
    private UILabel broadcastMessage_Prefab;
    private GameManager gameManager;
    [SerializeField]
    private Transform broadcastMessageRoot;

    private ArrayList messageList = new ArrayList();
    void Start()
    {
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }
    public void Welcome()
    {
    }
    private void Welcome1()
    {
        if (Localization.language == "简体中文")
            AddNewBroadcastMessage("游戏目标：拾取武器，逃避毒气，成为最后一个幸存者");
        else
            AddNewBroadcastMessage("Goal: Pickup Arms, away from Gas, Become the last Survivor");
    }
    //这个广播系统只管玩家战斗相关的处理
    public void AddNewBroadcastMessage(DeathCauses deathCauses, string attackerID, string deadID)
    {
        // Dropping destroyed labels first keeps the layout pass from touching dead objects.
        ClearNull();
        //记录此次添加，用于加在下方
        messageList.Add(InstanitateBroadcastMessage(CombineContent(deathCauses, attackerID, deadID)));

        SetBroadcastMessagePosition();
    }
    /// <summary>
    /// 添加普通广播，用于提示玩家发生的事件
    /// </summary>
    public void AddNewBroadcastMessage(string message)
    {
        // Used for plain event notices such as the bombing warning, which picks its text by
        // language before calling.
        ClearNull();
        //记录此次添加，用于加在下方
        messageList.Add(InstanitateBroadcastMessage(message));

        SetBroadcastMessagePosition();
    }
    private Transform InstanitateBroadcastMessage(string message)
    {
        UILabel tempMessage = Instantiate(broadcastMessage_Prefab);
        tempMessage.text = message;
        // Toggling off and then on makes sure the copy ends up active with its enable logic run.
        tempMessage.gameObject.SetActive(false);
        tempMessage.gameObject.SetActive(true);
        tempMessage.transform.parent = broadcastMessageRoot;
        // Scale is reset to one because assigning parent keeps world scale, which would otherwise
        // carry the root's scale into the label.
        tempMessage.transform.localScale = Vector3.one;

        return tempMessage.transform;
    }
    private void ClearNull()
    {
        if (messageList.Count > 0)
        {
            // Walks backwards so RemoveAt does not shift entries not yet checked.
            for (int i = messageList.Count - 1; i >= 0; i--)
            {
                Transform tempTransform = messageList[i] as Transform;
                // A destroyed Unity object compares equal to null here, so labels removed
                // elsewhere, such as by BroadcastMessage.DestroyMessage, drop out of the list.
                if (tempTransform == null)
                {
                    messageList.RemoveAt(i);
                }
            }
        }
    }
    private void ClearAll()
    {
        if (messageList.Count > 0)
        {
            for (int i = messageList.Count - 1; i >= 0; i--)
            {
                Transform tempTransform = messageList[i] as Transform;
                if (tempTransform)
                {
                    Destroy(tempTransform.gameObject);
                }
                // Every entry is removed, live or not, leaving the list empty.
                messageList.RemoveAt(i);
            }
        }
    }
    private void SetBroadcastMessagePosition()
    {
        if (messageList.Count > 0)
        {
            int row = 0;
            // The newest entry, last in the list, goes to row 0 and each older one sits 40 units
            // higher: with three messages the oldest is at y 80.
            for (int i = messageList.Count - 1; i >= 0; i--)
            {
                Transform message = messageList[i] as Transform;
                message.localPosition = new Vector3(0, row * 40, 0);
                row++;
            }
        }
    }
    public void Reset()
    {
        ClearAll();
    }
    private string CombineContent(DeathCauses deathCauses, string attackerID, string deadID)
    {
        // Chinese text is used only when the language is exactly 简体中文, and any other value gets
        // English. Causes not listed return an empty string, which still creates a blank label.
        switch (deathCauses)
        {
            case DeathCauses.Disconnect:
                return (Localization.language == "简体中文") ? "一名幸存者被神秘力量带走了" : "A survivor was taken away by a mysterious force";
            case DeathCauses.Drowned:
                return (Localization.language == "简体中文") ? deadID + " 溺水了" : deadID + " drowned";
            case DeathCauses.FellDown:
                return (Localization.language == "简体中文") ? deadID + " 被击败了" : deadID + " was defeated";
            case DeathCauses.Pistol:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用手枪击败了" : deadID + " was defeated by " + attackerID + " with a Pistol";
            case DeathCauses.AK47:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用AK47击败了" : deadID + " was defeated by " + attackerID + " with an AK47";
            case DeathCauses.GatlingGun:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用加特林击败了" : deadID + " was defeated by " + attackerID + " with a Gatling Gun";
            case DeathCauses.Shotgun:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用霰弹枪击败了" : deadID + " was defeated by " + attackerID + " with a Shotgun";
            case DeathCauses.RPG:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用火箭弹炸飞了" : deadID + " was blown away by " + attackerID + " with a rocket";
            case DeathCauses.SniperRifle:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用狙击步枪击败了" : deadID + " was defeated by " + attackerID + " with a Sniper Rifle";
            case DeathCauses.Grenade:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用手榴弹炸死了" : deadID + " was killed by " + attackerID + " with a Grenade";
            case DeathCauses.Poison:
                return (Localization.language == "简体中文") ? deadID + " 被 " + attackerID + " 用水银子弹毒倒了" : deadID + " was poisoned by " + attackerID + " with mercury bullets";
            case DeathCauses.PoisonGas:
                return (Localization.language == "简体中文") ? deadID + " 被毒雾毒倒了" : deadID + " was poisoned by the Gas";
            default:
                return string.Empty;
        }
    }
}
