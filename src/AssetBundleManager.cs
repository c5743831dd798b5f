/*
 * Loads Unity asset bundles from StreamingAssets on demand, caches them by lowercase name, and
 * unloads the least recently requested ones when a category grows past its cap. LoadClip,
 * LoadTexture2D, LoadSprite and LoadVideoClip turn an asset path into a bundle name with
 * GetBundleNameByAssetPath. They take the asset name from the path, pick a LoadType from it, and
 * call LoadAssetBundle. LoadAssetBundle first trims the per-type recency lists through
 * unloadOldAssetBundle, then returns the cached bundle or reads and caches it. All state is
 * static, so every caller shares one cache and one set of lists.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class AssetBundleManager
{
    /// <summary>
    /// Selects the recency list that tracks a bundle. unloadOldAssetBundle caps None at 50, sound
    /// and voice at 10, background and popup at 5 and movie at 1. The ui and soundBGM lists are
    /// never trimmed, so bundles tracked only there stay loaded.
    /// </summary>
    public enum LoadType{
        None = 0,
        ui,
        sound,
        soundBGM,
        voice,
        background,
        popup,
        movie
    }
    /// <summary>
    /// Loaded bundles keyed by the lowercased bundle name, which is also the file's relative path
    /// under StreamingAssets.
    /// </summary>
    private static Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Each list holds bundle names from least to most recently requested; index 0 is the first one
    /// unloadOldAssetBundle tries to drop.
    /// </summary>
    private static List<string> KeyList = new List<string>();
    private static List<string> uiKeyList = new List<string>();
    private static List<string> soundKeyList = new List<string>();
    private static List<string> soundBGMKeyList = new List<string>();
    private static List<string> voiceKeyList = new List<string>();
    private static List<string> bgKeyList = new List<string>();
    private static List<string> popupKeyList = new List<string>();
    private static List<string> movieKeyList = new List<string>();

    /// <summary>
    /// Returns the bundle for bundleName, or null when the file is missing or cannot be loaded; the
    /// name is lowercased so lookups ignore case.
    /// </summary>
    public static AssetBundle LoadAssetBundle(string bundleName,LoadType type)
    {
        bundleName = bundleName.ToLower();

        // Trimming runs before the new name is added, so right after a call a list can hold one
        // more than its cap. With the movie cap of 1, a second movie leaves two names, and the
        // next call trims back to one before adding.
        unloadOldAssetBundle();

        if (assetBundles.ContainsKey(bundleName))
        {
            // A cache hit moves the name to the end of its type's list, marking it most recent. If
            // the bundle was first loaded under another type, Remove finds nothing and the name is
            // added here too, so it can sit in two lists.
            switch (type)
            {
                case LoadType.None:
                    KeyList.Remove(bundleName);
                    KeyList.Add(bundleName);
                    break;
                case LoadType.ui:
                    uiKeyList.Remove(bundleName);
                    uiKeyList.Add(bundleName);
                    break;
                case LoadType.sound:
                    soundKeyList.Remove(bundleName);
                    soundKeyList.Add(bundleName);
                    break;
                case LoadType.soundBGM:
                    soundBGMKeyList.Remove(bundleName);
                    soundBGMKeyList.Add(bundleName);
                    break;
                case LoadType.voice:
                    voiceKeyList.Remove(bundleName);
                    voiceKeyList.Add(bundleName);
                    break;
                case LoadType.background:
                    bgKeyList.Remove(bundleName);
                    bgKeyList.Add(bundleName);
                    break;
                case LoadType.popup:
                    popupKeyList.Remove(bundleName);
                    popupKeyList.Add(bundleName);
                    break;
                case LoadType.movie:
                    movieKeyList.Remove(bundleName);
                    movieKeyList.Add(bundleName);
                    break;
            }

            return assetBundles[bundleName];
        }

        // A missing file returns null and caches nothing, so a later call checks the disk again; a
        // null from LoadFromFile is likewise not cached.
        var loadpath = System.IO.Path.Combine(Application.streamingAssetsPath, bundleName);

        if (File.Exists(loadpath))
        {
            var bundle = AssetBundle.LoadFromFile(loadpath);

            if (bundle != null)
            {
                assetBundles.Add(bundleName, bundle);
                switch (type)
                {
                    case LoadType.None:
                        KeyList.Add(bundleName);
                        break;
                    case LoadType.ui:
                        uiKeyList.Add(bundleName);
                        break;
                    case LoadType.sound:
                        soundKeyList.Add(bundleName);
                        break;
                    case LoadType.soundBGM:
                        soundBGMKeyList.Add(bundleName);
                        break;
                    case LoadType.voice:
                        voiceKeyList.Add(bundleName);
                        break;
                    case LoadType.background:
                        bgKeyList.Add(bundleName);
                        break;
                    case LoadType.popup:
                        popupKeyList.Add(bundleName);
                        break;
                    case LoadType.movie:
                        movieKeyList.Add(bundleName);
                        break;
                }
            }

            return bundle;
        }
        return null;
    }

    /// <summary>
    /// For each capped list, walks from the oldest entry and unloads until the list fits. An entry
    /// for which SoundController.isUse returns true is skipped by advancing i, and the test Count
    /// &gt; cap + i keeps skipped entries from counting against the cap. Example with cap 10 and 12
    /// sound names whose first is in use: i becomes 1, the second name is removed, and 11 remain,
    /// ten counted plus the kept one at the front.
    /// </summary>
    public static void unloadOldAssetBundle()
    {
        int i = 0;
        while (KeyList.Count > 50+i)
        {
            if (SoundController.isUse(KeyList[i]))
            {
                i++;
                continue;
            }
            if (assetBundles.ContainsKey(KeyList[i]))
            {
                // Unload(false) frees the bundle but leaves assets already loaded from it in
                // place. The ContainsKey check matters because a name can be in two lists and may
                // already have been unloaded through the other one.
                assetBundles[KeyList[i]].Unload(false);
                assetBundles.Remove(KeyList[i]);
            }
            KeyList.RemoveAt(i);
        }

        i = 0;
        while (soundKeyList.Count > 10+i)
        {
            if (SoundController.isUse(soundKeyList[i]))
            {
                i++;
                continue;
            }
            if (assetBundles.ContainsKey(soundKeyList[i]))
            {
                assetBundles[soundKeyList[i]].Unload(false);
                assetBundles.Remove(soundKeyList[i]);
            }
            soundKeyList.RemoveAt(i);
        }

        i = 0;
        while (voiceKeyList.Count > 10 + i)
        {
            if (SoundController.isUse(voiceKeyList[i]))
            {
                i++;
                continue;
            }
            if (assetBundles.ContainsKey(voiceKeyList[i]))
            {
                assetBundles[voiceKeyList[i]].Unload(false);
                assetBundles.Remove(voiceKeyList[i]);
            }
            voiceKeyList.RemoveAt(i);
        }

        i = 0;
        while (bgKeyList.Count > 5+i)
        {
            if (SoundController.isUse(bgKeyList[i]))
            {
                i++;
                continue;
            }
            if (assetBundles.ContainsKey(bgKeyList[i]))
            {
                assetBundles[bgKeyList[i]].Unload(false);
                assetBundles.Remove(bgKeyList[i]);
            }
            bgKeyList.RemoveAt(i);
        }

        i = 0;
        while (popupKeyList.Count > 5+i)
        {
            if (SoundController.isUse(popupKeyList[i]))
            {
                i++;
                continue;
            }
            if (assetBundles.ContainsKey(popupKeyList[i]))
            {
                assetBundles[popupKeyList[i]].Unload(false);
                assetBundles.Remove(popupKeyList[i]);
            }
            popupKeyList.RemoveAt(i);
        }

        i = 0;
        while (movieKeyList.Count > 1+i)
        {
            if (SoundController.isUse(movieKeyList[i]))
            {
                i++;
                continue;
            }
            if (assetBundles.ContainsKey(movieKeyList[i]))
            {
                assetBundles[movieKeyList[i]].Unload(false);
                assetBundles.Remove(movieKeyList[i]);
            }
            movieKeyList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Loads an AudioClip from the bundle named after path. Returns null for an empty path, an
    /// empty asset name, a missing bundle or a missing clip.
    /// </summary>
    public static AudioClip LoadClip(string path, bool isBGM = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        string bundleName = GetBundleNameByAssetPath(path);
        // The asset name is the text after the last '/'. With no '/', LastIndexOf gives -1, so the
        // whole path is used; a trailing '/' gives an empty name. Example: "sound/se/click" gives
        // "click".
        string assetName = path.Substring(path.LastIndexOf('/') + 1);
        LoadType type = LoadType.None;
        // isBGM wins over the path, and "voice/" is checked before "sound/", so "sound/voice/a" is
        // tracked as voice. Other paths fall to None.
        if (isBGM)
        {
            type = LoadType.soundBGM;
        }
        else if (path.Contains("voice/"))
        {
            type = LoadType.voice;
        }
        else if (path.Contains("sound/"))
        {
            type = LoadType.sound;
        }
        if (string.IsNullOrEmpty(bundleName))
        {
            return null;
        }
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }
        AssetBundle bundle = LoadAssetBundle(bundleName, type);
        if (bundle != null)
        {
            AudioClip clip = bundle.LoadAsset<AudioClip>(assetName);
            if (clip != null)
            {
                return clip;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads a Texture2D the same way as LoadClip, choosing ui, background or popup from the path
    /// in that order, else None.
    /// </summary>
    public static Texture2D LoadTexture2D(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        string bundleName = GetBundleNameByAssetPath(path);
        string assetName = path.Substring(path.LastIndexOf('/') + 1);
        LoadType type = LoadType.None;
        if (path.Contains("ui/"))
        {
            type = LoadType.ui;
        }
        else if (path.Contains("background/"))
        {
            type = LoadType.background;
        }
        else if (path.Contains("popup/"))
        {
            type = LoadType.popup;
        }
        if (string.IsNullOrEmpty(bundleName))
        {
            return null;
        }
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }
        AssetBundle bundle = LoadAssetBundle(bundleName, type);
        if (bundle != null)
        {
            Texture2D tex2d = bundle.LoadAsset<Texture2D>(assetName);
            if (tex2d != null)
            {
                return tex2d;
            }
        }
        return null;
    }

    /// <summary>
    /// Same rules as LoadTexture2D, so a texture and a sprite taken from one path share one cached
    /// bundle.
    /// </summary>
    public static Sprite LoadSprite(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        string bundleName = GetBundleNameByAssetPath(path);
        string assetName = path.Substring(path.LastIndexOf('/') + 1);
        LoadType type = LoadType.None;
        if (path.Contains("ui/"))
        {
            type = LoadType.ui;
        }
        else if (path.Contains("background/"))
        {
            type = LoadType.background;
        }
        else if (path.Contains("popup/"))
        {
            type = LoadType.popup;
        }
        if (string.IsNullOrEmpty(bundleName))
        {
            return null;
        }
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }
        AssetBundle bundle = LoadAssetBundle(bundleName, type);
        if (bundle != null)
        {
            Sprite sp = bundle.LoadAsset<Sprite>(assetName);
            if (sp != null)
            {
                return sp;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads a VideoClip from the bundle for "movies/" + movieName under the movie type. The asset
    /// name is movieName unchanged and is not cut at '/' like the other loaders.
    /// </summary>
    public static UnityEngine.Video.VideoClip LoadVideoClip(string movieName)
    {
        if (string.IsNullOrEmpty(movieName))
        {
            return null;
        }
        string bundleName = GetBundleNameByAssetPath("movies/"+ movieName);
        LoadType type = LoadType.movie;

        if (string.IsNullOrEmpty(bundleName))
        {
            return null;
        }
        AssetBundle bundle = LoadAssetBundle(bundleName, type);
        if (bundle != null)
        {
            UnityEngine.Video.VideoClip clip = bundle.LoadAsset<UnityEngine.Video.VideoClip>(movieName);
            if (clip != null)
            {
                return clip;
            }
        }
        return null;
    }

    /// <summary>
    /// 
    /// アセットバンドル　ファイル名　決定
    /// 
    /// </summary>
    public static string GetBundleNameByAssetPath(string BundleAssetPath)
    {
        // Lowercases the path and, for paths under "sound/", folds deeper folders into the file
        // name. Example: "Sound/SE/Click.wav" becomes "sound_se_click.wav", then
        // "sound/se_click.wav", and after the dot step "sound/se_click$dotwav".
        BundleAssetPath = BundleAssetPath.ToLower();

        string bundle = BundleAssetPath;

        if (bundle.StartsWith("sound/"))
        {
            bundle = bundle.Replace("/", "_");
            bundle = "sound/" + bundle.Substring("sound_".Length);
        }

        // '$' is doubled before '.' becomes "$dot", so a literal "$dot" in a path turns into
        // "$$dot" and stays distinct from an escaped dot. Swapping the two steps would also double
        // the '$' that the dot step inserts.
        if (bundle.Contains("$"))
        {
            bundle = bundle.Replace("$", "$$");
        }

        if (bundle.Contains("."))
        {
            bundle = bundle.Replace(".", "$dot");
        }

        return bundle;
    }
}
