/*
 * Registers itself as SceneLoader.iDailyLoginRewardVC while alive, and clears that slot on Close
 * or destroy only if it still points to this instance.
 */
using UnityEngine;

public class DailyLoginRewardVC : MonoBehaviour
{
	void Awake()
	{
		SceneLoader.iDailyLoginRewardVC = this;
	}

	void OnDestroy()
	{
		if (SceneLoader.iDailyLoginRewardVC == this)
			SceneLoader.iDailyLoginRewardVC = null;
	}

	public void Close()
	{
		if (SceneLoader.iDailyLoginRewardVC == this)
			SceneLoader.iDailyLoginRewardVC = null;

		Destroy(gameObject);
	}
}
