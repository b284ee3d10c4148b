/*
 * Stores progress, audio volumes, garage component levels, selections and challenge records in
 * PlayerPrefs, reading and writing the static fields of GameGlobals and GameMusic. Each Load
 * method reads a key when it exists. Otherwise it writes a default back and stores or returns that
 * default, so after a load every key it read exists. Array loops use the current lengths of the
 * GameGlobals arrays, so those arrays must be allocated before either call. The Save methods end
 * with PlayerPrefs.Save; the Load methods do not.
 */
using UnityEngine;

public static class GameSerializer
{
    public static void SaveGlobals()
    {
        PlayerPrefs.SetInt("GlobalCoins", GameGlobals.coins);

        for(int i = 0; i < GameGlobals.unlockedVehicle.Length; i++)
        {
            // A key is the prefix plus the index, e.g. index 2 is stored under
            // "GlobalUnlockedVehicle2"; LoadGlobals reads the same names.
            PlayerPrefs.SetInt("GlobalUnlockedVehicle" + i, GameGlobals.unlockedVehicle[i]);
        }

        for (int i = 0; i < GameGlobals.unlockedTrack.Length; i++)
        {
            PlayerPrefs.SetInt("GlobalUnlockedTrack" + i, GameGlobals.unlockedTrack[i]);
        }

        for (int i = 0; i < GameGlobals.unlockedTrack.Length; i++)
        {
            // The loop bound comes from unlockedTrack, so unlockedTrackChallenge needs at least as
            // many entries.
            PlayerPrefs.SetInt("GlobalUnlockedTrackChallenge" + i, GameGlobals.unlockedTrackChallenge[i]);
        }

        for (int i = 0; i < GameGlobals.challengeRecords.Length; i++)
        {
            PlayerPrefs.SetInt("ChallengeRecord" + i, GameGlobals.challengeRecords[i]);
        }

        for (int i = 0; i < GameGlobals.challengeMedals.Length; i++)
        {
            PlayerPrefs.SetInt("ChallengeMedal" + i, GameGlobals.challengeMedals[i]);
        }

        PlayerPrefs.SetInt("TutorialTracks", GameGlobals.tutorialTracks);
        PlayerPrefs.SetInt("TutorialGarage", GameGlobals.tutorialGarage);
        PlayerPrefs.SetInt("TutorialRace", GameGlobals.tutorialRace);
        PlayerPrefs.SetInt("TutorialUpgradeVehicle", GameGlobals.tutorialUpgradeVehicle);

        // Flushes the buffered values to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public static void LoadGlobals()
    {
        // The key is absent on a first launch or after Reset.
        if (PlayerPrefs.HasKey("GlobalCoins"))
        {
            GameGlobals.coins = PlayerPrefs.GetInt("GlobalCoins");
        }
        else
        {
            // Writing the default back makes later HasKey checks succeed; it reaches disk only on
            // a later PlayerPrefs.Save or when the application quits.
            PlayerPrefs.SetInt("GlobalCoins", 0);
            GameGlobals.coins = 0;
        }

        for (int i = 0; i < GameGlobals.unlockedVehicle.Length; i++)
        {
            if (PlayerPrefs.HasKey("GlobalUnlockedVehicle" + i))
            {
                GameGlobals.unlockedVehicle[i] = PlayerPrefs.GetInt("GlobalUnlockedVehicle" + i);
            }
            else
            {
                // Only index 0 defaults to unlocked (1), so a fresh save starts with the first
                // vehicle available and the rest locked (0); tracks below follow the same rule.
                if (i == 0)
                {
                    PlayerPrefs.SetInt("GlobalUnlockedVehicle" + i, 1);
                    GameGlobals.unlockedVehicle[i] = 1;
                }
                else
                {
                    PlayerPrefs.SetInt("GlobalUnlockedVehicle" + i, 0);
                    GameGlobals.unlockedVehicle[i] = 0;
                }
            }
        }

        for (int i = 0; i < GameGlobals.unlockedTrack.Length; i++)
        {
            if (PlayerPrefs.HasKey("GlobalUnlockedTrack" + i))
            {
                GameGlobals.unlockedTrack[i] = PlayerPrefs.GetInt("GlobalUnlockedTrack" + i);
            }
            else
            {
                if (i == 0)
                {
                    PlayerPrefs.SetInt("GlobalUnlockedTrack" + i, 1);
                    GameGlobals.unlockedTrack[i] = 1;
                }
                else
                {
                    PlayerPrefs.SetInt("GlobalUnlockedTrack" + i, 0);
                    GameGlobals.unlockedTrack[i] = 0;
                }
            }
        }

        for (int i = 0; i < GameGlobals.unlockedTrackChallenge.Length; i++)
        {
            if (PlayerPrefs.HasKey("GlobalUnlockedTrackChallenge" + i))
            {
                GameGlobals.unlockedTrackChallenge[i] = PlayerPrefs.GetInt("GlobalUnlockedTrackChallenge" + i);
            }
            else
            {
                // Unlike vehicles and tracks, no challenge starts unlocked.
                PlayerPrefs.SetInt("GlobalUnlockedTrackChallenge" + i, 0);
                GameGlobals.unlockedTrackChallenge[i] = 0;
            }
        }

        for (int i = 0; i < GameGlobals.challengeRecords.Length; i++)
        {
            if (PlayerPrefs.HasKey("ChallengeRecord" + i))
            {
                GameGlobals.challengeRecords[i] = PlayerPrefs.GetInt("ChallengeRecord" + i);
            }
            else
            {
                // Missing indexed records default to 1000 rather than 0.
                PlayerPrefs.SetInt("ChallengeRecord" + i, 1000);
                GameGlobals.challengeRecords[i] = 1000;
            }
        }

        for (int i = 0; i < GameGlobals.challengeMedals.Length; i++)
        {
            if (PlayerPrefs.HasKey("ChallengeMedal" + i))
            {
                GameGlobals.challengeMedals[i] = PlayerPrefs.GetInt("ChallengeMedal" + i);
            }
            else
            {
                PlayerPrefs.SetInt("ChallengeMedal" + i, 0);
                GameGlobals.challengeMedals[i] = 0;
            }
        }

        if(PlayerPrefs.HasKey("TutorialTracks"))
        {
            GameGlobals.tutorialTracks = PlayerPrefs.GetInt("TutorialTracks");
        }
        else
        {
            // Each tutorial value defaults to 0.
            PlayerPrefs.SetInt("TutorialTracks", 0);
            GameGlobals.tutorialTracks = 0;
        }

        if (PlayerPrefs.HasKey("TutorialGarage"))
        {
            GameGlobals.tutorialGarage = PlayerPrefs.GetInt("TutorialGarage");
        }
        else
        {
            PlayerPrefs.SetInt("TutorialGarage", 0);
            GameGlobals.tutorialGarage = 0;
        }

        if (PlayerPrefs.HasKey("TutorialRace"))
        {
            GameGlobals.tutorialRace = PlayerPrefs.GetInt("TutorialRace");
        }
        else
        {
            PlayerPrefs.SetInt("TutorialRace", 0);
            GameGlobals.tutorialRace = 0;
        }

        if (PlayerPrefs.HasKey("TutorialUpgradeVehicle"))
        {
            GameGlobals.tutorialUpgradeVehicle = PlayerPrefs.GetInt("TutorialUpgradeVehicle");
        }
        else
        {
            PlayerPrefs.SetInt("TutorialUpgradeVehicle", 0);
            GameGlobals.tutorialUpgradeVehicle = 0;
        }
    }

    public static void SaveGameMusic()
    {
        PlayerPrefs.SetFloat("MusicVolume", GameMusic.musicVolume);
        PlayerPrefs.SetFloat("SoundVolume", GameMusic.soundVolume);

        PlayerPrefs.Save();
    }

    public static void LoadGameMusic()
    {
        // Volumes default to 1, full volume; these are the targets GameMusic.Update fades toward.
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            GameMusic.musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("MusicVolume", 1);
            GameMusic.musicVolume = 1;
        }

        if (PlayerPrefs.HasKey("SoundVolume"))
        {
            GameMusic.soundVolume = PlayerPrefs.GetFloat("SoundVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("SoundVolume", 1);
            GameMusic.soundVolume = 1;
        }
    }

    /// <summary>
    /// Garage Upgrade Stuff
    /// </summary>
    public static void SaveComponent(string save, int level)
    {
        // The caller's string is the key itself, so two components saved under the same string
        // share one level.
        PlayerPrefs.SetInt(save, level);
        PlayerPrefs.Save();
    }

    public static int LoadComponent(string load)
    {
        if (PlayerPrefs.HasKey(load))
            return PlayerPrefs.GetInt(load);
        else
        {
            // A component that was never saved starts at level 1.
            PlayerPrefs.SetInt(load, 1);
            return 1;
        }
    }

    public static void SaveSelectedVehicle(int num)
    {
        PlayerPrefs.SetInt("GarageSelectedVehicle", num);
        PlayerPrefs.Save();
    }

    public static int LoadSelectedVehicle()
    {
        if (PlayerPrefs.HasKey("GarageSelectedVehicle"))
            return PlayerPrefs.GetInt("GarageSelectedVehicle");
        else
        {
            // With no stored choice, 1 is stored and returned.
            PlayerPrefs.SetInt("GarageSelectedVehicle", 1);
            return 1;
        }
    }

    public static void SaveSelectedTrack(int num)
    {
        PlayerPrefs.SetInt("TracksSelectedTrack", num);
        PlayerPrefs.Save();
    }

    public static int LoadSelectedTrack()
    {
        if (PlayerPrefs.HasKey("TracksSelectedTrack"))
            return PlayerPrefs.GetInt("TracksSelectedTrack");
        else
        {
            PlayerPrefs.SetInt("TracksSelectedTrack", 1);
            return 1;
        }
    }

    /// <summary>
    /// The key is the track string plus "ChallengeRecord", e.g. "A" gives "AChallengeRecord". These
    /// keys are separate from the indexed "ChallengeRecord" keys written by SaveGlobals.
    /// </summary>
    public static void SaveTrackRecord(string track, int timeInSeconds)
    {
        PlayerPrefs.SetInt(track + "ChallengeRecord", timeInSeconds);
        PlayerPrefs.Save();
    }

    public static int LoadTrackRecord(string track)
    {
        if (PlayerPrefs.HasKey(track + "ChallengeRecord"))
            return PlayerPrefs.GetInt(track + "ChallengeRecord");
        else
        {
            // -1 marks a track with no stored time and differs from the 1000 default of the
            // indexed records.
            PlayerPrefs.SetInt(track + "ChallengeRecord", -1);
            return -1;
        }
    }

    /// All save files
    public static void Reset()
    {
        // Removes every key, including volumes, selections and component levels, so the next Load
        // calls recreate all defaults.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
