/*
 * Holds one end-list entry: two flag numbers, images for each state, and an action type with
 * string parameters.
 */
using UnityEngine;

internal struct EndListData {
	internal int flag;
	internal int flag_read;
	internal string onImage;
	internal string offImage;
	internal string noImage;
	internal string onImage_read;
	internal string offImage_read;

	internal EndListType type;
	internal System.Collections.Generic.List<string> param;
}

internal enum EndListType {
	NONE,
	JUMP, 
	VOICE, 
	VOICE_RANDOM
}
