/*
 * Holds a named macro's lines; the constructor copies the given list, so the caller may clear and
 * reuse it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class MacroData
{
	string					name						= "";
	List<string>			data						= new List<string>();

	public string Name { get{ return name; } }
	public List<string> Data { get{ return data; } }

	public MacroData(string name, List<string> data)
	{
		this.name = name;
		this.data = new List<string>(data);
	}
}
