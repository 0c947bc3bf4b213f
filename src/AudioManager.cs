using UnityEngine;

/// <summary>
/// Plays sound effects and BGM; kept across scenes, made on first use.
/// </summary>
public class AudioManager : MonoBehaviour {

	public float fadeSec = 0.5f;

	static AudioManager instance;
	AudioSource seSource;
	// Two BGM sources, so that a cross fade can fade one out while the other fades in.
	AudioSource[] bgmSources = new AudioSource[2];
	int bgmIndex;
	AudioSource fadeOutSource;
	AudioSource fadeInSource;

	public static AudioManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject obj = new GameObject("AudioManager");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<AudioManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		seSource = gameObject.AddComponent<AudioSource>();
		for(int i = 0; i < bgmSources.Length; i++)
		{
			bgmSources[i] = gameObject.AddComponent<AudioSource>();
			bgmSources[i].loop = true;
		}
	}

	void Update()
	{
		float step = Time.deltaTime / fadeSec;

		if(fadeOutSource != null)
		{
			fadeOutSource.volume -= step;
			if(fadeOutSource.volume <= 0)
			{
				fadeOutSource.Stop();
				fadeOutSource = null;
			}
		}

		if(fadeInSource != null)
		{
			fadeInSource.volume = Mathf.Min(1f, fadeInSource.volume + step);
			if(fadeInSource.volume >= 1f)
			{
				fadeInSource = null;
			}
		}
	}

	public void PlaySe(string name, float volume = 1f)
	{
		seSource.PlayOneShot(Resources.Load<AudioClip>("Sound/se/" + name), volume);
	}

	// Loops at full volume and cancels a fade in progress.
	public void PlayBgm(string name)
	{
		StopBgmImmediately();
		PlayBgmSource(name, 1f);
	}

	// Fades out, then stops.
	public void StopBgm()
	{
		fadeInSource = null;
		if(bgmSources[bgmIndex].isPlaying)
		{
			fadeOutSource = bgmSources[bgmIndex];
		}
	}

	public void StopBgmImmediately()
	{
		fadeOutSource = null;
		fadeInSource = null;
		foreach(AudioSource source in bgmSources)
		{
			source.Stop();
		}
	}

	public void PlayBgmCrossFade(string name)
	{
		StopBgm();
		bgmIndex = 1 - bgmIndex;
		bgmSources[bgmIndex].Stop();
		fadeInSource = PlayBgmSource(name, 0f);
	}

	AudioSource PlayBgmSource(string name, float volume)
	{
		AudioSource source = bgmSources[bgmIndex];
		source.clip = Resources.Load<AudioClip>("Sound/bgm/" + name);
		source.volume = volume;
		source.Play();
		return source;
	}
}
