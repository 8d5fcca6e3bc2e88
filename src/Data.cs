using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Text;
using System;
using System.Security.Cryptography;

// THE PURPOSE OF THIS CLASS IS TO HELP SAVE CRITICAL GAME INFO SO YOUR PLAYER HAS A MORE SEAMLESS GAME EXPERIENCE//
// USE THIS CLASS TO SAVE ALL GLOABL VARIABLES OR ANY GAME INFO YOU WANT TO PRESERVE//
// THE PURPOSE OF THIS SCRIPT IS TO WORK IN COOBERATION WITH GAMEDATA.CS SCRIPT//
// IT IS IS FURTHER MEANT TO ACCESS OR SAVE GAME-DATA INFO THAT YOU USE IN GameVariables.CS SCRIPT//

public static class Data
{
    // Playerprefs have a limitation of storing just appx 32KB of player data. Use this variable to use encryption//
    // -- slight modifications to these methods may also be required -- //
    public static bool shouldWeEncryptData = false;
    // this is used in the public static method below -- you may configure your bytes string here. 
    private static byte[] playerBytes = Encoding.ASCII.GetBytes("CHANGEME");   

    /// <summary>
    /// Snapshots GameVariables into a GameData and writes it as base64 text. The encrypted and
    /// plain saves go to different files, so Load only finds data saved with the same
    /// shouldWeEncryptData value.
    /// </summary>
    public static void Save()
    {
        // the string that will be saved and stored on user device, which holds our serialized object data //
        string savedDataObject = GameDataObjToString(new GameData
        {
            // this is the area that you pass the data from your globalvariables script to your game data object//
            pCurLevel = GameVariables.playersCurrentLevel,
            pHighLevel = GameVariables.playerHighestLevel,
            pTotalRoundsPlayed = GameVariables.totalRoundsPlayed,
            pSoundVol = GameVariables.soundVolume,
            pSoundEffectsVol = GameVariables.soundEffectsVolume,
            pMusicVol = GameVariables.musicVolume,
            pHighestGemCount = GameVariables.playerHighestGemScore,
            pHighestHitCount = GameVariables.playerHighestHitCount,
            pSelectedPlayer = GameVariables.selectedPlayer,
            unlockStatusArray = GameVariables.playerLockStatusArray
        });

        // should we encrypt data or not - default option is NOT - but can easily be changed from time to time
        // your data is saved here as an encrypted string or standard string 
        if (shouldWeEncryptData)
        {
            // The encrypted file holds base64 of the DES output, which in turn wraps the base64
            // text from GameDataObjToString.
            var encryptedVersionofData = EncryptString(savedDataObject);
            File.WriteAllText(Application.persistentDataPath + "/gameDataE.dat", encryptedVersionofData);
        }
        else
        {
            // WriteAllText replaces the whole file on every save; nothing is appended.
            File.WriteAllText(Application.persistentDataPath + "/gameData.dat", savedDataObject);
        }
    }

    // method helper to take our object and serialize it, then convert to a string - for easy deployment //
    public static string GameDataObjToString(object obj)
    {
        // The binary stream is turned into base64 so it can be stored and read back with the text
        // file methods.
        using (MemoryStream ms = new MemoryStream())
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, obj);

            return Convert.ToBase64String(ms.ToArray());
        }
    }

    // another helper method to take our object and encrypt the resulting string. --
    // First location where logic exists which is used to change the string from objects state //
    public static string EncryptString(string fromSerializer)
    {
        // Empty or null input gives an empty string instead of throwing.
        if (string.IsNullOrEmpty(fromSerializer)) //if string empty, return - with debug information - otherwise keep going
        {
            Debug.Log("from string was empty... try again.  We have nothing to encrypt");
            return string.Empty;
        }

        // encrypt our data using DES
        var des = new DESCryptoServiceProvider();

        // create a stream to save our encrypting memory into
        var encryptMemoryStream = new System.IO.MemoryStream();

        // create a crypto stream to save our encrypted data as we pass through the stream
        CryptoStream encryptStream = new CryptoStream(encryptMemoryStream, des.CreateEncryptor(playerBytes, playerBytes),
            System.Security.Cryptography.CryptoStreamMode.Write);

        // create our stream writer with the cryptostream used to write our data
        StreamWriter outStreamE = new System.IO.StreamWriter(encryptStream);

        // write our serialized data string HERE as encrypted data //
        outStreamE.Write(fromSerializer);

        // flush the contents from memory
        outStreamE.Flush();
        // FlushFinalBlock writes the last padded block; without it the output is cut short and
        // cannot be decrypted. The writer is flushed first so every character reaches the crypto
        // stream. Only encryptMemoryStream.Length bytes are encoded, because GetBuffer can return
        // unused capacity past the data.
        encryptStream.FlushFinalBlock();
        outStreamE.Flush();

        // return the base64 string of our serialized object AS an ENCRYPTED object
        return Convert.ToBase64String(encryptMemoryStream.GetBuffer(), 0, (int)encryptMemoryStream.Length);
    }


    // Second location where the object data is changed back into a more managable and accessible format //
    public static object StringToGameDataObj(string base64String)
    {
        try
        {
            // Decoded inside the try, so text that is not valid base64 also falls back to a new
            // GameData.
            byte[] bytes = Convert.FromBase64String(base64String);

            using (var memStream = new MemoryStream(bytes, 0, bytes.Length))
            {
                // The stream already wraps these bytes, so this write copies them onto themselves
                // and leaves Position at the end. Resetting to 0 is required before Deserialize.
                memStream.Write(bytes, 0, bytes.Length);
                memStream.Position = 0;

                var binForm = new BinaryFormatter();
                // The binder limits which types deserialization may create.
                binForm.Binder = new GameDataBinder();
                return binForm.Deserialize(memStream);
            }
        }
        catch (System.Exception)
        {
            // Any failure, including a type the binder rejects, returns a new GameData. Load then
            // resets every restored variable instead of throwing.
            Debug.Log("There was an issue during serialization/de-serialization.. its possible the data structure has changed.  Report this issue, please."); 
            return new GameData();
        }
        
    }

    // Our decryptString takes the serialized string this method with return the string to be used withing the StringToGameDataObj method.. where it fits in with the loading of files.. //
    // -- you will not typically have to call this method.. it is used and managed within the Load method. --// 
    public static string DecryptString(string fromDiskCrypted)
    {
        if (string.IsNullOrEmpty(fromDiskCrypted))//if string empty, return
        {
            Debug.Log("from string was empty... try again. we have nothing to decrypt");
            return string.Empty;
        }

        // The key and IV must be the same bytes EncryptString used, or existing encrypted saves
        // cannot be read.
        var des = new DESCryptoServiceProvider();

        var decryptMemoryStream = new System.IO.MemoryStream(Convert.FromBase64String(fromDiskCrypted));

        CryptoStream decryptStream = new CryptoStream(decryptMemoryStream, des.CreateDecryptor(playerBytes, playerBytes),
            System.Security.Cryptography.CryptoStreamMode.Read);

        StreamReader sr = new System.IO.StreamReader(decryptStream);
        // Returns the base64 text that StringToGameDataObj expects.
        return sr.ReadToEnd();
    }

    // the central loading mechansim - this method decrypts and de-serializes data automatically if necessary - relies on the above methods to operate !
    // Important to note the saved file MUST be encrypted or decrypted in the same fashion depending on your needs !
    public static void Load()
    {
        // When no save file exists, this new GameData is used. Its values then overwrite the
        // initial values declared in GameVariables.
        GameData data = new GameData();

        // encrypted version - this is loaded when shouldWeEncryptData is set to 'true'
        if (shouldWeEncryptData)
        {
            if (File.Exists(Application.persistentDataPath + "/gameDataE.dat"))
            {
                var encryptedString = File.ReadAllText(Application.persistentDataPath + "/gameDataE.dat");
                var fromDiskDecrypted = DecryptString(encryptedString);

                // deserialize the object here //
                data = (GameData)StringToGameDataObj(fromDiskDecrypted);
            }
        }
        else
        {
            if (File.Exists(Application.persistentDataPath + "/gameData.dat"))
            {
                var fromDiskSerialized = File.ReadAllText(Application.persistentDataPath + "/gameData.dat");

                // de-serialize data here //
                data = (GameData)StringToGameDataObj(fromDiskSerialized);
            }
        }

        // this is the area you load in your game data to your playerprefs class 
        // continually manage this by adding and subtracting variables as your game dictates

        GameVariables.playersCurrentLevel = data.pCurLevel;
        GameVariables.playerHighestLevel = data.pHighLevel;
        GameVariables.totalRoundsPlayed = data.pTotalRoundsPlayed;
        GameVariables.soundVolume = data.pSoundVol;
        GameVariables.soundEffectsVolume = data.pSoundEffectsVol;
        GameVariables.musicVolume = data.pMusicVol;
        GameVariables.playerHighestGemScore = data.pHighestGemCount;
        GameVariables.playerHighestHitCount = data.pHighestHitCount;
        GameVariables.selectedPlayer = data.pSelectedPlayer;
        // This can be null; PlayerSelector.CheckForLockStatus treats null or empty as "only player
        // 0 unlocked".
        GameVariables.playerLockStatusArray = data.unlockStatusArray;
    }

    // only the saved game data types may be restored from disk
    private sealed class GameDataBinder : SerializationBinder
    {
        /// <summary>
        /// Only the full type name is compared; the assembly name is ignored. If GameData gains a
        /// field of another non-primitive type, that type must be listed here, or every load throws
        /// and falls back to defaults.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(GameData).FullName)
            {
                return typeof(GameData);
            }
            if (typeName == typeof(int[]).FullName)
            {
                return typeof(int[]);
            }
            throw new SerializationException("Unexpected type in saved data: " + typeName);
        }
    }

}
