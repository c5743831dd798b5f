/*
 * Builds gallery groups from the def/gallerydef text and tracks which entries the save data marks
 * as open. LoadGalleryDef reads each CSV line as id, group number, thumbnail, path and open flag.
 * It appends a GalleryFileData to that group's GalleryData, creating the group on its first line.
 * OpenGalleryByImage sets the gallery flag of image entries whose path matches, and
 * GetGalleryCount and GetOpened read those flags back. Those two do not load the definition
 * themselves, so until another method has loaded it they report every group as unknown.
 */
using System.Collections.Generic;
using UnityEngine;


public class GalleryData
{
    public string thumb = "";
    public List<GalleryFileData> datas = new List<GalleryFileData>();

    public GalleryData(string thumb)
    {
        this.thumb = thumb;
    }

	public void AddData(int id, string path, int openFlag)
	{
		datas.Add( new GalleryFileData(id, path, openFlag) );
	}

	public void AddData(int id, GalleryType type, string path, int openFlag)
	{
		datas.Add( new GalleryFileData(id, type, path, openFlag) );
	}
}

public class GalleryFileData
{
	public GalleryType type;
	public int id = -1;
	public string path = "";
	public int openFlag = -1;

	public GalleryFileData(int id, string path, int openFlag)
	{
		this.id = id;
		this.path = path;
		this.openFlag = openFlag;
		// This constructor never assigns type, so it is still its default here. The path is tried
		// as a video clip, and Movie is chosen only when that load returns non-null; otherwise the
		// next line picks Image.
		if (type == default(GalleryType) && AssetBundleManager.LoadVideoClip(path) != null) type = GalleryType.Movie;
		if (type == default(GalleryType)) type = GalleryType.Image;
	}
	
	public GalleryFileData(int id, GalleryType type, string path, int openFlag)
	{
		this.id = id;
		this.type = type;
		this.path = path;
		this.openFlag = openFlag;
	}

}

public class GalleryDataManager
{
	static bool isLoaded = false;
	static Dictionary<int, GalleryData> galleryDatas = new Dictionary<int, GalleryData>();
	static int GalleryMaxNumber = -1;

	static void LoadGalleryDef()
	{
		if(!isLoaded)
		{
			isLoaded = true;
			var lines = Script.LoadTextAndSplit("def/gallerydef");
			foreach(var line in lines)
			{
				var datas = Script.SplitCSV(line);
				// Lines with fewer than five fields, or whose id, group or flag do not parse as
				// integers, are skipped without notice. For example, "3,1,a,b,12" adds id 3 with
				// flag 12 to group 1.
				if(datas.Length >= 5)
				{
					int id = -1;
					int groupNo = -1;
					int openFlag = -1;
					if(int.TryParse(datas[0], out id) && int.TryParse(datas[1], out groupNo) && int.TryParse(datas[4], out openFlag))
					{
						string thumb = datas[2];
						string path = datas[3];

						// The thumbnail comes from the first valid line of a group; thumbnails on
						// later lines for that group are ignored.
						if(!galleryDatas.ContainsKey(groupNo)) galleryDatas.Add(groupNo ,new GalleryData(thumb));
						if(galleryDatas.ContainsKey(groupNo)) galleryDatas[groupNo].AddData(id, path, openFlag);
					}
				}
			}
		}
	}
	// get max group number
	static public int GetGalleryMaxNumber()
	{
		// The result is cached once it is non-negative. With no groups it stays -1, so this loop
		// runs again on every call.
		if(GalleryMaxNumber < 0)
		{
			LoadGalleryDef();
			foreach(var key in galleryDatas.Keys)
			{
				if(key > GalleryMaxNumber) GalleryMaxNumber = key;
			}
		}
		return GalleryMaxNumber;
	}


	static public GalleryData GetGalleryData(int number)
	{
		LoadGalleryDef();
		if(galleryDatas.ContainsKey(number))
		{
			return galleryDatas[number];
		}
		return null;
	}
  
  // 背景画像の専用回想モード
  static public void OpenGalleryByImage(string image)
  {
      if(string.IsNullOrEmpty(image))
        return;
        
      LoadGalleryDef();
      foreach(var key in galleryDatas.Keys)
      {
          foreach (var data in galleryDatas[key].datas)
          {
              if (data.type == GalleryType.Image)
              {
                  // This matches the exact path of Image entries only, and sets the entry's openFlag,
                  // which the gallery reads.
                  if (image.Equals(data.path) && !SaveData.GetFlag(FlagType.Gallery, data.openFlag))
                  {
                    SaveData.SetFlag(FlagType.Gallery, data.openFlag);
                  }
              }
          }
      }
  }

	// get open data
	static public bool GetGalleryCount(int number, out int count, out int opened)
	{
		count = 0;
		opened = 0;
		if(galleryDatas.ContainsKey(number))
		{
			foreach(var data in galleryDatas[number].datas)
			{
				count++;
				if(SaveData.GetFlag(FlagType.Gallery, data.openFlag)) opened++;
			}
			return true;
		}
		return false;
	}

	// get opened data
	static public List<GalleryFileData> GetOpened(int number)
	{
		List<GalleryFileData> result = new List<GalleryFileData>();
		if(galleryDatas.ContainsKey(number))
		{
			foreach(var data in galleryDatas[number].datas)
			{
				if(SaveData.GetFlag(FlagType.Gallery, data.openFlag)) result.Add(data);
			}
		}
		return result;
	}
}
