/*
 * Shows or hides the turbo button from the player car's speed and starts turbo from a click or the
 * Q key. Two 0.1 s repeating invokes start in Awake: one looks for the object tagged Player until
 * a SimpleCarController is cached, the other checks speed. isTurboing keeps StartTurbo and
 * StopTurbo from repeating, and isShow limits SetActive calls to real changes.
 */
using UnityEngine;

public class TurboButton : MonoBehaviour
{
    private SimpleCarController mySimpleCarController;
    private bool isTurboing;


    private bool isShow = true;
    // Use this for initialization
    void Awake()
    {
        InvokeRepeating("FindPlayer", 0f, 0.1f);
        InvokeRepeating("CheckCurrentSpeed", 0f, 0.1f);
    }

    void FindPlayer()
    {
        if (!mySimpleCarController)
        {
            GameObject go = GameObject.FindWithTag("Player");
            if (go)
            {
                mySimpleCarController = go.GetComponent<SimpleCarController>();

            }
        }
    }

    void CheckCurrentSpeed()
    {
        if (mySimpleCarController)
        {
            // Above 58 the button hides and turbo stops; below 40 it comes back only while turbo
            // is off; between 40 and 58 nothing changes, so the button doesn't toggle back and
            // forth at one threshold.
            if (mySimpleCarController.CurrentSpeed > 58)
            {
                HideButton();
                StopTurbo();
            }
            else if (mySimpleCarController.CurrentSpeed < 40 && !isTurboing)
            {
                ShowButton();
            }
        }
    }

    void ShowButton()
    {
        if (!isShow)
        {
            isShow = true;
            gameObject.SetActive(true);
           
        }
    }

    void HideButton()
    {
        if (isShow)
        {
            isShow = false;
            gameObject.SetActive(false);

        }
    }

    public void StartTurbo()
    {
        if (mySimpleCarController && !isTurboing) 
        {
            isTurboing = true;
            mySimpleCarController.StartTurbo();
            // Starting turbo hides the button; it returns when speed drops below 40 after turbo
            // has stopped, or through Active.
            HideButton();
        }
    }

    public void StopTurbo()
    {
        if (mySimpleCarController && isTurboing)
        {
            isTurboing = false;
            mySimpleCarController.StopTurbo();
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // Q only starts turbo while the button counts as shown.
        if(isShow)
        {
            if(Input.GetKeyDown(KeyCode.Q))
            {
                StartTurbo();
            }
            else if(Input.GetKeyUp(KeyCode.Q))
            {
            }
        }
	}

    public void Active()
    {
        ShowButton();
        // Clears isTurboing without calling the car's StopTurbo.
        isTurboing = false;
    }
}
