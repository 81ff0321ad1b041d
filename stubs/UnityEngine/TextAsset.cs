// Stand-in for Unity's TextAsset (UnityEngine): the text of a file under the resources folder.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}
}
