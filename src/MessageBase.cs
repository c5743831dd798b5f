/*
 * Types a message out one character at a time. Mes cleans each @n-separated line, records ruby
 * spans, measures a full-width glyph, wraps the text and places each ruby above its base. Update
 * grows a character count from MessageSpeed. Apply then writes that prefix of the wrapped text to
 * every TextMesh and reveals each ruby once its base is shown.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// メッセージ表示の基底クラス。文字送りの速さ（SaveData.Common.MessageSpeed）で一文字ずつ表示する。
/// 階層は this → parentObject（吹き出しで動かす）→ messageParent（文字の左上）→ テキスト。
/// </summary>
public abstract class MessageBase : MonoBehaviour
{
	public int Priority;
	public int fontSize;
	public int rubySize;
	public Color color = Color.white;

	public GameObject parentObject;
	public GameObject messageParent;

	/// <summary>
	/// 文字の領域の大きさ（ピクセル）
	/// </summary>
	public float Width { get; protected set; }
	public float Height { get; protected set; }

	/// <summary>
	/// 最後の文字の右下の位置（this からの相対）
	/// </summary>
	public int MesLastX { get; protected set; }
	public int MesLastY { get; protected set; }

	protected virtual bool RubyActive { get { return false; } }

	// 表示位置と折り返し幅（サブクラスで定義ファイルを変える）
	protected virtual int PosX { get { return GameInitialize.DEFINITION.MESSAGE.posX; } }
	protected virtual int PosY { get { return GameInitialize.DEFINITION.MESSAGE.posY; } }
	protected virtual int DefaultFontSize { get { return GameInitialize.DEFINITION.MESSAGE.fontSize; } }
	protected virtual float WrapWidth { get { return MyResolutionSystem.EngineResolutionX - PosX * 2; } }

	GameObject textObject;
	string text = "";
	float count;
	int shown = -1;
	bool skipping;

	// ルビ：読みの文字と、親文字の最後の文字の表示位置（text の添字）
	List<GameObject> rubyObjects = new List<GameObject>();
	List<int> rubyEnds = new List<int>();
	// Wrap が求める、改行前の文字ごとの text の添字・横位置・行
	List<int> charIndex = new List<int>();
	List<float> charX = new List<float>();
	List<int> charLine = new List<int>();
	// 表示される全角一文字の幅と、行の送り
	float em, linePitch;

	protected virtual void Start()
	{
		Setup();
	}

	void Setup()
	{
		// Returns at once when parentObject is already set, so Start and Mes can both call it. The
		// fontSize default and the position are applied only on the run that builds the hierarchy.
		if (parentObject != null) return;
		if (fontSize <= 0) fontSize = DefaultFontSize;
		transform.localPosition = new Vector3(PosX - MyResolutionSystem.EngineResolutionX / 2f, MyResolutionSystem.EngineResolutionY / 2f - PosY, -Priority);
		parentObject = new GameObject("parent");
		parentObject.transform.SetParent(transform, false);
		messageParent = new GameObject("message");
		messageParent.transform.SetParent(parentObject.transform, false);
	}

	protected virtual void Update()
	{
		if (textObject == null || shown >= text.Length) return;
		// MessageSpeed 0.2 で一文字 0.02 秒
		float wait = SaveData.Common.MessageSpeed * 0.1f;
		// count is measured in characters. With MessageSpeed 0.2, wait is 0.02 s, so a 1/60 s
		// frame adds about 0.83. A speed of zero or less shows the whole text at once.
		count = wait <= 0 ? text.Length : count + Time.deltaTime / wait;
		Apply();
	}

	/// <summary>
	/// メッセージを表示する。skip なら全文を一度に出す。表示する文（折り返しの改行込み）を返す
	/// </summary>
	public virtual string Mes(string message, bool skip = false)
	{
		Setup();
		if (textObject != null) Destroy(textObject);
		foreach (GameObject g in rubyObjects) Destroy(g);
		rubyObjects.Clear();
		rubyEnds.Clear();

		// @n で改行。各行はセーブ一覧と同じ規則で制御コードを取り除く
		List<string> lines = new List<string>();
		// %rbs親文字(読み)%rbe の親文字の位置（改行前の文の添字）、長さ、読み
		List<KeyValuePair<int, int>> rubySpans = new List<KeyValuePair<int, int>>();
		List<string> readings = new List<string>();
		int offset = 0;
		foreach (string part in (message ?? "").Split(new string[] { "@n" }, System.StringSplitOptions.None))
		{
			foreach (Match m in Regex.Matches(part, "%rbs([^(\\[{]+)[(\\[{]([^)\\]}]*)[)\\]}]"))
			{
				// 空の文は全角空白になるので、先頭の親文字は 0
				int start = m.Index == 0 ? 0 : Localize.ScriptMes(part.Substring(0, m.Index)).Length;
				rubySpans.Add(new KeyValuePair<int, int>(offset + start, Localize.ScriptMes(m.Groups[1].Value).Length));
				readings.Add(m.Groups[2].Value);
			}
			string line = Localize.ScriptMes(part);
			lines.Add(line);
			// The +1 covers the \n that string.Join puts between lines, so a 3-character first
			// line makes the next line start at 4.
			offset += line.Length + 1;
		}
		string plain = string.IsNullOrEmpty(message) ? "" : string.Join("\n", lines);

		textObject = Game.NewText(PosX, PosY, Priority, "", fontSize, new Rect(), color, Game.TextAlign.None);
		textObject.name = "text";
		// 折り返しは表示される大きさで測る
		TextMesh mesh = textObject.GetComponent<TextMesh>();
		// Measuring one and then two sample glyphs in the real TextMesh gives em, the full-width
		// character width, and linePitch, the extra height of a second line, both at the displayed
		// font size.
		mesh.text = "あ";
		em = textObject.Width();
		float height = textObject.Height();
		mesh.text = "あ\nあ";
		linePitch = textObject.Height() - height;
		text = Wrap(plain);
		textObject.transform.SetParent(messageParent.transform);
		textObject.transform.localPosition = Vector3.zero;

		// ルビは rubySize（未設定なら本文の半分）で親文字の上の中央に置く
		int size = rubySize > 0 ? rubySize : fontSize / 2;
		FontResource font = FontManager.GetSystemFontResource();
		for (int i = 0; RubyActive && i < rubySpans.Count; i++)
		{
			int start = rubySpans[i].Key, end = start + rubySpans[i].Value - 1;
			// Spans with no base characters, with a base past the last character of plain, or with
			// an empty reading get no ruby.
			if (rubySpans[i].Value <= 0 || end >= charIndex.Count || readings[i].Length == 0) continue;
			float baseWidth = charX[end] + CharWidth(plain[end]) - charX[start];
			GameObject ruby = Game.NewText(0, 0, Priority, readings[i], size, new Rect(), color, Game.TextAlign.None);
			ruby.name = "ruby";
			float width = ruby.Width();
			// 親文字の字面の上端（行の上端から全角の高さ × A 下）に、ルビの字面の下端（ルビの上端から高さ × B）を合わせる
			float y = -charLine[start] * linePitch - height * font.RubyPosScaleA + ruby.Height() * font.RubyPosScaleB;
			ruby.transform.SetParent(messageParent.transform);
			// Centres the reading over the base: a 48-pixel base under a 36-pixel reading puts the
			// ruby at charX[start] + 6.
			ruby.transform.localPosition = new Vector3(charX[start] + (baseWidth - width) / 2, y, 0);
			rubyObjects.Add(ruby);
			// Stores the wrapped-text index of the last base character, since Wrap may have
			// inserted breaks before it.
			rubyEnds.Add(charIndex[end]);
		}

		skipping = skip;
		count = skip ? text.Length : 0;
		shown = -1;
		Apply();
		return text;
	}

	// 全文を表示し終えたか
	public bool Check()
	{
		return shown >= text.Length;
	}

	/// <summary>
	/// 表示途中なら全文を出して false、表示し終えていれば true（次へ進める）
	/// </summary>
	public bool Submit()
	{
		if (!Check())
		{
			Skip();
			return false;
		}
		return true;
	}

	/// <summary>
	/// 全文を表示する。表示途中だったら true
	/// </summary>
	public bool Skip()
	{
		bool typing = !Check();
		count = text.Length;
		Apply();
		return typing;
	}

	public bool IsSkipping()
	{
		return skipping;
	}

	void Apply()
	{
		int n = Mathf.Min(text.Length, (int)count);
		// Skips work while the whole-character count is unchanged, so Update rewrites the meshes
		// only when a new character appears.
		if (n == shown || textObject == null) return;
		shown = n;
		string s = text.Substring(0, n);
		// 影・縁取りの複製も同じ文にする
		foreach (TextMesh tm in textObject.GetComponentsInChildren<TextMesh>(true))
		{
			tm.text = s;
		}
		// ルビは親文字を出し終えてから出す
		for (int i = 0; i < rubyObjects.Count; i++)
		{
			rubyObjects[i].SetActive(n > rubyEnds[i]);
		}
	}

	float CharWidth(char c)
	{
		// ASCII and the halfwidth range U+FF61 to U+FF9F count as half an em. With em 24, 'A' is
		// 12 wide and 'あ' is 24.
		return c < 0x80 || (c >= 0xff61 && c <= 0xff9f) ? em * 0.5f : em;
	}

	// 折り返し幅で改行を入れ、Width/Height/MesLastX/MesLastY と文字ごとの位置を求める
	string Wrap(string s)
	{
		StringBuilder sb = new StringBuilder();
		float x = 0, maxX = 0;
		int lineCount = 1;
		charIndex.Clear();
		charX.Clear();
		charLine.Clear();
		foreach (char c in s)
		{
			bool newline = c == '\n';
			float w = newline ? 0 : CharWidth(c);
			// 句読点は行頭に来ないように、はみ出しを許す
			if (!newline && x + w > WrapWidth && x > 0 && c != '、' && c != '。')
			{
				// The x > 0 test keeps at least one character on each line, even one wider than
				// WrapWidth. With WrapWidth 100 and em 20, a sixth full-width character moves to a
				// new line.
				sb.Append('\n');
				x = 0;
				lineCount++;
			}
			// Indexes are taken after any inserted break, so charIndex maps each plain character
			// to its place in the wrapped text.
			charIndex.Add(sb.Length);
			charX.Add(x);
			charLine.Add(lineCount - 1);
			sb.Append(c);
			if (newline)
			{
				x = 0;
				lineCount++;
				continue;
			}
			x += w;
			maxX = Mathf.Max(maxX, x);
		}
		Width = maxX;
		Height = s.Length == 0 ? 0 : lineCount * linePitch;
		MesLastX = (int)x;
		// The value is negative because the local y axis points up. MesLastX is the x after the
		// last character on the final line.
		MesLastY = -(int)(lineCount * linePitch);
		return sb.ToString();
	}
}
