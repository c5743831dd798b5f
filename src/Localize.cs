/*
 * Turns script messages into plain display text and loads per-language strings from tab-separated
 * files. ScriptMes rejects messages tagged with another language, rewrites shorthand markers and
 * splits on "@n". It then walks each character, dropping control codes and, in ruby mode,
 * bracketed readings. getLocalizeData loads a file under "localize/" on the first request for it
 * and caches the LocalizeFile in the static LocalizeData, so later lookups for that name reuse it.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Localize {
	private static readonly StringListBase JP = new StringListJP();

	public static Dictionary<string, LocalizeFile> LocalizeData = new Dictionary<string, LocalizeFile>();

	public static StringListBase StringData { get { return JP; } }

	public static string ScriptMes(string message) {
		return ScriptMes(message, null);
	}

	public static string ScriptMes(string message, string language) {
		// 言語データが違う場合使用させない
		if (!string.IsNullOrEmpty(language)) {
			if (language.Equals(GameInitialize.Lang.ToString()) == false) {
				return Localize.StringData.SAVE_DIFFERENT_LANGUAGE_MESSAGE;
			}
		}

		StringBuilder resultText = new StringBuilder();

		string ptn = "(%dot\\()(.+?)(\\))";
		// Rewrites "%dot(X)" as "%dtsX%dte" so the loop below strips both four-character markers:
		// "%dot(abc)" yields "abc".
		message = Regex.Replace(message, ptn, m => "%dts" + m.Groups[2] + "%dte");

		message = message.Replace("@s", "　");

		// Segments are joined back with no separator, so "@n" markers simply vanish; an empty
		// segment contributes one full-width space.
		string[] scriptStatements = message.Split(new string[] { "@n" }, System.StringSplitOptions.None);

		bool isHorrorMode = false;
		bool ruby_mode = false;
		int kakko_count = 0;

		for (int i = 0; i < scriptStatements.Length; i++) {
			string text = scriptStatements[i];
			if (text.Length == 0) {
				text = "　";
			}
			for (int j = 0; j < text.Length; j++) {
				string now_c = text.Substring(j, 1);
				if (now_c == "%") {
					string now_c1 = text.Substring(j + 1, 1);
					if (now_c1 == "%") {
						// "%%" skips the second '%' and falls through, so a single "%" is output.
						j++;
					} else if (now_c1 == "[") {
						int jc = text.IndexOf("]", j + 2);
						// "%[...]" is dropped up to its ']' only when at least one character lies
						// between the brackets; with "%[]" the code falls through and outputs its
						// '%'.
						if (jc > j + 2) {
							j = jc;
							continue;
						}
					} else {
						string code = text.Substring(j + 1, 2);
						string code_status = text.Substring(j + 3, 1);
						if (code == "ho" && SaveData.GetFlag(FlagType.System, GameInitialize.HorrorFlag)) {
							if (code_status == "s") {
								isHorrorMode = true;
							} else if (code_status == "e") {
								isHorrorMode = false;
							}
						} else if (code == "co") {
						} else if (code == "wt") {
						} else if (code == "sp") {
						} else if (code == "qu") {
						} else if (code == "dt") {
						} else if (code == "rb") {
							if (code_status == "s") {
								ruby_mode = true;
							} else {
								ruby_mode = false;
							}
						}
						// Every other code is a four-character marker such as "%rbs" or "%coe".
						// Only "ho" (while the system flag is set) and "rb" change state; the rest
						// are just removed.
						j += 3;
						continue;
					}
				}

				// ホラーモード
				if (isHorrorMode && now_c.IndexOfAny(new char[] { '(', ')', '{', '}', '[', ']' }) == -1) {
					// Brackets survive horror masking, so ruby parsing still sees them.
					now_c = "×";
				}

				// かっこルビモード
				if (ruby_mode && now_c.IndexOfAny(new char[] { '(', '{', '[' }) != -1) {
					if (now_c == "(") kakko_count = 1;
					else if (now_c == "{") kakko_count = 2;
					else if (now_c == "[") kakko_count = 3;
				} else {
					if (ruby_mode && (now_c == ")" && kakko_count == 1 || now_c == "}" && kakko_count == 2 || now_c == "]" && kakko_count == 3)) {
						kakko_count = 0;
						// Only characters at bracket depth zero reach the output: "%rbs漢(かん)%rbe"
						// yields "漢", with the reading and both brackets dropped. Outside ruby
						// mode, brackets are ordinary characters.
						continue;
					}

					if (!(kakko_count == 2 || kakko_count == 3) || !SaveData.Common.RubyMode) {
						if (kakko_count == 0) {
							resultText.Append(now_c);
						}
					}
				}
			}
		}

		return resultText.ToString();
	}

	// Localizeデータから値を取り出します
	public static bool getLocalizeData(string fileName, string key, Language lang, out string value) {
		if (!LocalizeData.ContainsKey(fileName)) {
			// The entry is added first, so the file is read only on the first request for that
			// name.
			LocalizeData.Add(fileName, new LocalizeFile());
			LocalizeData[fileName].readFrom("localize/" + fileName);
		}
		if (LocalizeData[fileName].getValue(key, lang, out value)) {
			return true;
		} else {
			// getValue also sets "" on a miss; the bool lets callers tell a missing key from a
			// present but empty value.
			value = "";
			return false;
		}
	}

	// Localizeデータから値を取り出します
	public static string getLocalizeData(string fileName, string key, Language lang) {
		if (!LocalizeData.ContainsKey(fileName)) {
			LocalizeData.Add(fileName, new LocalizeFile());
			LocalizeData[fileName].readFrom("localize/" + fileName);
		}
		string s = "";
		// The found flag is ignored, so a miss and an empty value both return "".
		LocalizeData[fileName].getValue(key, lang, out s);
		return s;
	}
}

// チャプタータイトルなどを管理するクラス
public class LocalizeFile {
	public Dictionary<string, Dictionary<Language, string>> data = new Dictionary<string, Dictionary<Language, string>>();

	// ファイルを読み込みます。
	public void readFrom(string path, bool additive = false) {

		if (!additive) {
			// A non-additive read replaces the whole table; additive reads merge, with the newer
			// line winning on a repeated key.
			data = new Dictionary<string, Dictionary<Language, string>>();
		}

		//ファイルパスを指定し、ファイルの各行をリストに読み込む
		string[] textLines = Game.readText(path).Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None);

		foreach (var textLine in textLines) {
			// 空文字列がある行はスルーする。
			if (string.IsNullOrEmpty(textLine)) continue;

			//ファイルから読み込んだ一行分の文字列をタブで複数の文字列に分割し、配列に格納する。
			string[] words = textLine.Split(new string[] { "\t" }, System.StringSplitOptions.None);
			string key = words[0];
			if (string.IsNullOrEmpty(key)) continue;
			Dictionary<Language, string> langs = new Dictionary<Language, string>();
			int i = 0;
			foreach (Language lang in System.Enum.GetValues(typeof(Language))) {
				i++;
				// The column after the key at position i goes to the i-th language in
				// Enum.GetValues order, and missing columns become "". With three languages, a
				// line holding key K followed by tab-separated A and B maps them to A, B and "".
				if (i < words.Length) {
					langs.Add(lang, words[i]);
				} else {
					langs.Add(lang, "");
				}
			}

			if (data.ContainsKey(key)) {
				Debug.Log("[LocalizeFile]keyが重複しています。下の行を優先します。key=" + key);
				data[key] = langs;
			} else {
				data.Add(key, langs);
			}
		}
	}

	// keyの言語に応じた文字列を取り出します。
	// 見つからなかった場合、空文字列を返します。
	public bool getValue(string key, Language lang, out string value) {
		// 文字列が見つかった場合
		if (!string.IsNullOrEmpty(key) && data.ContainsKey(key) && data[key].ContainsKey(lang)) {
			value = data[key][lang];
			return true;
		}

		// 見つからなかった場合。空文字列を返す
		Debug.Log("keyがありません。key=" + key);
		value = "";
		return false;
	}
}
