using UnityEngine;

/// <summary>
/// The tutorial's view on TutorialManager.m_objUITutorial: a full-screen fade cover, the first view
/// (INIT_VIEW, shown again when a lesson has no data) and the lesson view (PART_VIEW), and the help
/// page that pauses a lesson until its next button is touched. The help page's next button sends
/// "NextClick" to this object.
/// </summary>
public class UITutorial : MonoBehaviour
{
	public CUIBase		m_ubFadeScreen	= null;	// full-screen cover, always active; alpha 1 = dark
	public GameObject	m_objInitView	= null;
	public GameObject	m_objPartView	= null;
	public GameObject	m_objHelp		= null;	// help page: back, text and the next button
	public SpriteText	m_sptHelpText	= null;
	public string[]		m_strHelpText	= null;	// help texts by the help entry's text index
	public CUIBase		m_ubHelpImage1	= null;	// help pictures, outside m_objHelp
	public CUIBase		m_ubHelpImage2	= null;

	// TutorialManager loads a lesson, and hides this view, one second after a fade starts.
	private const float		FADE_TIME				= 1.0f;

	private TutorialManager	m_clsTutorialManager	= null;
	private bool			m_isAfterActive			= false;	// its pictures stay after next

	/// <summary>
	/// Links the manager and adds this view's buttons to the input list. It runs while the object
	/// is active (TutorialManager.Init).
	/// </summary>
	public void InitManager(TutorialManager clsTutorialManager)
	{
		m_clsTutorialManager = clsTutorialManager;

		GameObject objInput = GameObject.Find("InputManager");
		if(objInput)
		{
			objInput.GetComponent<CInputManager>().SetUIList(gameObject.name);
		}

		m_ubFadeScreen.SetAlpha(0.0f);
		SetUIActive(TUTO_STATE.INIT_VIEW);
	}

	/// <summary>
	/// Shows the first view or the lesson view; any help page and its pictures close.
	/// </summary>
	public void SetUIActive(TUTO_STATE eState)
	{
		Define.SetActiveRecursively(m_objInitView, eState == TUTO_STATE.INIT_VIEW);
		Define.SetActiveRecursively(m_objPartView, eState == TUTO_STATE.PART_VIEW);

		m_isAfterActive = false;
		HideHelp();
	}

	/// <summary>
	/// 0 fades the screen out (the cover darkens), 1 fades it back in, over one second.
	/// </summary>
	public void ScreenFade(int nFade)
	{
		if(nFade == 0)
		{
			m_ubFadeScreen.FadeIn(FADE_TIME);
		}
		else
		{
			m_ubFadeScreen.FadeOut(FADE_TIME);
		}
	}

	/// <summary>
	/// Shows a help page: the text of that index and up to two pictures loaded by name from
	/// Resources (an empty name shows none). With isAfterActive the pictures stay after next.
	/// </summary>
	public void SetHelpData(int nTextIndex, string strHelpImage1, string strHelpImage2, bool isAfterActive)
	{
		m_isAfterActive = isAfterActive;

		Define.SetActiveRecursively(m_objHelp, true);

		string strText = string.Empty;
		if(m_strHelpText != null && nTextIndex >= 0 && nTextIndex < m_strHelpText.Length)
		{
			strText = m_strHelpText[nTextIndex];
		}
		m_sptHelpText.SetText(strText);

		SetHelpImage(m_ubHelpImage1, strHelpImage1);
		SetHelpImage(m_ubHelpImage2, strHelpImage2);
	}

	private void SetHelpImage(CUIBase ubImage, string strImage)
	{
		bool isShow = !string.IsNullOrEmpty(strImage);
		Define.SetActiveRecursively(ubImage.gameObject, isShow);
		if(isShow)
		{
			ubImage.SetUseStatus(false);
			ubImage.SetTexture(TEXTURE_STATE.nouse, Resources.Load(strImage, typeof(Texture)) as Texture);
		}
	}

	/// <summary>
	/// Closes the help page (its pictures stay if it was after-active).
	/// </summary>
	public void NextStep()
	{
		Define.SetActiveRecursively(m_objHelp, false);
		if(!m_isAfterActive)
		{
			HideHelpImage();
		}
	}

	private void HideHelp()
	{
		Define.SetActiveRecursively(m_objHelp, false);
		HideHelpImage();
	}

	private void HideHelpImage()
	{
		Define.SetActiveRecursively(m_ubHelpImage1.gameObject, false);
		Define.SetActiveRecursively(m_ubHelpImage2.gameObject, false);
	}

	/// <summary>
	/// The help page's next button: closes the page and lets the lesson play on.
	/// </summary>
	void NextClick()
	{
		GameObject objSound = GameObject.Find("SoundManager");
		if(objSound)
		{
			objSound.GetComponent<CSoundManager>().PlaySound(Define.SOUND_BUTTON);
		}

		NextStep();
		m_clsTutorialManager.GameManagerNextStep();
	}
}
