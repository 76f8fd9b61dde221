/*
 * Plays two looping clips together and crossfades toward the second while
 * Manager.Inst.exitementLevel is above 100; otherwise it fades back at half the rate.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public AudioClip Music_Base;
	public AudioClip Music_Level1;

	private float CurrentFade1;
	private float LimitLevel1 = 100.0f;
	
	private AudioSource Source_Base;
	private AudioSource Source_Level1;
	
    // Start is called before the first frame update
    void Start()
    {
		Source_Base = CreateLayer(Music_Base);
		Source_Level1 = CreateLayer(Music_Level1);

		bool forcePlay = true;
		// forcePlay is true, so playback starts in the editor as well as in builds.
		if (!Application.isEditor | forcePlay)
		{
			Source_Base.Play();
			Source_Level1.Play();
		}
	}

	AudioSource CreateLayer(AudioClip Clip)
	{
		AudioSource res = gameObject.AddComponent<AudioSource>();
		res.playOnAwake = false;
		res.loop = true;
		res.clip = Clip;
		return res;
	}

    // Update is called once per frame
    void Update()
    {
		float Delta = Time.deltaTime;
		if (Manager.Inst.exitementLevel > LimitLevel1)
		{
			// With Delta 0.02, the first step from 0 gives 0.02; the fade approaches 1 without
			// reaching it.
			CurrentFade1 = Mathf.Lerp(CurrentFade1, 1.0f, Delta);
		}
		else
		{
			CurrentFade1 = Mathf.Lerp(CurrentFade1, 0.0f, 0.5f * Delta);
		}

		Source_Base.volume = 1.0f - CurrentFade1;
		Source_Level1.volume = CurrentFade1;
		// Copying the play position every frame keeps the two layers in step.
		Source_Level1.timeSamples = Source_Base.timeSamples;
	}
}
