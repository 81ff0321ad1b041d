// Stand-in for Unity's Input and KeyCode (UnityEngine): GetKeyDown is true during the one frame after a `key NAME` command.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319
	}

	public static class Input
	{
		static HashSet<KeyCode> next = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		// `key NAME`: pressed during the next frame.
		internal static void Press(KeyCode key)
		{
			next.Add(key);
		}

		internal static void BeginFrame()
		{
			down = next;
			next = new HashSet<KeyCode>();
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			next.Clear();
			down.Clear();
		}
	}
}
