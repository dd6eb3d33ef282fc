using System;
using System.Linq;
using UnityEngine;

// The way into the big world the game itself takes (fast match, waiting room, forced start), the drop from the plane,
// walking by the joystick and other players on the stand-in server: shared by the items, shooting and knock-down tests.
public abstract class BigWorldTest : GameTest
{
    // Fast match into the waiting room, the named players join, forced start into "BigWorld", then the jump and landing.
    protected static Human EnterBigWorld(params string[] others)
    {
        Load("MainMenu");
        Wait(5);
        Find<GameMainMenu>().FastMatch_OnePlayerPerTeamMode_Single();
        Wait(3);
        // The dictionary is static and shared by every test, so names left from an earlier test
        // would point at players of another room.
        players.Clear();
        foreach (string name in others)
        {
            players[name] = PhotonServer.AddPlayer(name);
            PhotonServer.JoinRoom(players[name], PhotonNetwork.room.Name);
        }
        Find<GameStartCountdown>().ForceStart();
        Wait(8);
        Airplane plane = Find<Airplane>();
        // Polls every half second, at most 200 times (100 s), until the plane is at least 300
        // inside the 4000-by-4000 map, so the jump lands on the map.
        for (int i = 0; i < 200 && !Inside(plane.transform.position, 300); i++) Wait(0.5f);
        Find<GameItemButtonCenter>().Parachuting();
        Wait(32);
        return Me;
    }

    /// <summary>
    /// True when p lies more than margin inside the square 0..4000 on x and z; with margin 300 it
    /// accepts 300 &lt; x &lt; 3700.
    /// </summary>
    static bool Inside(Vector3 p, float margin) { return p.x > margin && p.x < 4000 - margin && p.z > margin && p.z < 4000 - margin; }

    /// <summary>
    /// First throws when this client has no human yet.
    /// </summary>
    protected static Human Me { get { return UnityEngine.Object.FindObjectsOfType<Human>().First(h => h.isMine); } }

    /// <summary>
    /// Filled by EnterBigWorld, read by Player; a name not joined there throws
    /// KeyNotFoundException.
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<string, PhotonPlayer> players = new System.Collections.Generic.Dictionary<string, PhotonPlayer>();

    protected static PhotonPlayer Player(string name) { return players[name]; }

    // Another player's human standing at a position, with its ID, team and name, as its owner's RPCs set them.
    protected static Human Other(string name, string teamID, Vector3 position)
    {
        PhotonPlayer p = Player(name);
        int view = PhotonServer.Instantiate(p, "Human", position, Quaternion.identity);
        // The ID is 20000 plus the player's number, so player 3 gets "20003".
        string id = (20000 + p.ID).ToString();
        PhotonServer.RPC(p, view, "SetIDAndName", id, teamID, name);
        PhotonServer.RPC(p, view, "FindMyTeam", teamID);
        PhotonServer.RPC(p, view, "RPCParachuting", id, position);
        PhotonServer.RPC(p, view, "Ground");
        // Its owner's app is in the background (BackgroundManager): the shooter, not its owner, judges the damage to it.
        PhotonServer.RPC(p, view, "SetSelfJudgmentDamage", false);
        Wait(0.2f);
        return PhotonView.Find(view).GetComponent<Human>();
    }

    // Walks by the joystick (a touch near the screen's centre, dragged the way to go) to a point on the ground.
    protected static void Walk(Vector3 to)
    {
        Human me = Me;
        Vector3 w = to - me.transform.position;
        w.y = 0;
        // Speed in units per second: 8 scaled by the percent, which is cut to an int first; 100
        // gives 8, 125 gives 10.
        float distance = w.magnitude, speed = 8 * (int)me.humanProperty.moveSpeedPercent * 0.01f;
        // The target must differ from the position on x or z; at distance 0 this divides by zero
        // and the drag becomes NaN.
        w /= distance;
        // The control turns the joystick's direction by -45 degrees; drag it by +45 degrees.
        Vector2 drag = new Vector2(w.x - w.z, w.x + w.z) * 0.7071f * 100;
        Vector2 start = new Vector2(UnityEngine.Screen.width / 2 - 1, UnityEngine.Screen.height / 2 - 1);
        Touch(start, TouchPhase.Began);
        Touch(start + drag, TouchPhase.Moved);
        // The two touch frames above already moved the player, so they are taken off the walking
        // time.
        Wait(distance / speed - 2 * Time.deltaTime);
        Touch(start + drag, TouchPhase.Ended);
    }

    protected static void Touch(Vector2 position, TouchPhase phase)
    {
        Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase });
        Engine.RunFrames(1);
    }

    // The item nearest to the player, on the ground.
    protected static GameItem NearestItem()
    {
        Vector3 me = Me.transform.position;
        // First throws when no item lies on the ground.
        return UnityEngine.Object.FindObjectsOfType<GameItem>().OrderBy(g => (g.transform.position - me).sqrMagnitude).First();
    }

    // Another player throws an item down at a position (its human's request to the master client, which places it).
    protected static GameItem Drop(Human other, GameItemName item, int count, Vector3 position)
    {
        PhotonServer.RPC(other.photonView.owner, other.photonView.viewID, "InstantiateItem_MasterClient", (int)item, count, position);
        Wait(0.5f);
        return NearestItem();
    }

    // Whether the backpack holds that kind (a weapon slot, a heal count or an equipment).
    protected static bool Holds(Human me, GameItemName item)
    {
        Backpack pack = me.backpack;
        // A heal counts only while its count is above zero; an empty equipment slot is null.
        return pack.gameBackpackItemInfos_Weapon.Any(i => i.gameItemName == item)
            || pack.gameBackpackItemInfos_Heal.Any(i => i.gameItemName == item && i.itemCountOrAmmo > 0)
            || pack.equipments.Any(e => e != null && e.gameItemName == item);
    }
}
