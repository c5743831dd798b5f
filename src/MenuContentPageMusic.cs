/*
 * Plain data holders. One holds a licence page title and text; the other holds a music track whose
 * clip is loaded from the sound folder through AssetBundleManager on first use and reused after
 * that.
 */
using UnityEngine;

public class LicensePageData
{
	public string Title;
	public string Text;

	public LicensePageData(string Title, string Text)
	{
		this.Title = Title;
		this.Text = Text;
	}
}

public class MusicData
{
	public string Title;
	public string FileName;

	private AudioClip clip;

	public MusicData(string title, string file)
	{
		Title = title;
		FileName = file;
	}

	public AudioClip LoadClip()
	{
		if( clip == null ) {
			clip = AssetBundleManager.LoadClip("sound/" + FileName, true);
		}

		return clip;
	}
}
