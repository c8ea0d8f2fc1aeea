/*
 * Holds one save slot as a byte buffer. Save serializes the attached QnSerializable behind a
 * version number into memory, and Load feeds that buffer back into the matching object.
 * QnSaveManager reads and writes this buffer on disk, so file I/O and deserialization stay
 * separate steps.
 */
using System;
using System.IO;
using UnityEngine;



public class QnSaveState
{
    /// <summary>
    /// Written as the first int of every buffer and passed to Serialize; Load reads the stored
    /// number back and passes that, not this field, to Deserialize.
    /// </summary>
    public static int SAVEGAME_VERSION = 13;

    public string _id;
    public QnSerializable _serializable;
    public byte[] _state = null;

    public QnSaveState(string id, QnSerializable serializable)
    {
        this._id = id;
        this._serializable = serializable;
    }

    public void Save(string profile, string fileName)
    {
        // Cleared first, so a throw during serialization leaves null rather than a stale buffer,
        // and Load then does nothing.
        _state = null;

        try
        {
            // Memory stream to save the data
            MemoryStream ms = new MemoryStream();
            QnBinaryWriter writer = new QnBinaryWriter(ms, fileName);

            // Write the save version
            writer.WriteInt(SAVEGAME_VERSION);

            // Each of the game objects that have been registered to save ..
            this._serializable.Serialize(QnSaveState.SAVEGAME_VERSION, writer);

            // All done ..
            writer.Close();

            // Store the save state buffer
            this._state = ms.ToArray();
        }
        catch (Exception ex)
        {
            Debug.Log("SaveGlobals: " + ex.ToString());
        }
    }

    public void Load(string profile, string SceneName)
    {
        if (_state != null)
        {
            MemoryStream ms = new MemoryStream(_state);
            QnBinaryReader reader = new QnBinaryReader(ms, _state);

            // Check the save version
            int ckVersion = reader.ReadInt();

            // The registered scene's name picks the target: the two global names go to
            // LoadSingletonState, every other name goes to the scene itself.
            QnScene registeredQnScene = TGlobalSingleton<QnGame>.Instance.RegisterScene(SceneName);

            if (registeredQnScene.name.Equals("GAMEGLOBALS"))
            {
                // For globals the reader stays just past the version int, so Deserialize starts at
                // the payload.
                LoadSingletonState(SceneName, ckVersion, reader);
            }
            else if (registeredQnScene.name.Equals("APPGLOBALS"))
            {
                LoadSingletonState(SceneName, ckVersion, reader);
            }
            else
            {
                // Reset the position to the start ..
                reader.SetPosition(0);

                // Scenes are rewound to offset 0 first, so their Deserialize reads the version int
                // again itself.
                registeredQnScene.Deserialize(ckVersion, reader);
            }
            reader.Close();
        }
    }

    public void LoadSingletonState(string SceneName, int version, QnBinaryReader reader)
    {
        switch (SceneName)
        {
            case "GAMEGLOBALS":
                {
                    TGlobalSingleton<QnGlobals>.Instance.Deserialize(version, reader);
                    break;
                }
            case "APPGLOBALS":
                {
                    TGlobalSingleton<QnGlobals>.Instance.appSettings.Deserialize(version, reader);
                    break;
                }
            default:
                {
                    // Any other name is ignored.
                    break;
                }
        }
    }

    public void Reset()
    {
        // Only drops the buffer; objects that were already loaded keep their values.
        _state = null;
    }
}
