using System.Linq;
using UnityEngine;
using Xunit;

public class InputTests
{
	[Fact]
	public void AnUnusableOrInactiveButtonTakesNoTouch()
	{
		GameRun.Boot();
		CInputManager clsInput = LoadingManager.GetInputManager();
		GameObject objTutorialBack = Button("1.Lesson").transform.parent.gameObject;

		// The menu buttons made unusable, as MainManager does while a lesson plays.
		clsInput.SetStatus(GameObject.Find("MainButton"), false);
		Assert.Equal(TOUCH_STATE.TS_NONE, Touch("1.Tutorial"));
		Assert.False(objTutorialBack.activeSelf);
		clsInput.SetStatus(GameObject.Find("MainButton"), true);
		Assert.Equal(TOUCH_STATE.TS_DOWNED, Touch("1.Tutorial"));
		Assert.True(objTutorialBack.activeSelf);

		// The option page is hidden: its BGM button is listed but takes no touch.
		Assert.False(Button("4.BGM").gameObject.activeInHierarchy);
		Assert.Equal(TOUCH_STATE.TS_NONE, Touch("4.BGM"));
		Assert.Equal(1, CXMLManager.GetOptionData().m_nBGM);
	}

	[Fact]
	public void APressDraggedOffTheButtonSendsNothing()
	{
		GameRun.Boot();
		CUIBase ub = Button("1.Tutorial");
		Input.SetMouse(ub.transform.position, true);
		HostPlayer.Step();
		Assert.Equal(TOUCH_STATE.TS_DOWN, ub.GetButtonState());
		Input.SetMouse(new Vector3(790f, 10f, 0f), true);
		HostPlayer.Step();
		Input.SetMouse(new Vector3(790f, 10f, 0f), false);
		HostPlayer.Step();
		Assert.False(Button("1.Lesson").transform.parent.gameObject.activeSelf);
	}

	private static CUIBase Button(string strName)
	{
		return Scenes.m_listButtons.First(ub => ub && ub.name == strName);
	}

	/// <summary>A finger on the button (active or not) for two frames; the touch state it had while held.</summary>
	private static TOUCH_STATE Touch(string strName)
	{
		CUIBase ub = Button(strName);
		Input.SetMouse(ub.transform.position, true);
		HostPlayer.Step();
		HostPlayer.Step();
		TOUCH_STATE eHeld = ub.GetButtonState();
		Input.SetMouse(ub.transform.position, false);
		HostPlayer.Step();
		return eHeld;
	}
}
