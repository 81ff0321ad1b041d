/*
 * Declares a constructor and a FetchCloudSave method, both with empty bodies.
 */
using UnityEngine;
using Serializer;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

public class SaveGameManager
{
    public SaveGameManager()
    {
        
    }

	public void FetchCloudSave ()
	{
            
	}
}
