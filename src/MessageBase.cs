using System.Collections.Generic;
using System.Text;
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

	protected virtual void Start()
	{
		Setup();
	}

	void Setup()
	{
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
		count = wait <= 0 ? text.Length : count + Time.deltaTime / wait;
		Apply();
	}

	/// <summary>
	/// メッセージを表示する。skip なら全文を一度に出す。表示する文（改行込み）を返す
	/// </summary>
	public virtual string Mes(string message, bool skip = false)
	{
		Setup();
		if (textObject != null) Destroy(textObject);

		// @n で改行。各行はセーブ一覧と同じ規則で制御コードを取り除く
		List<string> lines = new List<string>();
		foreach (string part in (message ?? "").Split(new string[] { "@n" }, System.StringSplitOptions.None))
		{
			lines.Add(Localize.ScriptMes(part));
		}
		string plain = string.IsNullOrEmpty(message) ? "" : string.Join("\n", lines);
		text = Wrap(plain);

		textObject = Game.NewText(PosX, PosY, Priority, "", fontSize, new Rect(), color, Game.TextAlign.None);
		textObject.name = "text";
		textObject.transform.SetParent(messageParent.transform);
		textObject.transform.localPosition = Vector3.zero;

		skipping = skip;
		count = skip ? text.Length : 0;
		shown = -1;
		Apply();
		return plain;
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
		if (n == shown || textObject == null) return;
		shown = n;
		string s = text.Substring(0, n);
		// 影・縁取りの複製も同じ文にする
		foreach (TextMesh tm in textObject.GetComponentsInChildren<TextMesh>(true))
		{
			tm.text = s;
		}
	}

	float CharWidth(char c)
	{
		return c < 0x80 || (c >= 0xff61 && c <= 0xff9f) ? fontSize * 0.5f : fontSize;
	}

	// 折り返し幅で改行を入れ、Width/Height/MesLastX/MesLastY を求める
	string Wrap(string s)
	{
		StringBuilder sb = new StringBuilder();
		float x = 0, maxX = 0;
		int lineCount = 1;
		foreach (char c in s)
		{
			if (c == '\n')
			{
				sb.Append(c);
				x = 0;
				lineCount++;
				continue;
			}
			float w = CharWidth(c);
			// 句読点は行頭に来ないように、はみ出しを許す
			if (x + w > WrapWidth && x > 0 && c != '、' && c != '。')
			{
				sb.Append('\n');
				x = 0;
				lineCount++;
			}
			sb.Append(c);
			x += w;
			maxX = Mathf.Max(maxX, x);
		}
		float lineHeight = fontSize * 1.4f;
		Width = maxX;
		Height = s.Length == 0 ? 0 : lineCount * lineHeight;
		MesLastX = (int)x;
		MesLastY = -(int)(lineCount * lineHeight);
		return sb.ToString();
	}
}
