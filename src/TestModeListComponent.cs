/*
 * Mode list entry for the test mode, where only the choose hook does anything.
 */
using UnityEngine;

public class TestModeListComponent : ModeListComponentBase
{
	public override void LoadData()
	{
	}

	public override void PlayAnimation()
	{
	}

	public override void CloseAndReset()
	{
	}

	public override void OnModeChoose()
	{
		// The first choice shows the intro instead of entering, and later choices open the scene.
		if (!TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow)
		{
			ShowModeIntroAlert();
			TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow = true;
		}
		else
		{
			FindObjectOfType<EndlessController>().GoToMode<TestModeScene>();
		}
	}
}
