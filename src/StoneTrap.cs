/*
 * Makes a passive blocking trap: it acts on no turn, and any trigger destroys it, playing the
 * breaking sound after the base teardown.
 */
using UnityEngine;

public class StoneTrap : BaseTrap
{
	public override void Awake()
	{
		base.Awake();
        trapName = "挡路石头";
        trapDescription = $"年带有点久的石头，可能一击就碎了";
		
	}

	public override void OnTrigger(bool isCheer)
	{
		base.OnTrigger(isCheer);
		DestroySelf();
	}

	public override void DestroySelf()
	{
		base.DestroySelf();
		SoundManager.PlaySFX(SoundManager.Load("StoneDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
	}
}
