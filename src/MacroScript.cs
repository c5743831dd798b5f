/*
 * Reads a text resource of bracket-tagged blocks into a table keyed by block name, then hands out
 * one block's lines in order. Initialize loads the table and rewinds. Run selects a block and
 * rewinds the shared cursor. Each GetNext call advances that cursor and yields the next line until
 * the block runs out. A key that is not in the table selects nothing, so GetNext then returns
 * false.
 */
using System.Collections.Generic;

public class MacroScript
{
	/// <summary>
	/// A later block with the same name replaces the earlier one. The table is never cleared, so
	/// reloading keeps entries whose names no longer appear.
	/// </summary>
	Dictionary<string, MacroData>		macroData						= new Dictionary<string, MacroData>();
	string								executionKey					= "";

	/// <summary>
	/// Starts at -1 because GetNext increments before reading, so the first call reads element 0.
	/// </summary>
	int									Index							= -1;

	//=========================================
	//
	//=========================================
	public void Initialize()
	{
		LoadMacroData();

		executionKey		= "";
		Index				= -1;
	}

	//=========================================
	//
	//=========================================
	public void Run(string macroKey)
	{
		if(macroData.ContainsKey(macroKey)){
			executionKey		= macroKey;
		}else{
			executionKey		= "";
		}

		Index				= -1;
	}

	//=========================================
	//
	//=========================================
	public bool GetNext(out string str)
	{
		// The cursor keeps growing after the end, so further calls stay false. For example, a
		// 2-line block yields true, true, false, false.
		Index++;

		if(!string.IsNullOrEmpty(executionKey)
		&& macroData.ContainsKey(executionKey)
		&& Index < macroData[executionKey].Data.Count)
		{
			str		= macroData[executionKey].Data[Index];
			return true;

		}else{
			str		= "";
			return false;
		}
	}

	//=========================================
	//
	//=========================================
	public void LoadMacroData()
	{
		// "\r\n" is listed first so a CRLF pair counts as one break, not two breaks with an empty
		// line between them.
		string[] datalist	= Game.readText("script/macro").Split(new string[]{"\r\n", "\n", "\r"}, System.StringSplitOptions.None);

		string macroName							= "";
		List<string> macroStrings					= new List<string>();
		for(int i = 0; i < datalist.Length; i++){

			string str					= datalist[i];
			str.Replace(" ", "");

			// A tag is a line that starts with '[' and contains ']'. The text up to the first ']'
			// is split on spaces, and empty pieces are dropped, so repeated spaces are harmless.
			if(str.StartsWith("[") && str.Contains("]")){
				List<string> list		= new List<string>(str.Substring(1, str.IndexOf("]") - 1).Split(" ", System.StringSplitOptions.None));
				list.RemoveAll((item) => item.Equals(""));

				string command			= list[0];
				list.RemoveAt(0);

				switch(command){
				// "[macro name=X]" opens block X and discards any lines gathered for a block that
				// was never closed. A macro tag without a non-empty name= value changes nothing.
				case "macro":
					for(int j = 0; j < list.Count; j++){
						string key		= "";
						string value	= "";
						if(GetParam(list[j], out key, out value)){
							if(!string.IsNullOrEmpty(key)){
								switch(key){
								case "name":
									if(!string.IsNullOrEmpty(value)){
										macroName		= value;
										macroStrings.Clear();
									}
									break;
								}
							}
						}
					}

					break;
				// Stores a copy of the gathered lines under the current name, then resets the name
				// and the buffer for the next block.
				case "endmacro":
					if(macroData.ContainsKey(macroName)){
						macroData[macroName]		= new MacroData(macroName, macroStrings);
					}else{
						macroData.Add(macroName, new MacroData(macroName, macroStrings));
					}

					macroName		= "";
					macroStrings.Clear();
					break;

				// Unknown tags inside an open block are kept verbatim as lines, so they reach
				// GetNext's consumer untouched.
				default:
					if(!string.IsNullOrEmpty(macroName)){
						macroStrings.Add(str);
					}
					break;
				}
			}else{
				// Plain lines, blank ones included, are kept only while a block is open. Text
				// outside blocks is ignored.
				if(!string.IsNullOrEmpty(macroName)){
					macroStrings.Add(str);
				}
			}

		}
	}

	//=========================================
	//
	//=========================================
	private bool GetParam(string param, out string key, out string value)
	{
		// Splits at the first '=' only. For example, "name=a=b" gives key "name" and value "a=b".
		// Without '=', it returns false and both outputs are empty.
		int n		= param.IndexOf("=");

		if(n < 0){
			key			= "";
			value		= "";
			return false;
		}else{
			key			= param.Substring(0, n);
			value		= param.Substring(n + 1);
			return true;
		}
	}

}
