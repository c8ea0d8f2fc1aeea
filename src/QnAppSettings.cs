/*
 * Keeps the sound, music, mobile data and language settings and applies them to the HUD toggles,
 * audio volumes and game language. Init must run first: it creates the save state with this object
 * and loads the music and sound flags from PlayerPrefs. Serialize and Deserialize read and write
 * the same four values in one fixed order. After loading, Deserialize pushes each value to the
 * HUD, QnAudio and QnGame singletons.
 */
using UnityEngine;

public class QnAppSettings :  QnSerializable
{
    /// <summary>
    /// Null until Init builds it under the "APPGLOBALS" key with this object as its content.
    /// </summary>
    public QnSaveState _saveState;

    public bool soundEnabled = true;
    public bool musicEnabled = true;
    public bool dataEnabled = true;
    public string language = string.Empty;

    //Public methods
    public void Init()
    {
        Debug.Log("AppSettings initialized");
        _saveState = new QnSaveState("APPGLOBALS", this);

        // A missing key counts as on. A stored value of zero or below counts as off, so 0 mutes
        // and 1 plays. Each branch also hands the resolved value back to the HUD's save method.
        if (PlayerPrefs.HasKey("MusicOn"))
        {
            int tempMusic = PlayerPrefs.GetInt("MusicOn");
            if (tempMusic <= 0)
            {
                musicEnabled = false;
                TPlainSingleton<QnHudController>.Instance._musicToggle.activated = false;
                TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(0.0f, 0.0f, true, false);
                TPlainSingleton<QnHudController>.Instance.SaveMusicPrefs(false);
            }
            else
            {
                musicEnabled = true;
                TPlainSingleton<QnHudController>.Instance._musicToggle.activated = true;
                TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(1.0f, 0.0f, true, false);
                TPlainSingleton<QnHudController>.Instance.SaveMusicPrefs(true);
            }
        }
        else
        {
            musicEnabled = true;
            TPlainSingleton<QnHudController>.Instance._musicToggle.activated = true;
            TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(1.0f, 0.0f, true, false);
            TPlainSingleton<QnHudController>.Instance.SaveMusicPrefs(true);
        }
        // Works like the music block: a missing key or a positive value turns effects on, and zero
        // or below turns them off.
        if (PlayerPrefs.HasKey("SoundFXOn"))
        {
            int tempSound = PlayerPrefs.GetInt("SoundFXOn");
            if (tempSound <= 0)
            {
                soundEnabled = false;
                TPlainSingleton<QnHudController>.Instance._sfxToggle.activated = false;
                TGlobalSingleton<QnAudio>.Instance.SetSFXVolume(0.0f);
                TPlainSingleton<QnHudController>.Instance.SaveSoundFXPrefs(false);
            }
            else
            {
                soundEnabled = true;
                TPlainSingleton<QnHudController>.Instance._sfxToggle.activated = true;
                TGlobalSingleton<QnAudio>.Instance.SetSFXVolume(1.0f);
                TPlainSingleton<QnHudController>.Instance.SaveSoundFXPrefs(true);
            }
        }
        else
        {
            soundEnabled = true;
            TPlainSingleton<QnHudController>.Instance._sfxToggle.activated = true;
            TGlobalSingleton<QnAudio>.Instance.SetSFXVolume(1.0f);
            TPlainSingleton<QnHudController>.Instance.SaveSoundFXPrefs(true);
        }
    }

    /// <summary>
    /// Reads language, sound, music, then data, the same order Serialize writes them; reordering
    /// either method misaligns the stream. The version argument is not consulted.
    /// </summary>
    public void Deserialize(int version, QnBinaryReader reader)
    {
        language = reader.ReadString();
        soundEnabled = reader.ReadBool();
        musicEnabled = reader.ReadBool();
        dataEnabled = reader.ReadBool();

        //Sound
        if (soundEnabled) TPlainSingleton<QnHudController>.Instance._sfxToggle.Activate();
        else 
        {
            TPlainSingleton<QnHudController>.Instance._sfxToggle.Deactivate();
            TGlobalSingleton<QnAudio>.Instance.SetSFXVolume(0.0f);
        }
        //Music
        if (musicEnabled) TPlainSingleton<QnHudController>.Instance._musicToggle.Activate();
        else 
        {
            TPlainSingleton<QnHudController>.Instance._musicToggle.Deactivate();
            TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(0.0f, 0.0f, true, false);
        }
        //Mobile Data
        if (dataEnabled) TPlainSingleton<QnHudController>.Instance._cellularDataToggle.Activate();
        else TPlainSingleton<QnHudController>.Instance._cellularDataToggle.Deactivate();

        // The language is applied last, after all three toggles are set.
        TGlobalSingleton<QnGame>.Instance.ChangeLanguage(language);
    }

    public void Serialize(int version, QnBinaryWriter writer)
    {
        writer.WriteString(language);
        writer.WriteBool(soundEnabled);
        writer.WriteBool(musicEnabled);
        writer.WriteBool(dataEnabled);
    }
}
