/*
 * Plays the win screen as a timed sequence. OpenMenu hides everything and schedules each stage
 * with Invoke. The win label appears at 3 s, the particles at 3.175 s, the sound at 3.175 s and
 * again at 3.675 s, the money gain at 5 s, the money award and new total at 5.25 s, and the
 * buttons at 6 s. The gain label is hidden again at 10 s.
 */
using UnityEngine;

public class GameWinMenu : MonoBehaviour {

	[SerializeField] GameObject buttons;
	[SerializeField] GameObject particleCamera;

	[SerializeField] GameObject win;
	[SerializeField] GameObject win_cn_UILabel;
	[SerializeField] GameObject win_en_UILabel;
    [SerializeField] AudioClip audioClip;
	
	[SerializeField] UILabel playerMoney_UILabel;
	[SerializeField] UILabel add_playerMoney_UILabel;
	
	[SerializeField] GameManager gameManager;
	
	public void OpenMenu()
	{
		particleCamera.SetActive(false);
		buttons.SetActive(false);
		
		gameObject.SetActive(true);	
		
		add_playerMoney_UILabel.gameObject.SetActive(false);
		playerMoney_UILabel.gameObject.SetActive(false);
		
		win.SetActive(false);
		
		// Each delay is measured from this call. Changing one delay changes its place in the
		// sequence relative to the others.
		Invoke("ShowUI", 3f);
		Invoke("OpenParticleCamera", 3.175f);
		Invoke("PlayAudio", 3.175f);
		// The same clip is scheduled twice, 0.5 s apart.
		Invoke("PlayAudio", 3.675f);
        Invoke("ShowAddPlayerMoney", 5f);
        Invoke("ShowPlayerMoney", 5.25f);
        Invoke("Button", 6f);
		Invoke("HideAddMoneyUI", 10f);
	}
	
	public void CloseMenu()
	{
		particleCamera.SetActive(false);
		gameObject.SetActive(false);
	}

	void Button()
	{
		buttons.SetActive(true);
	}

	//显示OrdinaryWin
	void ShowUI()
	{
		win.SetActive(true);
		
		if (Localization.language == "简体中文")
		{
			win_cn_UILabel.SetActive(true);
		}
		else
		{
			win_en_UILabel.SetActive(true);
		}
		
		TweenAlpha tA = win.GetComponent<TweenAlpha>();
		TweenScale tS = win.GetComponent<TweenScale>();
		
		tA.ResetToBeginning();
		tS.ResetToBeginning();
		
		tA.Play();
		tS.Play();
	}
    void OpenParticleCamera()
    {
        particleCamera.SetActive(true);
    }

    void PlayAudio()
    {
        AudioSource.PlayClipAtPoint (audioClip, Vector3.zero);
    }
	
	void ShowAddPlayerMoney()
	{
		add_playerMoney_UILabel.gameObject.SetActive(true);
		TweenScale tS = add_playerMoney_UILabel.GetComponent<TweenScale>();
		tS.ResetToBeginning();
		tS.Play();
	}

	void ShowPlayerMoney()
	{
		// The money is added before the label is filled in, so the label shows the new total.
		gameManager.WinAddMoney();
		
		gameManager.PlayGetMoneySound();
		
		playerMoney_UILabel.gameObject.SetActive(true);
		TweenScale tS = playerMoney_UILabel.GetComponent<TweenScale>();
		tS.ResetToBeginning();
		tS.Play();
		
		playerMoney_UILabel.text = PlayerInformation.Money.ToString();
	}
	
	public void HideAddMoneyUI()
	{
		add_playerMoney_UILabel.gameObject.SetActive(false);
	}
}
