/*
 * Runs the pre-game countdown when Game fires StartCountdown. After one second it shows 3, 2, 1
 * and Go!!! half a second apart, playing a sound at each step. With Go it fires game start and, if
 * the IsMusic stat is on, starts random music.
 */
using UnityEngine;
using System.Collections;

public class GameCountdown : MonoBehaviour {
	
	void Awake(){
		UnityEngine.Audio.AudioMixer mixer;
		mixer = Resources.Load("Sound/Sfx") as UnityEngine.Audio.AudioMixer;		
		
		if (NoStats.Instance().GetBoolStat("IsMusic").value)
		{
			// 0 dB is the mixer's unchanged level and -80 dB is effectively silent, chosen by the
			// IsMusic stat.
			mixer.SetFloat("SfxVolume", 0);
		}
		else
		{
			mixer.SetFloat("SfxVolume", -80);
		}
		
		Game g = GetComponent<Game>();
		g.HandleStartCountdown += OnStartCountdown;
	}
	
	IEnumerator Countdown(){
		Game g = GetComponent<Game>();
		yield return new WaitForSeconds(1);

		for (int i = 3; i >= 0; i--){
			switch(i)
			{
			case 3:
				g.FireShowMessage("3");
				NoSound.sInstance.Play("Countdown");
				break;
			case 2:
				g.FireShowMessage("2");
				NoSound.sInstance.Play("Countdown");
				break;
			case 1:
				g.FireShowMessage("1");
				NoSound.sInstance.Play("Countdown");
				break;
			case 0:
				g.FireShowMessage("Go!!!");
				g.FireGameStart();
				NoSound.sInstance.Play("CountdownGo");
				if (NoStats.Instance().GetBoolStat("IsMusic").value)
				{
					Music.PlayRandom();
				}
				break;
			}
			yield return new WaitForSeconds(0.5f);
		}	
	}
	
	void OnStartCountdown(){
		StartCoroutine(Countdown());
	}
}
