/*
 * Tracks the local team's Human objects in join order, gives each of the first four a fixed color
 * for text and the minimap, and moves a shared cursor forwards or backwards through them. Color
 * entries are only added in Login and never removed, while humanList loses entries on Logout, so
 * the two lists can differ. Lookups by ID use the color list; the death check and cycling use
 * humanList.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HumanIdNameColor
{
    /// <summary>
    /// color holds a bracketed RRGGBBAA hex tag such as "[FFCE00FF]".
    /// </summary>
    public string id, name, color;
    public HumanIdNameColor(string _id, string _name, string _color)
    {
        id = _id;
        name = _name;
        color = _color;
    }
}

public class TeammateManager : MonoBehaviour
{
    private int index = 0;
    private List<Human> humanList = new List<Human>();
    private List<HumanIdNameColor> humanIdNameColorList = new List<HumanIdNameColor>();

    public void Login(Human human)
    {
        humanList.Add(human);

        // The switch uses Count after adding, so the first login gets white, the second
        // "[FFCE00FF]" (255, 206, 0), the third blue, the fourth orange; each hex tag and minimap
        // Color encode the same RGB. A fifth login joins humanList but gets no color entry and no
        // minimap color.
        switch (humanList.Count)
        {
            case 1:
                humanIdNameColorList.Add(new HumanIdNameColor(human.id, human.playerName, "[FFFFFFFF]"));
                human.miniMap_Sign_Player.GetComponent<MiniMap_Sign>().SetColor(new Color(255/255f, 255/255f, 255/255f));
                break;
            case 2:
                humanIdNameColorList.Add(new HumanIdNameColor(human.id, human.playerName, "[FFCE00FF]"));
                human.miniMap_Sign_Player.GetComponent<MiniMap_Sign>().SetColor(new Color(255 / 255f, 206 / 255f, 0 / 255f));
                break;
            case 3:
                humanIdNameColorList.Add(new HumanIdNameColor(human.id, human.playerName, "[00B3FFFF]"));
                human.miniMap_Sign_Player.GetComponent<MiniMap_Sign>().SetColor(new Color(0 / 255f, 179 / 255f, 255 / 255f));
                break;
            case 4:
                humanIdNameColorList.Add(new HumanIdNameColor(human.id, human.playerName, "[FF5A00FF]"));
                human.miniMap_Sign_Player.GetComponent<MiniMap_Sign>().SetColor(new Color(255 / 255f, 90 / 255f, 0 / 255f));
                break;
                

        }
    }

    public void Logout(Human human)
    {
        // Only humanList shrinks; the color entry stays, so FindHumanIdNameColorByID and
        // IsMyTeammate still answer for a logged-out ID.
        humanList.Remove(human);
    }

    public HumanIdNameColor FindHumanIdNameColorByID(string id)
    {
        for (int i = 0; i < humanIdNameColorList.Count; i++)
        {
            if (humanIdNameColorList[i] != null && humanIdNameColorList[i].id == id)
            {
                return humanIdNameColorList[i];
            }
        }
        return null;
    }

    public bool IsMyTeammate(string id)
    {
        for (int i = 0; i < humanIdNameColorList.Count; i++)
        {
            if (humanIdNameColorList[i] != null && humanIdNameColorList[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True for an empty list or when every entry compares equal to null; one live Human makes it
    /// false.
    /// </summary>
    public bool TeammateAllDeath()
    {
        for (int i = 0; i < humanList.Count; i++)
        {
            if (humanList[i] != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the Human at the shared index and then advances it. Null slots are skipped at the
    /// cost of one retry each; running past the end wraps to 0 without costing one, so an all-null
    /// list ends after retryCount slots. Example: [A, null, B], index 1, retryCount 3: slot 1 is
    /// null, so index 2 and retry 2, returns B and leaves index 3; the next call wraps to 0 and
    /// returns A.
    /// </summary>
    public Human GetNextTeammate(int retryCount)
    {
        if (retryCount == 0 || humanList.Count == 0)
            return null;

        if (index < humanList.Count)
        {
            if (humanList[index] == null)
            {
                index++;
                retryCount--;
                return GetNextTeammate(retryCount);
            }
            return humanList[index++];
        }
            
        else
        {
            index = 0;
            return GetNextTeammate(retryCount);
        }
    }

    /// <summary>
    /// Mirror of GetNextTeammate going backwards: returns the slot at index and then decrements,
    /// wrapping to the last slot when the index falls below 0 or past the end. The index is shared
    /// with GetNextTeammate, so each direction starts from wherever the other left it.
    /// </summary>
    public Human GetPreviousTeammate(int retryCount)
    {
        if (retryCount == 0 || humanList.Count == 0)
            return null;

        if (index >= 0 && index < humanList.Count)
        {
            if (humanList[index] == null)
            {
                index--;
                retryCount--;
                return GetPreviousTeammate(retryCount);
            }
            return humanList[index--];
        }
        else
        {
            index = humanList.Count - 1;
            return GetPreviousTeammate(retryCount);
        }

    }
}
