// Stand-in for Unity's Font, FontStyle and CharacterInfo (UnityEngine): a font whose every glyph advances half the font size.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0
	}

	public struct CharacterInfo
	{
		public int advance;
	}

	public class Font : Object
	{
		public int fontSize = 16;

		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}

		// Size 0 means the font's own size.
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			info = new CharacterInfo();
			info.advance = ((size > 0 ? size : fontSize) + 1) / 2;
			return true;
		}
	}
}
