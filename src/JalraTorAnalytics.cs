using UnityEngine;

public class JalraTorAnalytics : BasePlugin, IOGGameAnalytics
{
	public override void Init()
	{
		// This is the only gate so far, and every event method is empty, so calls have no effect.
		if (!OGKey.EnableAllTech || !OGKey.EnableJalraTorAnalytics)
		{
			return;
		}
	}

	public void NewProgressionEvent_Start()
	{
		
	}

	public void NewProgressionEvent_Complete(int score)
	{

	}

	public void NewProgressionEvent_Start(int levelNumber)
	{

	}

	public void NewProgressionEvent_Complete(int levelNumber, int score)
	{

	}

	public void NewErrorEvent_Debug(string msg)
	{

	}
}
