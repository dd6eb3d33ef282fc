/*
 * A spawn point that asks WeaponsAndItemsDepot for a random item at its own position and rotation,
 * initializes it with the camera and returns it.
 */
using System;
using UnityEngine;
public class RandomItemsCreatePoint : MonoBehaviour {
    public bool hasItem;
    private bool wasInitialized;
    /// <summary>
    /// 生成物品
    /// </summary>
    public GameItem InstantiateItem(int photonViewID,GameCamera gameCamera) {
        wasInitialized = true;
        // Random.Range with int bounds returns 0 to 99, so the test below always passes: an item
        // is always created, hasItem becomes true and null is never returned, while one random
        // value is still consumed.
        int random = UnityEngine.Random.Range(0, 100);
        //使用100%概率
        if (random < 100) {
            //随机产生物品
            GameItem gameItem = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().GetRandomVirtualItems(transform.position, transform.rotation).GetComponent<GameItem>();
            gameItem.Initialized(gameCamera);
            hasItem = true;
            return gameItem;
        } else {
            hasItem = false;
            return null;
        }
    }
    /// <summary>
    /// Same steps as the overload above, without a view ID.
    /// </summary>
    public GameItem InstantiateItem(GameCamera gameCamera) {
        wasInitialized = true;
        int random = UnityEngine.Random.Range(0, 100);
        //使用100%概率
        if (random < 100) {
            //随机产生物品
            GameItem gameItem = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().GetRandomVirtualItems(transform.position, transform.rotation).GetComponent<GameItem>();
            gameItem.Initialized(gameCamera);
            hasItem = true;
            return gameItem;
        } else {
            hasItem = false;
            return null;
        }
    }
}
