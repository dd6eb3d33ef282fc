/*
 * Holds prefab references for weapons and pickup items and creates copies of them on request.
 * GetWeapon maps a GameItemName to a weapon prefab. GetVirtualItems finds a pickup by name in
 * virtualGameItems. The random helpers pick pickups by fixed index ranges of that array, so its
 * order and a length of at least 26 are part of the contract.
 */
using UnityEngine;

public class WeaponsAndItemsDepot : Photon.PunBehaviour {
    public GameObject heartItem;
    public GameObject shotgunItem;
    public GameObject machineGunItem;
    public GameObject rpgItem;
    public GameObject grenadeItem;
    public GameObject ak47Item;
    public GameObject sniperRifleItem;
    public GameItem[] virtualGameItems;
    public GameItem[] realGameItems;

    public GameObject pistolWeapon;
    public GameObject shotgunWeapon;
    public GameObject machineGunWeapon;
    public GameObject rpgWeapon;
    public GameObject grenadeWeapon;
    public GameObject ak47Weapon;
    public GameObject sniperRifleWeapon;

    public GameObject GetWeapon(GameItemName gameBackpackItem, Vector3 position, Quaternion rotation)
    {
        // Returns a fresh copy of the matching weapon prefab, or null for any other item name,
        // such as TankGun.
        switch (gameBackpackItem)
        {
            case GameItemName.Pistol:
                return Instantiate(pistolWeapon);
            case GameItemName.Shotgun:
                return Instantiate(shotgunWeapon);
            case GameItemName.GatlingGun:
                return Instantiate(machineGunWeapon);
            case GameItemName.RPG:
                return Instantiate(rpgWeapon);
            case GameItemName.Grenade:
                return Instantiate(grenadeWeapon);
            case GameItemName.AK47:
                return Instantiate(ak47Weapon);
            case GameItemName.SniperRifle:
                return Instantiate(sniperRifleWeapon);
            default:
                return null;
        }
    }
    public GameObject GetVirtualItems(GameItemName gameBackpackItem, Vector3 position, Quaternion rotation)
    {
        // The first entry whose gameItemName matches wins; the method returns null when none does.
        for (int i = 0; i < virtualGameItems.Length; i++)
        {
            if (virtualGameItems[i].gameItemName == gameBackpackItem)
            {
                return Instantiate(virtualGameItems[i], position, rotation).gameObject;
            }
        }
        return null;
    }
    public GameObject GetVirtualItems_NetworkInstantiate(GameItemName gameBackpackItem, Vector3 position, Quaternion rotation)
    {
        // The enum name doubles as the prefab name Photon instantiates, so a prefab with exactly
        // that name must exist; the group is 0.
        return PhotonNetwork.Instantiate(gameBackpackItem.ToString(), position, rotation, 0);
    }
    public GameObject GetRandomVirtualItems(Vector3 position, Quaternion rotation)
    {
        // Two-stage roll, where integer Random.Range excludes its maximum. A roll of 0–19 (20%)
        // picks index 0–2. A roll of 20–79 (60%) rolls again and picks index 7 on 0–19, otherwise
        // 3–6. A roll of 80–99 (20%) picks 9–25. Index 7 comes out 0.6 × 0.2 = 12% of the time
        // overall.
        int probability = Random.Range(0, 100);
        if(probability < 20)
        {
            return Instantiate(virtualGameItems[Random.Range(0,3)].gameObject, position, rotation);
        }
        else if (probability < 80)
        {
            probability = Random.Range(0, 100);
            if (probability < 20)
            {
                return Instantiate(virtualGameItems[7].gameObject, position, rotation);
            }
            return Instantiate(virtualGameItems[Random.Range(3, 7)].gameObject, position, rotation);
        }
        else if (probability < 100)
        {
            return Instantiate(virtualGameItems[Random.Range(9, 26)].gameObject, position, rotation);
        }
        // Not reached, since the first roll is always below 100.
        return null;
    }
    public GameObject GetRandomWeaponVirtualItems(Vector3 position, Quaternion rotation)
    {
        // Picks uniformly from indices 3 to 7.
        return Instantiate(virtualGameItems[Random.Range(3, 8)].gameObject, position, rotation);
    }
    public GameObject GetRandomMedicalVirtualItems(Vector3 position, Quaternion rotation)
    {
        return Instantiate(virtualGameItems[Random.Range(0, 3)].gameObject, position, rotation);
    }
    public GameObject GetRandomEquipmentVirtualItems(Vector3 position, Quaternion rotation)
    {
        // Picks uniformly from indices 9 to 25.
        return Instantiate(virtualGameItems[Random.Range(9, 26)].gameObject, position, rotation);
    }
    public GameObject GetRandomAirDropEquipmentVirtualItems(Vector3 position, Quaternion rotation)
    {
        // Picks from 15 to 25, the upper part of the range GetRandomEquipmentVirtualItems uses.
        return Instantiate(virtualGameItems[Random.Range(15, 26)].gameObject, position, rotation);
    }
}
