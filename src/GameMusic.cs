/*
 * Fades music and sound AudioSources toward shared static target volumes. PlayWithFadeIn starts a
 * clip at volume 0 and sets the matching playing flag. Update must then be called every frame with
 * the same source and type. It raises the volume by Time.deltaTime per frame, or lowers it once
 * the flag is cleared.
 */
using UnityEngine;

public class GameMusic
{
    public static float musicVolume;
    public static bool musicPlaying;
    public enum AudioType{Music, Sound}
    public static float soundVolume;
    public static bool soundPlaying;

    public static void PlayWithFadeIn(AudioSource source, AudioClip clip, GameMusic.AudioType audioType)
    {
        switch (audioType)
        {
            case GameMusic.AudioType.Music:
                {
                    source.volume = 0;
                    source.clip = clip;
                    musicPlaying = true;
                    source.Play();
                    break;
                }
            case GameMusic.AudioType.Sound:
                {
                    source.volume = 0;
                    source.clip = clip;
                    soundPlaying = true;
                    source.Play();
                    break;
                }
        }
    }

    public static void Update(AudioSource source, GameMusic.AudioType audioType)
    {
        switch(audioType)
        {
            case GameMusic.AudioType.Music:
                {
                    if(musicPlaying)
                    {
                        if (source.volume < musicVolume)
                            source.volume = Mathf.Min(source.volume + Time.deltaTime, musicVolume);
                        else if(source.volume > musicVolume)
                            source.volume = Mathf.Max(source.volume - Time.deltaTime, musicVolume);
                    }
                    else
                    { 
                        if (!musicPlaying && source.volume > 0)
                            source.volume -= Time.deltaTime;
                    }
                    break;
                }
            case GameMusic.AudioType.Sound:
                {
                    if (soundPlaying)
                    {
                        if (source.volume < soundVolume)
                            source.volume += Time.deltaTime;
                    }
                    else
                    {
                        if (source.volume > 0)
                            source.volume -= Time.deltaTime;
                    }
                    break;
                }
        }
    }
}
