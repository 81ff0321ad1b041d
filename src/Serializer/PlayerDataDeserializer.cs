using System.IO;

namespace Serializer
{
	/// <summary>
	/// Reads the player data of a save file from its bytes.
	/// </summary>
	public class PlayerDataDeserializer
	{
		public PlayerDataObject DeserializeBytes(byte[] bytes)
		{
			using (MemoryStream stream = new MemoryStream(bytes))
			{
				return (PlayerDataObject)new Utils.Binary.AheadBinaryFormatter().Deserialize(stream);
			}
		}
	}
}
