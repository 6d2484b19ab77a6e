using UnityEngine;

/// <summary>
/// Plays sounds by name: each sound is a child object with an AudioSource, named after the sound.
/// The first instance is kept across scenes and any later one removes itself.
/// </summary>
public class NoSound : MonoBehaviour
{
	public static NoSound sInstance;

	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (sInstance != this)
		{
			Destroy(gameObject);
		}
	}

	AudioSource GetSource(string inName)
	{
		return transform.FindChild(inName).GetComponent<AudioSource>();
	}

	public void Play(string inName)
	{
		GetSource(inName).Play();
	}

	public void Play(string inName, float inPitch)
	{
		AudioSource source = GetSource(inName);
		source.pitch = inPitch;
		source.Play();
	}

	public void Stop(string inName)
	{
		GetSource(inName).Stop();
	}

	public void Pitch(string inName, float inPitch)
	{
		GetSource(inName).pitch = inPitch;
	}
}
