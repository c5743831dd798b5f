/*
 * Loads and caches per-font text prefabs and layout factors for each member of the Font enum.
 * FontResource's constructor loads three prefabs from Resources under "Font/<member name>/" and
 * sets indent and ruby scale factors by font. FontManager builds one FontResource for every Font
 * value except Invalid the first time GetSystemFontResource runs, and stores them in a static
 * dictionary. GetFontResource only looks in that dictionary, so it returns null until
 * GetSystemFontResource has filled it. ClearCache swaps in an empty dictionary so the next
 * GetSystemFontResource call reloads everything. FontManager_old holds a single, font-independent
 * set of the same values, loaded lazily from "Prefab/".
 */
using System.Collections.Generic;
using UnityEngine;

public class FontResource
{
	private GameObject textPrefab;
	private GameObject smalltextPrefab;
	private TextMesh textMeshPrefab;
	private float indentScale;
	private float rubyPosScaleA;
	private float rubyPosScaleB;

	public GameObject TextPrefab { get { return textPrefab; } }
	public GameObject SmallTextPrefab { get { return smalltextPrefab; } }
	public TextMesh TextMeshPrefab { get { return textMeshPrefab; } }
	public float IndentScale { get { return indentScale; } }
	public float RubyPosScaleA { get { return rubyPosScaleA; } }
	public float RubyPosScaleB { get { return rubyPosScaleB; } }

	public FontResource(Font font)
	{
		// Enum ToString gives the member name. For example, Font.KleeOne loads
		// "Font/KleeOne/Text", "Font/KleeOne/SmallText" and "Font/KleeOne/TextMesh". An asset that
		// is not found leaves its field null.
		string resource_path = "Font/" + font.ToString();
		Debug.Log("resource_path=" + resource_path);
		textPrefab = Resources.Load<GameObject>(resource_path + "/Text");
		smalltextPrefab = Resources.Load<GameObject>(resource_path + "/SmallText");
		textMeshPrefab = Resources.Load<TextMesh>(resource_path + "/TextMesh");

		indentScale = 1.01f;
		rubyPosScaleA = 1 / 6.0f;
		rubyPosScaleB = 5 / 6.0f;
		switch(font)
		{
			case Font.Mgen1: case Font.KleeOne:
			indentScale = 1.01f;
			rubyPosScaleA = 1 / 6.0f;
			rubyPosScaleB = 5 / 6.0f;
			break;
			case Font.Kosugi: case Font.KosugiMaru:
			indentScale = 1.4f;
			rubyPosScaleA = 0.0f;
			rubyPosScaleB = 0.9f;
			break;
		}
	}
}

public class FontManager
{
	public const string FontFolder = "Font/";
	static private Dictionary<Font, FontResource> FontList = new Dictionary<Font, FontResource>(); 
	static private bool isLoaded = false;
	static private Font systemFont = Font.Mgen1;
	
	// use SystemFont
	static public FontResource GetSystemFontResource()
	{
		if(!isLoaded) LoadFontSettings();
		return FontList[systemFont];
	}

 	// use storyFont
	static public FontResource GetFontResource(Font font)
	{

		// No loading happens here. Before GetSystemFontResource has run once, or right after
		// ClearCache, every font returns null.
		if(FontList.ContainsKey(font))
		{
			return FontList[font];
		}
		return null;
	}

	static void LoadFontSettings()
	{
		if (!isLoaded)
		{
			isLoaded = true;
			foreach (Font font in System.Enum.GetValues(typeof(Font)))
			{
				if(font == Font.Invalid) continue;
				if (!FontList.ContainsKey(font))
				{
					FontList.Add(font, new FontResource(font));
				}
			}
		}
	}

	public static Font Convert(string fontName)
	{
		switch (fontName)
		{
			case "Mgen1": return Font.Mgen1;
			case "KleeOne": return Font.KleeOne;
			case "Kosugi": return Font.Kosugi;
			case "KosugiMaru": return Font.KosugiMaru;
			// Matching is exact and case-sensitive. Any other name maps to Invalid, which
			// LoadFontSettings never adds, so GetFontResource returns null for it.
			default : return Font.Invalid;
		}
	}

	public static void ClearCache()
	{
		Debug.Log("ClearCache");
		isLoaded = false;
		FontList = new Dictionary<Font, FontResource>();
	}
}

public class FontManager_old
{
	static GameObject textPrefab = null;
	static GameObject smalltextPrefab = null;
	static TextMesh textMeshPrefab = null;
	static float indentScale = 1.01f;
	static float rubyPosScaleA = 1 / 6.0f;
	static float rubyPosScaleB = 5 / 6.0f;
	static public GameObject TextPrefab { get { if (!isLoaded) { LoadFontSettings(); } return textPrefab; } }
	static public GameObject SmallTextPrefab { get { if (!isLoaded) { LoadFontSettings(); } return smalltextPrefab; } }
	static public TextMesh TextMeshPrefab { get { if (!isLoaded) { LoadFontSettings(); } return textMeshPrefab; } }
	static public float IndentScale { get { if (!isLoaded) { LoadFontSettings(); } return indentScale; } }
	static public float RubyPosScaleA { get { if (!isLoaded) { LoadFontSettings(); } return rubyPosScaleA; } }
	static public float RubyPosScaleB { get { if (!isLoaded) { LoadFontSettings(); } return rubyPosScaleB; } }
	static private bool isLoaded = false;
	static private void LoadFontSettings()
	{
		if (!isLoaded)
		{
			isLoaded = true;
			if (textPrefab == null) { textPrefab = Resources.Load<GameObject>("Prefab/Text"); }
			if (smalltextPrefab == null) { smalltextPrefab = Resources.Load<GameObject>("Prefab/SmallText"); }
			if (textMeshPrefab == null) { textMeshPrefab = Resources.Load<TextMesh>("Prefab/TextMesh"); }
		}
	}
	static public void ClearCache()
	{
		Debug.Log("ClearCache");
		isLoaded = false;
		textPrefab = null;
		smalltextPrefab = null;
		textMeshPrefab = null;
	}
}
