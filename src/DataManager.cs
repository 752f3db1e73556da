/*
 * Persists player progress and settings as one Data object in a binary file under the persistent
 * data path. Load must run before anything reads gameData. It either deserializes the existing
 * file or creates defaults and writes them out at once. Save rewrites the whole file from the
 * current gameData.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

[System.Serializable]
public class Data{

	public int defeats = 0;
	public int victories = 0;
	public string playerName;
	public int selectedCharacter = 0;
	public bool musicEnabled = true;
	public bool sfxEnabled = true;
	public bool [] skinUnlocked;
	public Data(){
		// Fourteen skin flags with only the first set, so a new player always owns skin 0.
		skinUnlocked = new bool [14];
		skinUnlocked[0] = true;
	}



}


public static class DataManager  {
	public static Data gameData;

	sealed class SaveDataBinder : SerializationBinder {
		public override System.Type BindToType (string assemblyName, string typeName){
			// During deserialization only the Data type name is accepted; any other type name met
			// in the stream throws SerializationException.
			if (typeName == typeof(Data).FullName) {
				return typeof(Data);
			}
			throw new SerializationException ("Unexpected type in save file: " + typeName);
		}
	}

	public static void Save (){
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (Application.persistentDataPath+"/savedGames.gd");
		bf.Serialize (file , gameData);
		file.Close ();
	}
    public static bool purchasedSomething()
    {
        // Starts at index 3, so skins 0 to 2 never count as a purchase; any unlocked skin from
        // index 3 up returns true.
        for (int i = 3; i < gameData.skinUnlocked.Length; i++)
        {
            if (gameData.skinUnlocked[i])
            {
                return true;
            }
        }
        return false;
    }

	public static int getSelectedCharacter(){
		return gameData.selectedCharacter;
	}
	
	public static void Load(){
		Debug.Log (Application.persistentDataPath);
		if (File.Exists (Application.persistentDataPath + "/savedGames.gd" )) {
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new SaveDataBinder ();
			using (FileStream file = File.Open (Application.persistentDataPath + "/savedGames.gd" , FileMode.Open)) {
				gameData = (Data) bf.Deserialize (file);
			}
		} else {
			// With no file, defaults are created and saved at once, so the next Load finds a file.
			gameData = new Data ();
			Save (); 
		}
	}
}
