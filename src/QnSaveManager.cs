/*
 * Moves save data between in-memory QnSaveState buffers and files named root/profileName/name.bgs.
 * A save first has a QnSaveState serialize its object into a byte buffer, then writes that buffer
 * to disk only while persistentSaveGame is on. A load does the reverse: it reads the file into the
 * buffer, then the state deserializes it. The current scene, the game globals and the app globals
 * each use their own name, with the two globals under the fixed names GAMEGLOBALS and APPGLOBALS.
 * Scene and globals are reached through TGlobalSingleton instances, and ResetProfile wipes
 * preferences, buffers and the profile folder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;


public class QnSaveManager
{
    /// <summary>
    /// Gates the disk reads and writes, except in LoadAppGlobals and SaveFileLocally. When false,
    /// saves stay only in the in-memory buffers; ResetProfile turns it off.
    /// </summary>
    public bool persistentSaveGame;
    /// <summary>
    /// Root folder; every path below is built as this root + "/" + profileName.
    /// </summary>
    public string _applicationPersistentPath = string.Empty;
    private bool finishedAmazonProcessing = false;
    /// <summary>
    /// Subfolder name under the root, also passed to QnSaveState.Save and Load.
    /// </summary>
    public string profileName = "Player";

    public QnSaveManager(string saveDir)
    {
        Debug.Log(saveDir);
        this._applicationPersistentPath = saveDir;
    }

    public void SaveCurrentScene()
    {
        if (!SAVE_GAME)
            return;

        if (TGlobalSingleton<QnGlobals>.Instance.currentSceneName != null)
        {
            // The scene comes from RegisterScene with the current name; a null result skips both
            // the save and the finish message.
            QnScene currentScene = TGlobalSingleton<QnGame>.Instance.RegisterScene(TGlobalSingleton<QnGlobals>.Instance.currentSceneName);

            //Save the game serializables
            if (currentScene != null)
            {
                // Serializing into memory must come first: SaveFile only writes whatever is
                // already in saveState._state, so reversing these would write the previous save.
                currentScene.saveState.Save(profileName, currentScene.name);

                if (persistentSaveGame)
                    SaveFile(currentScene.name, currentScene.saveState);

                if (TGlobalSingleton<QnGame>.Instance && TGlobalSingleton<QnGame>.Instance.CurrentSceneScript)
                {
                    // DontRequireReceiver lets scene scripts without an OnSaveFinished method
                    // ignore the message instead of raising an error.
                    TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("OnSaveFinished", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public void LoadCurrentScene()
    {
        if (!SAVE_GAME)
            return;

        // Unlike SaveCurrentScene, an empty name is also rejected here.
        if (TGlobalSingleton<QnGlobals>.Instance.currentSceneName != null && TGlobalSingleton<QnGlobals>.Instance.currentSceneName != string.Empty)
        {
            QnScene currentScene = TGlobalSingleton<QnGame>.Instance.RegisterScene(TGlobalSingleton<QnGlobals>.Instance.currentSceneName);
            if (currentScene != null)
            {
                // The file is read into the buffer before Load deserializes it. With persistence
                // off, Load uses whatever the buffer holds from an earlier save, and does nothing
                // if that is null.
                if (persistentSaveGame)
                    LoadFile(currentScene.name, currentScene.saveState);

                currentScene.saveState.Load(profileName, currentScene.name);
            }

            // Sent whenever a scene name is set, even if RegisterScene returned null and nothing
            // was loaded.
            if (TGlobalSingleton<QnGame>.Instance && TGlobalSingleton<QnGame>.Instance.CurrentSceneScript)
            {
                TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("OnLoadFinished", SendMessageOptions.DontRequireReceiver);
            }

        }
    }

    public void SaveGameGlobals()
    {
        if (!SAVE_GAME)
            return;

        if (TGlobalSingleton<QnGlobals>.Instance)
        {
            // Same order as scene saves: serialize into the buffer, then optionally copy it to
            // GAMEGLOBALS.bgs.
            TGlobalSingleton<QnGlobals>.Instance.saveState.Save(profileName, "GAMEGLOBALS");
            if (persistentSaveGame)
                SaveFile("GAMEGLOBALS", TGlobalSingleton<QnGlobals>.Instance.saveState);
        }
    }

    public void SaveAppGlobals()
    {
        if (!SAVE_GAME)
            return;

        if (TGlobalSingleton<QnGlobals>.Instance)
        {
            TGlobalSingleton<QnGlobals>.Instance.appSettings._saveState.Save(profileName, "APPGLOBALS");
            if (persistentSaveGame)
                SaveFile("APPGLOBALS", TGlobalSingleton<QnGlobals>.Instance.appSettings._saveState);
        }
    }

    /// <summary>
    /// Load the App Globals.
    /// </summary>
    public void LoadAppGlobals()
    {
        if (!SAVE_GAME)
            return;

        // Unlike the other loads, this reads the file whether or not persistentSaveGame is set; a
        // missing file leaves the buffer untouched.
        LoadFile("APPGLOBALS", TGlobalSingleton<QnGlobals>.Instance.appSettings._saveState);
        TGlobalSingleton<QnGlobals>.Instance.appSettings._saveState.Load(profileName, "APPGLOBALS");
    }

    public void LoadGameGlobals()
    {
        if (!SAVE_GAME)
            return;

        if (persistentSaveGame)
            LoadFile("GAMEGLOBALS", TGlobalSingleton<QnGlobals>.Instance.saveState);

        TGlobalSingleton<QnGlobals>.Instance.saveState.Load(profileName, "GAMEGLOBALS");
    }

    private void SaveFile(string saveName, QnSaveState saveState)
    {
        // Example: root "/data" and profile "Player" give the folder "/data/Player". For saveName
        // "GAMEGLOBALS" the file is "/data/Player/GAMEGLOBALS.bgs" and the temporary file is
        // "/data/Player/GAMEGLOBALS.bgs.tmp".
        StringBuilder path = new StringBuilder();
        path.Append(this._applicationPersistentPath);
        path.Append("/");
        path.Append(profileName);

        string dirpath = path.ToString();

        // The folder is created outside the try, so an exception here is not caught and reaches
        // the caller.
        if (!Directory.Exists(dirpath))
        {
            Directory.CreateDirectory(dirpath);
        }


        try
        {
            path.Append("/");
            path.Append(saveName);
            path.Append(".bgs");
            // The new save is written beside the old one and only then takes its place, so a
            // failed write leaves the old save. A null buffer still produces an empty file.
            string tmpPath = path.ToString() + ".tmp";
            using (FileStream fs = System.IO.File.Create(tmpPath))
                using (BinaryWriter bw = new BinaryWriter(fs))
            {
                if (saveState._state != null)
                {
                    // Write(byte[]) stores the raw bytes with no length prefix, so the file holds
                    // exactly the buffer and File.ReadAllBytes in LoadFileLocally gets it back
                    // unchanged.
                    bw.Write(saveState._state);
                }
                bw.Close();
            }
            // File.Move throws when the target already exists, so the old save is removed first.
            if (System.IO.File.Exists(path.ToString()))
            {
                System.IO.File.Delete(path.ToString());
            }
            System.IO.File.Move(tmpPath, path.ToString());
        }
        catch (Exception e)
        {
            // Errors are only logged; the caller sees no failure, and a .tmp file may be left
            // behind.
            Debug.Log("Save[" + saveName + "]: " + e.ToString());
        }
        path = null;
    }

    /// <summary>
    /// Writes the save state to the profile folder on the device
    /// </summary>
    /// <param name="saveName">Filetosavename.</param>
    /// <param name="saveState">State to save</param>
    public void SaveFileLocally(string saveName, QnSaveState saveState)
    {
        // Same steps as SaveFile, but callable from outside and not gated by persistentSaveGame.
        StringBuilder path = new StringBuilder();
        path.Append(this._applicationPersistentPath);
        path.Append("/");
        path.Append(profileName);

        string dirpath = path.ToString();

        if (!Directory.Exists(dirpath))
        {
            Directory.CreateDirectory(dirpath);
        }


        try
        {
            path.Append("/");
            path.Append(saveName);
            path.Append(".bgs");
            string tmpPath = path.ToString() + ".tmp";
            using (FileStream fs = System.IO.File.Create(tmpPath))
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                if (saveState._state != null)
                {
                    bw.Write(saveState._state);
                }
                bw.Close();
            }
            if (System.IO.File.Exists(path.ToString()))
            {
                System.IO.File.Delete(path.ToString());
            }
            System.IO.File.Move(tmpPath, path.ToString());
        }
        catch (Exception e)
        {
            Debug.Log("Save[" + saveName + "]: " + e.ToString());
        }
        path = null;
    }

    private void LoadFile(string saveName, QnSaveState saveState)
    {
        LoadFileLocally(saveName, saveState);
    }
    /// <summary>
    /// Loads the file locally only on the device
    /// </summary>
    /// <param name="saveName"></param>
    /// <param name="saveState"></param>
    private void LoadFileLocally(string saveName, QnSaveState saveState)
    {
        StringBuilder path = new StringBuilder();
        path.Append(this._applicationPersistentPath);
        path.Append("/");
        path.Append(profileName);

        // When the folder or file is missing, or the read throws, saveState._state keeps its
        // previous value, so the following Load deserializes that older buffer.
        if (Directory.Exists(path.ToString()))
        {
            String filePath = path + "/" + saveName + ".bgs";
            if (File.Exists(filePath))
            {
                try
                {
                    saveState._state = File.ReadAllBytes(filePath);
                }
                catch (Exception e)
                {
                    Debug.Log("Load[" + saveName + ": " + e.ToString());
                    MonoBehaviour.print("Load[" + saveName + ": " + e.ToString());
                }
            }
        }

        path = null;
    }

    public void ResetProfile()
    {
        // DeleteAmazonSaves is called before the SAVE_GAME check, so it runs on every call.
        TGlobalSingleton<AmazonS3Controller>.Instance.DeleteAmazonSaves();
        if (!SAVE_GAME)
            return;

        // The two audio settings survive the wipe: each is read before DeleteAll, defaulting to 1
        // when absent, and written back after. For example, a stored MusicOn of 0 stays 0.
        int soundFXValue = 1;
        if (PlayerPrefs.HasKey("SoundFXOn"))
        {
            soundFXValue = PlayerPrefs.GetInt("SoundFXOn");
        }

        int musicOnValue = 1;
        if (PlayerPrefs.HasKey("MusicOn"))
        {
            musicOnValue = PlayerPrefs.GetInt("MusicOn");
        }

        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetInt("MusicOn", musicOnValue);
        PlayerPrefs.SetInt("SoundFXOn", soundFXValue);

        Debug.Log("RESETTING PROFILE");

        // Clearing each buffer stops a later Load from restoring the old state.
        foreach (QnScene scene in TGlobalSingleton<QnGame>.Instance._registeredScenes.Values)
        {
            if (scene != null)
                scene.saveState.Reset();
        }

        if (persistentSaveGame)
        {
            StringBuilder path = new StringBuilder();
            path.Append(this._applicationPersistentPath);
            path.Append("/");
            path.Append(profileName);

            Debug.Log("DELETE PATH: " + path.ToString());

            if (Directory.Exists(path.ToString()) == true)
            {
                // Directory.Delete without the recursive flag needs an empty folder, so the files
                // are removed first.
                String[] files = Directory.GetFiles(path.ToString());

                foreach (String file in files)
                {
                    File.Delete(file);
                }

                Directory.Delete(path.ToString());
            }

            TGlobalSingleton<QnGlobals>.Instance.ResetPropeties();
            path = null;
            // After the wipe, later saves stay in memory until something sets this again.
            this.persistentSaveGame = false;
        }
    }

    /// <summary>
    /// Use this to save the game
    /// </summary>
    public void SaveGame()
    {
        // Globals are saved before the current scene; each call checks SAVE_GAME and
        // persistentSaveGame on its own.
        SaveGameGlobals();
        SaveCurrentScene();
    }

    /// <summary>
    /// Use this to load the game
    /// </summary>
    public void LoadGame()
    {
        // Only the current scene is loaded; the globals have their own load methods.
        LoadCurrentScene();
    }

    public bool IsEditorSavingEnabled()
    {
        return persistentSaveGame;
    }

    public bool SaveGameExists()
    {
        // A save counts as existing once the profile folder exists, even if the folder holds no
        // .bgs files.
        StringBuilder path = new StringBuilder();
        path.Append(this._applicationPersistentPath);
        path.Append("/");
        path.Append(profileName);

        bool gameExists = false;

        if (Directory.Exists(path.ToString()))
        {
            gameExists = true;
        }

        path = null;

        return gameExists;
    }

    /// <summary>
    /// Starts true and no method here assigns it, so the SAVE_GAME guards let every call through.
    /// </summary>
    private static bool SAVE_GAME = true;
}
