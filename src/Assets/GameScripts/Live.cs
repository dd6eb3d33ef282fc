/*
 * Polls the public newLiveMessage field every two seconds, starting after three, and shows the
 * message when it is non-empty and differs from the one already shown. A message is 'url|text',
 * with literal backslash-n sequences turned into line breaks, and LiveURL opens the stored url.
 */
using UnityEngine;

public class Live : MonoBehaviour
{
    [SerializeField]
    private UILabel liveMesssage;
    private string liveURL;
    private string nowLiveMessage;

    public string newLiveMessage = string.Empty;

    // Use this for initialization
    private void Awake()
    {
        InvokeRepeating("CheckNewLiveMessage", 3.0f, 2.0f);//設定重複週期執行
        liveMesssage.gameObject.SetActive(false);
    }

    private void CheckNewLiveMessage()
    {
        if(newLiveMessage != string.Empty && newLiveMessage != nowLiveMessage)
        {
            nowLiveMessage = newLiveMessage;
            SetLiveMessage(nowLiveMessage);
        }
    }

    public void SetLiveMessage(string messsage)
    {
        liveMesssage.gameObject.SetActive(true);

        // A message without '|' splits into one element, so reading index 1 throws.
        string[] message = messsage.Split('|');
        liveURL = message[0];
        liveMesssage.text = message[1].Replace("\\n", "\n");
    }

    public void LiveURL()
    {
        Application.OpenURL(liveURL);
    }
}
