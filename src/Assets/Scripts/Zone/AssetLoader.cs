/*
 * Streams asset bundles at runtime and serves assets out of them, falling back to project asset
 * folders when running inside the editor. Start downloads the manifest groups in a fixed order:
 * character creation, character selection and tutorial, then the free zone and paid zone once
 * their static gates open. LoadWWW stores each bundle by file name in the shared m_LoadWWWClasses
 * table, which Load, RequestImmediateLoad and RequestLoad query through ResourceLocator. A group's
 * progress is the share of its manifest entries present in that table plus the fraction of the
 * file being read, and OnGUI draws it as a full or mini loading panel. A streaming error stops any
 * later group and shows a popup. Awake must run first, since the static methods reach the instance
 * through m_Singleton.
 */
using UnityEngine;
using System.Xml.XPath;
using System;
using System.Collections;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// Attach once to a scene object, with the manifest, menu skin and textures set in the inspector.
/// The download state lives in static members, so other classes can query readiness and progress
/// without holding a reference.
/// </summary>
public class AssetLoader : MonoBehaviour
{
    /// <summary>
    /// Because this is const false, UseWWW returns false in the editor, so editor runs load from
    /// project folders instead of bundles. Setting it true makes the editor take the streaming
    /// path, which needs built bundles under _BuildProducts/Player, where GetFullUrl points in the
    /// editor.
    /// </summary>
    public const bool kForceWWWTest = false;
	
    // This is just for the case where we are loading assets in build mode.  Any other test mode
    // will not be affected by this
    public enum EditorResourceLocation
    {
        Unstable,  // points to the autobuild server
        Dev,       // points to the web dev server directory
        LocalPlayerDir // points to the local local/playerdir directory
    }
	public const EditorResourceLocation editorResourceLocation = EditorResourceLocation.LocalPlayerDir; // Development
    /// <summary>
    /// Non-null means a download gave up. DrawAll then shows the text in a popup, and DownloadGroup
    /// and DownloadDongs stop advancing. Only ErrorPopup sets it back to null.
    /// </summary>
    private string m_StreamingError = null;

    /// <summary>
    /// Set in Awake. Every static progress, load and request method dereferences it, so calling
    /// them before Awake throws a null reference.
    /// </summary>
    public static AssetLoader m_Singleton;

    /// <summary>
    /// Evaluated once during static initialisation from UseWWW, so it is false in the editor and
    /// true in players. When true, loads go through LoadAsynchronous instead of the blocking Load.
    /// </summary>
    public static bool kThreadedLoading = UseWWW();  // should be the opposite of the decompress flag
    public static bool kDisplayProgress = true;
    /// <summary>
    /// Lists each group's file names with their versions. Awake publishes it as
    /// CachingManifest.singleton, and the progress methods, Start and DownloadDongs read its
    /// arrays.
    /// </summary>
    public CachingManifest m_AssetBundleManifest;

    /// <summary>
    /// Start raises this flag and the next two from false to true, each once the group carrying
    /// that content is done, or all at once when not streaming. They are never lowered here.
    /// </summary>
    static public bool bLoadMainMusic = false;
    
    static public bool bLoadBGM = false;
    static public bool bPastBGMLoad = false;   // only load if theres room

    static public bool bFullScreen = true;
    
    /// <summary>
    /// Maps a bundle file name to its AssetBundle. The Hashtable indexer returns null for an
    /// unknown key, and every loaded-check relies on that. LoadWWW writes the key even when a
    /// download produced no bundle, so Contains can be true while the stored value is still null.
    /// </summary>
    static public Hashtable m_LoadWWWClasses = new Hashtable();

    /// <summary>
    /// Gates for Start: it waits on ms_LoadFreezone before the free zone groups and on
    /// ms_LoadPayzone before the paid zone groups. FullScreen and MiniScreen also use them to
    /// choose which cumulative total to show, checking the paid zone first.
    /// </summary>
    static public bool ms_LoadPayzone = false;
    static public bool ms_LoadFreezone = true;

    static public int m_DebugLevel = 0;

	/// <summary>
	/// One flag per Mode value from 0 to NumberOfModes - 1, which is seven slots. DownloadGroup,
	/// DownloadDongs and Start set the flags, and IsReadyFor and GetProgressFor read them.
	/// Mode.Unused is -1 and would fall outside the array, so DownloadGroup never marks it.
	/// </summary>
	static public bool[] m_CurrentStreamCompleted = new bool[(int)Mode.NumberOfModes];

	GameObject cso;

    /// <summary>
    /// Text for the loading panel: the file currently downloading, replaced by its friendly name
    /// from dicDownloadFilename when one exists. The next field holds the step label set by
    /// FullScreen or MiniScreen, and the one after holds a tip that DrawPercent picks once.
    /// </summary>
    string strFilenameForLoadingScreen = "";
    string strStepnameForLoadingScreen = "";
    string strGameTips = "";

    public bool bMusic = true;

    /// <summary>
    /// Friendly display names keyed by bundle file name, filled in Awake. The capacity of 5 only
    /// sets the initial size. When a key is missing, LoadWWW shows the raw file name instead.
    /// </summary>
    public Dictionary<string, string> dicDownloadFilename = new Dictionary<string, string>(5);

    /// <summary>
    /// Progress from 0 to 1 of the file currently being fetched, shared by every LoadWWW run and
    /// added as a partial file to each progress total. bReadProgress turns true once the transfer
    /// part is over and the bundle is being read, which switches the panel label to VERIFYING.
    /// </summary>
    static float fReadProgress = 0f;
    static bool bReadProgress = false;

    /// <summary>
    /// DrawPercent only picks a game tip once bSetLocalState is true. bLoadingFromGameframe makes
    /// DrawAll paint the full-screen background textures before the panels.
    /// </summary>
    static public bool bSetLocalState = false;
    static public bool bLoadingFromGameframe = false;
	
       
    /// <summary>
    /// Values 0 to 6 index m_CurrentStreamCompleted. NumberOfModes is the array size, not a group,
    /// and GetProgressFor maps each real value to one manifest array.
    /// </summary>
    public enum Mode
    {
        Unused = -1,
        CharacterCreation,
        Tutorial,
        CharacterSelection,
        FreeZone,
        FreeZoneComplete,
        PaidZone,
        PaidZoneComplete,
        NumberOfModes
    }

	/// <summary>
	/// Written only by DoBaseUrlLookup. hasBaseUrl_ turns true once a value has been settled, which
	/// may still be empty outside web players, and that releases the wait in Start.
	/// </summary>
	static string baseUrl_				   = "";
	static bool hasBaseUrl_                = false;
	

    /// <summary>
    /// Read-only view of the prefix GetFullUrl puts before bundle names. It is meaningful only
    /// after HasBaseUrl turns true.
    /// </summary>
    static public string BaseUrl
    {
        get
        {
            return baseUrl_;
        }
    }

    static public bool HasBaseUrl
    {
        get
        {
            return hasBaseUrl_;
        }
    }

    //-------------------------------------------------------------------------
	public Texture LoadTexture;
	/// <summary>
	/// DrawAll uses these only while bLoadingFromGameframe is set. BackTexture is stretched to the
	/// whole screen, then LoadTexture is scaled to fit over it, and both are skipped when
	/// LoadTexture is unassigned.
	/// </summary>
	public Texture BackTexture;
	
    /// <summary>
    /// Counts the entries whose bundle has a non-null value in m_LoadWWWClasses, adds fReadProgress
    /// for the file in flight, and divides by the entry count. With 4 entries, 2 loaded and
    /// fReadProgress at 0.5, the result is (2 + 0.5) / 4 = 0.625. An empty array gives 0.
    /// fReadProgress is shared, so it counts the file in flight whichever group that file belongs
    /// to.
    /// </summary>
    private static float CalculateProgress(CachingManifest.Data[] manifests)
    {
        float result = 0;
        for (int i = 0; i < manifests.Length; i++)
        {
            string f = manifests[i].fileName;
            if (m_LoadWWWClasses[f] != null)
            {
                result++;
            }
        }
        result += fReadProgress;
        return manifests.Length == 0 ? 0 : result / manifests.Length;
    }

    /// <summary>
    /// Returns 1 when not streaming, or when the mode's group is already marked complete, so a
    /// finished group reads exactly 1. Otherwise it measures only that mode's manifest array. mode
    /// must be 0 to 6, because the flag array is indexed before the switch.
    /// </summary>
    public static float GetProgressFor(Mode mode)
    {      
        if (!UseWWW())
        {
            return 1;
        }
        if (m_CurrentStreamCompleted[(int)mode])
        {
            return 1;
        }
        switch (mode)
        {
            case Mode.CharacterCreation:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_CharacterCreation);
            case Mode.Tutorial:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_Tutorial);
            case Mode.CharacterSelection:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_CharacterSelection);
            case Mode.FreeZone:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_FreeZone);
            case Mode.FreeZoneComplete:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete);
            case Mode.PaidZone:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_PaidZone);
            case Mode.PaidZoneComplete:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete);
            default:
                Logger.LogError("Unknown is ready mode");
                return 0;
        }
    }

    /// <summary>
    /// Cumulative loading steps: each later step also counts every group of the earlier ones (see
    /// GetProgress). Max means all groups are ready, and GetCurrentStep returns it in that case.
    /// </summary>
    public enum eStep
    {
        Preload,
        Tutorial,
        Future,
        Past,
        Max
    }

    /// <summary>
    /// Gives a cumulative ratio over several groups. Preload counts character creation and
    /// selection, Tutorial adds the tutorial group, Future adds free zone and free zone complete,
    /// and Past adds paid zone and paid zone complete. Each entry with a non-null bundle counts 1,
    /// and fReadProgress is added once per step. For example, Tutorial with 3 + 2 + 5 entries, 6
    /// loaded and fReadProgress at 0.4 gives 6.4 / 10 = 0.64. Max, and any step with no entries,
    /// give 0. Unlike GetProgressFor, it ignores the completion flags.
    /// </summary>
    public static float GetProgress(eStep step)
    {
        if (!UseWWW())
        {
            return 1;
        }

        switch (step)
        {
            case eStep.Preload:
                float result = 0;
                int num = 0;
                num += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                // The partial file is added once for the whole step, after both arrays have been
                // counted, so it is never counted twice.
                result += fReadProgress;
                return num == 0 ? 0 : result / num;
            case eStep.Tutorial:
                result = 0;
                num = 0;
                num += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_Tutorial.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_Tutorial.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_Tutorial[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                result += fReadProgress;
                return num == 0 ? 0 : result / num;
            // Future repeats the Tutorial counting before adding the two free zone arrays, so its
            // figure never excludes groups loaded earlier.
            case eStep.Future:
                result = 0;
                num = 0;
                num += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_Tutorial.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_Tutorial.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_Tutorial[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_FreeZone.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_FreeZone.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_FreeZone[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                result += fReadProgress;
                return num == 0 ? 0 : result / num;
            // Past counts every group, which is why FullScreen shows this one total for all labels
            // while paid content is enabled.
            case eStep.Past:
                result = 0;
                num = 0;

                num += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_Tutorial.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_Tutorial.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_Tutorial[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_FreeZone.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_FreeZone.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_FreeZone[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_PaidZone.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_PaidZone.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_PaidZone[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                num += m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete.Length;
                for (int i = 0; i < m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete.Length; i++)
                {
                    string f = m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete[i].fileName;
                    if (m_LoadWWWClasses[f] != null)
                    {
                        result++;
                    }
                }
                result += fReadProgress;
                return num == 0 ? 0 : result / num;

        }

        // Reached only for eStep.Max, which has no case, so a fully loaded state reads 0 here.
        return 0;
    }


    /// <summary>
    /// Reports true unconditionally and reads none of the completion flags.
    /// </summary>
    public static bool IsFullLoaded()
    {
        return true;
    }
    

    /// <summary>
    /// Tests for the key only, so a file whose attempts stored a null bundle still counts as loaded
    /// here. Each positive check is logged.
    /// </summary>
    public static bool IsWWWLoaded(string url)
    {
        bool result = m_LoadWWWClasses.Contains(url);
        if (result)
        {
            Logger.Log("IsWWWLoaded null " + url);
        }
        return result;
    }
	
    /// <summary>
    /// Outside streaming mode every group counts as ready, because the editor loads from project
    /// folders. Otherwise it returns the flag set when that group's coroutine finished without
    /// error. mode must be 0 to 6.
    /// </summary>
    public static bool IsReadyFor(Mode mode)
    {
       if (!UseWWW())
        {
            return true;
        }

        return m_CurrentStreamCompleted[(int)mode];
    }
	

    // request that we load a WWW resource (usually not immediate)
    public static Coroutine RequestLoadWWW(string path, int version)
    {
        // Runs LoadWWW on the singleton with progress tracking off, so the panel labels are
        // untouched, although LoadWWW still resets fReadProgress. The coroutine ends at once when
        // the file already has a bundle in the table. Yielding the returned Coroutine waits until
        // a bundle is stored or the retries stop.
        return m_Singleton.StartCoroutine(m_Singleton.LoadWWW(path, version, false));
    }

    /// <summary>
    /// Output slot for RequestLoad, since a coroutine cannot return a value. result is left
    /// unchanged when the load fails, so a caller that needs to detect failure must start with it
    /// null.
    /// </summary>
    public class ResultHolder
    {
        public Object result;
    }

    /// <summary>
    /// Starts RequestedLoadHandler on the singleton. Yield the returned Coroutine, then read
    /// rh.result.
    /// </summary>
    public static Coroutine RequestLoad(string path, Type t, ResultHolder rh)
    {
        return m_Singleton.StartCoroutine(m_Singleton.RequestedLoadHandler(path, t, rh));
    }

    /// <summary>
    /// Loads synchronously. It throws when the application is not playing, returns null for any
    /// path containing the text null, and in the editor defers to Load. In players it splits the
    /// path into bundle and object names through ResourceLocator and needs that bundle already in
    /// m_LoadWWWClasses; otherwise it logs and returns null.
    /// </summary>
    public static Object RequestImmediateLoad(string path, Type t)
    {
        if (!Application.isPlaying)
        {
            throw new Exception("Must not use AssetLoader.Load during building process ");
        }
        // This is a substring test, so the text null anywhere in the path, even inside a longer
        // word, makes the call return null.
        if (path.Contains("null"))
        {
            return null;
        }
        if (!UseWWW())
        {
            return AssetLoader.Load(path, t);
        }
		
        string bundle, obj;
        ResourceLocator.LocateWWWResource(path, out bundle, out obj);
        // A bundle missing from the table reads as null, and the cast lets that null through to
        // the check below.
        AssetBundle www = (AssetBundle)m_LoadWWWClasses[bundle];
        if (www != null)
        {
            Object r = null;
            // With threaded loading it first issues an asynchronous request at priority 0 and
            // takes the asset only if that request is already done on the same call. Otherwise it
            // falls back to a blocking Load of the same object, so the caller always gets an
            // answer this frame.
            if (kThreadedLoading)
            {
                AssetBundleRequest abr = www.LoadAsynchronous(obj, t, 0);
                if (abr.isDone)
                {
                    return abr.asset;
                }
                else
                {
                    r = www.Load(obj, t);
                    if (r == null)
                    {
                        Logger.LogError("Thread Failed to load " + path + " - OBJECT WAS: " + obj + " in " + bundle);
                    }
                    return r;
                }
            }
            else
            {
                r = www.Load(obj, t);
                if (r != null)
                {
                    return r;
                }
                else
                {
                    Logger.LogError("Obj Failed to load " + path + " - OBJECT WAS: " + obj + " in " + bundle);
                    return null;
                }
            }
        }
        else
        {
            Logger.LogError("AssetBundel Failed to load " + path + " - URL Asset bundle has not been loaded WAS: " + bundle);
            return null;
        }
    }

    /// <summary>
    /// Checks for existence before loading, so a missing asset produces a warning instead of Load's
    /// error. The actual load still goes through Load, which searches its own list of folders.
    /// </summary>
    public static Object LoadIfAvailable(string path, Type type)
    {
        string s;
        string n;
        if (Application.isEditor)
        {
			// The editor tests files under the data path in this order, ending with the Assets
			// root itself. The first folder holding the file triggers the load.
			foreach (string folder in new string[] { "cnGUISkin/", "_ExternalAssets/", "_BuildProducts/", "_BuildProducts/Player/", "" })
			{
				if (System.IO.File.Exists(Application.dataPath + "/" + folder + path))
				{
					return Load(path, type);
				}
			}
            Logger.LogWarning("Could not find asset at path " + path);
            return null;
        }

        // In players, ResourceLocator reporting the bundle name invalid.resourceFile is taken to
        // mean no bundle holds the path.
        ResourceLocator.LocateWWWResource(path, out n, out s);

        if (n != "invalid.resourceFile")
        {
            return Load(path, type);
        }

        Logger.LogWarning("Could not find "+ path +" in any asset bundle");
        return null;
    }
    /// <summary>
    /// Main synchronous loader, with the same guards as RequestImmediateLoad. When streaming, it
    /// does a blocking Load from the bundle ResourceLocator names and logs whether the bundle or
    /// the object was missing. In the editor it tries project folders in a fixed order and returns
    /// the first hit, so the order decides which copy wins when an asset exists in several. Every
    /// failure returns null.
    /// </summary>
    public static Object Load(string path, Type type)
    {
        if (!Application.isPlaying)
        {
            throw new Exception("Must not use AssetLoader.Load during building process ");
        }
        if (path.Contains("null"))
        {
            return null;
        }
        if (UseWWW())
        {
            string bundle, obj;
            ResourceLocator.LocateWWWResource(path, out bundle, out obj);
            AssetBundle www = (AssetBundle) m_LoadWWWClasses[bundle];
            if (www != null)
            {
                Object r = www.Load(obj, type);
                if (r != null)
                {
                    return r;
                }
                else
                {
                    Logger.LogError("Failed to load " + path + " - OBJECT WAS: " + obj + " in " + bundle);
                }
            }
            else
            {
                Logger.LogError("Failed to load " + path + " - AssetBundle could not be loaded : " + bundle);
            }
        }
        else //only for Editor
        {
            // Editor lookups use paths relative to the project, starting at Assets/, not the
            // absolute dataPath used by LoadIfAvailable.
            Object r = Resources.LoadAssetAtPath("Assets/cnGUISkin/" + path, type);
            if (r != null)
            {
                return r;
            }

            r = Resources.LoadAssetAtPath("Assets/_ExternalAssets/" + path, type);
            if (r != null)
            {
                return r;
            }

            // at the server all the resources are in "Assets/_BuildProducts/" directory
            r = Resources.LoadAssetAtPath("Assets/_BuildProducts/" + path, type);
            if (r != null)
            {
                return r;
            }

            // Was giving local build the assets path makes it look like a website
            r = Resources.LoadAssetAtPath("Assets/_BuildProducts/Player/" + path, type);
            if (r != null)
            {
                return r;
            }
            
            // Paths that begin with one of these four group folder names are also tried directly
            // under Assets. IndexOf(...) == 0 means the path starts with that name, not merely
            // contains it.
            if (path.IndexOf("FreezoneSharedAssets") == 0
           || path.IndexOf("TutorialAssets") == 0
           || path.IndexOf("CharacterCreationAssets") == 0
           || path.IndexOf("CharacterSelectionAssets") == 0)
            {
                r = Resources.LoadAssetAtPath("Assets/" + path, type);
                if (r != null)
                {
                    return r;
                }

            }
            // loads subpaths of FreezoneSharedAssets like Worlds/Freearea_shared_part1-2!Prefabs/amb18
            if (path.IndexOf("FreezoneSharedAssets") == 0)
            {
                r = Resources.LoadAssetAtPath("Assets/" + path, type);
                if (r != null)
                {
                    return r;
                }

            }

            Logger.LogError("Failed to load " + path);
        }
        return null;
    }
    //-------------------------------------------------------------------------
    public static AssetBundleRequest RequestPreload(string path, Type t)
    {
        // Starts an asynchronous load at priority -1 only when streaming with threaded loading and
        // with the bundle already present. It returns null in every other case, including in the
        // editor and when the bundle has not arrived yet.
        if (UseWWW())
        {
            string n;
            string s;
            ResourceLocator.LocateWWWResource(path, out n, out s);
            AssetBundle www = (AssetBundle)m_LoadWWWClasses[n];
            if (www != null && kThreadedLoading)
            {
                AssetBundleRequest abr = www.LoadAsynchronous(s, t, -1);
                return abr; //we dont care about the result cause we wont ask for it later
            }
        }
        return null;
    }

    //-------------------------------------------------------------------------
    IEnumerator RequestedLoadHandler(string path, Type t, ResultHolder rh)
    {
        // Coroutine behind RequestLoad. In the editor it runs a synchronous Load, then yields one
        // frame. When streaming with threaded loading it polls the asynchronous request once per
        // frame until done; otherwise it loads blocking. A null object or missing bundle is only
        // logged. The build-time check throws on the first step, which Unity runs inside
        // StartCoroutine.
        if (!Application.isPlaying)
        {
            throw new Exception("Must not use AssetLoader.Load during building process ");
        }
        // Unlike the failure branches below, a path containing null explicitly clears rh.result.
        if (path.Contains("null"))
        {
            rh.result = null;
            yield break;
        }
        if (!UseWWW())
        {
            rh.result = AssetLoader.Load(path, t);
            yield return 0;
        }
        else
        {
            string bundle;
            string obj;
            ResourceLocator.LocateWWWResource(path, out bundle, out obj);
            AssetBundle www = (AssetBundle)m_LoadWWWClasses[bundle];
            if (www != null)
            {
                Object r = null;
                if (kThreadedLoading)
                {
                    AssetBundleRequest abr = www.LoadAsynchronous(obj, t, 0);
                    // Polling isDone once per frame lets other coroutines and the GUI keep running
                    // while the object is extracted.
                    while (!abr.isDone)
                    {
                        yield return 0;
                    }
                    r = abr.asset;
                }
                else
                {
                    r = www.Load(obj, t);
                }
                if (r != null)
                {
                    rh.result = r;
                }
                else
                {
                    Logger.LogError("Failed to load " + path + " - OBJECT WAS: " + obj + " in " + bundle + " type " + t.ToString());
                }
            }
            else {
                Logger.LogError("Failed to load " + path + " - URL Asset bundle has not been loaded WAS: " + bundle);

            }
        }
    }
    
	/// <summary>
	/// Chooses between bundle streaming and project-folder loading: false in the editor unless
	/// kForceWWWTest is set, true in every player. kThreadedLoading copies the answer once at
	/// startup.
	/// </summary>
	public static bool UseWWW()
    {
		if (Application.isEditor)
        {
			if (AssetLoader.kForceWWWTest)
			{
				return true;
			}
            return false;
        }
        return true;
    }   
	
    /// <summary>
    /// Turns a bundle file name into a URL. In the editor it builds a file URL under
    /// dataPath/_BuildProducts/Player. Mac standalone players use a fixed local file path. Every
    /// other player prefixes BaseUrl, so DoBaseUrlLookup must have finished, which is why Start
    /// waits for HasBaseUrl before any download.
    /// </summary>
    public static string GetFullUrl(string url)
    {
        if (Application.isEditor)
        {
            string s=  "http://game.example/unity/dev/"; 
            s="file://"+ Application.dataPath +"/_BuildProducts/Player/";
            return s+url;
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            string s =  "file:///Users/build/Autobuild-FusionFall-WIP/Assets/_BuildProducts/Player/";
            return s+url;
        }
        return BaseUrl + url;
    }

    //--------------------------------------------------------------------------
    public GUISkin pMenuSkin = null;
    /// <summary>
    /// Looked up by name from pMenuSkin in Awake. The frame and bar styles serve the full panel,
    /// the S styles the mini panel, and GameTips the tip text area.
    /// </summary>
    GUIStyle MenuFrame;
    GUIStyle MenuBar;
    GUIStyle MenuGameTips;
    GUIStyle MenuSLabel;
    GUIStyle MenuSBar;
    GUIStyle MenuSBox;

    //--------------------------------------------------------------------------
    static Shader[] ms_PreloadedShaders = null;

    //--------------------------------------------------------------------------
    static void PreloadShaders()
    {
        // Shader.Find results are held in this static array, which keeps those shaders referenced
        // for the rest of the run. A name Shader.Find cannot resolve leaves null in its slot. The
        // array has room for 40 entries. Start calls this before waiting for the base URL.
        ms_PreloadedShaders = new Shader[40];
        //we need the shaders for the terrain
        ms_PreloadedShaders[0] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-BaseMap");
        ms_PreloadedShaders[1] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-FirstPass");
        ms_PreloadedShaders[2] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-AddPass");
        ms_PreloadedShaders[3] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-BlendPass");
        ms_PreloadedShaders[5] = Shader.Find("Hidden/TerrainEngine/Details/BillboardWavingDoublePass");
        ms_PreloadedShaders[6] = Shader.Find("Hidden/TerrainEngine/Details/Vertexlit");
        ms_PreloadedShaders[7] = Shader.Find("Hidden/TerrainEngine/Details/WavingDoublePass");
        ms_PreloadedShaders[8] = Shader.Find("Hidden/TerrainEngine/Details/BillboardWavingDoublePass");
        ms_PreloadedShaders[9] = Shader.Find("Hidden/TerrainEngine/Details/Vertexlit");
        ms_PreloadedShaders[10] = Shader.Find("Hidden/TerrainEngine/Details/WavingDoublePass");
        ms_PreloadedShaders[11] = Shader.Find("Skin_DirLight_AmbLight");
        ms_PreloadedShaders[12] = Shader.Find("Skin_DirLight_AmbLight_blendOneOne");
        ms_PreloadedShaders[13] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalpha");
        ms_PreloadedShaders[14] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalphaTest");
        ms_PreloadedShaders[15] = Shader.Find("Skin_DirLight_AmbLight_cullOff");
        ms_PreloadedShaders[16] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalpha_cullOff");
        ms_PreloadedShaders[17] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalpha_zwriteOff");
        ms_PreloadedShaders[18] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalphaTest_cullOff");
        ms_PreloadedShaders[19] = Shader.Find("ToonShading");
        ms_PreloadedShaders[20] = Shader.Find("ToonShading_blendOneOne");
        ms_PreloadedShaders[21] = Shader.Find("ToonShading_blendSrcalphaInvsrcalpha");
        ms_PreloadedShaders[22] = Shader.Find("ToonShading_blendSrcalphaInvsrcalphaTest");
        ms_PreloadedShaders[23] = Shader.Find("shadow");
        ms_PreloadedShaders[24] = Shader.Find("SkinnedToonShading");
        ms_PreloadedShaders[25] = Shader.Find("SkinnedToonShading_blendOneOne");
        ms_PreloadedShaders[26] = Shader.Find("SkinnedToonShading_blendSrcalphaInvsrcalpha");
        ms_PreloadedShaders[27] = Shader.Find("SkinnedToonShading_blendSrcalphaInvsrcalphaTest");
        ms_PreloadedShaders[28] = Shader.Find("SkinnedToonShading_blendSrcalphaInvsrcalphaTest_cullOff");
        ms_PreloadedShaders[29] = Shader.Find("SkinnedToonShading_cullOff");
        ms_PreloadedShaders[30] = Shader.Find("SkinnedToonShading_vertexColorAD");
        ms_PreloadedShaders[31] = Shader.Find("SkinnedToonShadingWithOutline");

        cnOption.Apply();
    }

    /// <summary>
    /// Yields one frame and ends without loading anything.
    /// </summary>
    IEnumerator PreloadEffects()
    {
        yield return 0;
        yield break;
    }

    //-------------------------------------------------------------------------
    static public WWW DownloadMusicWWW(string musicName)
    {
        // Music files live under bgm/, relative to the same base as the bundles. The WWW starts
        // fetching when it is constructed, and the caller keeps it and waits for isDone.
        string url = GetFullUrl("bgm/" + musicName);
        WWW w  = new WWW(url);
        return w;
    }

    /// <summary>
    /// Tries the language-specific variant of a resource or map bundle by replacing the
    /// DongResources_ or Map_ prefix with the bare prefix plus the current language's folder
    /// string. It builds a WWW and reads error and assetBundle at once, without yielding. It
    /// returns the variant name only when both checks pass, otherwise the name unchanged. Only the
    /// first matching prefix is tried, with DongResources_ checked before Map_.
    /// </summary>
    string LoadLocalWWW(string name, int version)
    {
        string s2 = string.Copy(name);
        if (name.IndexOf("DongResources_") >= 0)
        {
            s2 = s2.Replace("DongResources_", "DongResources" + localized.attachFolderNameStr[(int)localized.local]);
            WWW www = new WWW(s2);
            if (www.error == null && www.assetBundle)
            {
                Logger.Log("LoadLoacalWWW " + s2);
                return s2;
            }
           
        }
        else if (name.IndexOf("Map_") >= 0)
        {
            s2 = s2.Replace("Map_", "Map" + localized.attachFolderNameStr[(int)localized.local]);
            WWW www = new WWW(s2);
            if (www.error == null && www.assetBundle)
            {
                Logger.Log("LoadLoacalWWW " + s2);
                return s2;
            }

        }
        return name;
    }

    //-------------------------------------------------------------------------
    IEnumerator LoadWWW(string name, int version, bool bCheckProgress)
    {
        // With bCheckProgress set, the loading panel shows the file's friendly name, and the
        // progress fields below are refreshed every frame.
        if (bCheckProgress)
        {
            strFilenameForLoadingScreen = name;
            string strFilename;
            if (dicDownloadFilename.TryGetValue(strFilenameForLoadingScreen, out strFilename))
            {
                strFilenameForLoadingScreen = strFilename;
            }
        }

        // The URL is built once; every retry below downloads the same URL with the same version.
        string url = AssetLoader.GetFullUrl(name);
       

        int resetTries = 0;

        // Repeats attempts until a bundle value is stored under name. A file that already has one
        // skips the loop, so repeated requests are cheap.
        while (m_LoadWWWClasses[name] == null)
        {
            float start = Time.time;
            fReadProgress = 0.0f;

            // WWWCached receives the manifest version for each attempt. Low-priority decompression
            // switches on whenever DongLoader reports the game ready for play.
            WWWCached www = new WWWCached(url, version);
            www.useLowPriorityDecompression = DongLoader.IsReadyForPlay();
            while (!www.isDone)
            {
                if (bCheckProgress) //we're downloading
                {
                    bReadProgress = !www.isDownloading; //when the www is done, its reading the file
                    if (www.isDownloading)
                    {
                        fReadProgress = www.progress;
                    }
                    else
                    {
                        // While reading, fReadProgress counts elapsed seconds capped at 1 and
                        // never moves back. For example, 0.3 s after the attempt began it shows
                        // 0.3, and from 1 s on it stays at 1.
                        fReadProgress = Mathf.Max(fReadProgress, Mathf.Min(1, Time.time - start)); 
                    }
                }

                yield return 0;
            }

            // The key is written even when the bundle is null, so the loop condition and the
            // failure check below both look at the stored value.
            m_LoadWWWClasses[name] = www.assetBundle;
            Logger.Log("m_LoadWWWClasses[name] = www.assetBundle "+name);
            resetTries ++;
            if (m_LoadWWWClasses[name] == null)
            {
                Logger.Log("Try:" + resetTries + " " + url);

                // .ogg files get a single attempt and end quietly. No error is set, so the
                // surrounding group keeps going.
                if (name.Contains(".ogg"))
                {
                    yield break;
                }
                // The limit is reached on the 21st failed attempt. A localized variant, meaning a
                // non-English language whose folder string appears in the URL, stops without an
                // error so streaming continues. Any other file sets m_StreamingError, which
                // DownloadGroup and DownloadDongs turn into a halt and DrawAll turns into a popup.
                if (resetTries > 20)
                {
                    if (localized.local != localized.LANGUAGE.L_ENG && url.IndexOf(localized.attachFolderNameStr[(int)localized.local]) > 0)
                    {
                        break;
                    }

                    if (www.error != null)
                    {
                        m_StreamingError = www.error + ", please retry in a few minutes.";
                    }
                    else
                    {
                        m_StreamingError = "All connections busy, please retry in a few minutes.";
                    }
                    
                    yield break; //give up 
                }
            } 
        } 
        if (m_LoadWWWClasses[name] != null)
        {
            Logger.Log("loaded m_LoadWWWClasses[name] = www.assetBundle " + name);
        }
    }

    //return a percent as a whole number.
    static string GetPercent(float percent)
    {
        // Rounds to the nearest whole percent: 0.456 becomes 46% and 1 becomes 100%.
        // Mathf.RoundToInt sends exact halves to the even neighbour, so 0.125 gives 12%.
        int i = Mathf.RoundToInt(percent*100);
	    return "" + i + "%";
    }

    /// <summary>
    /// Returns the first step, in download order, whose groups are not all ready, or Max once every
    /// group is ready. The download coroutines use it to tag the progress they report after each
    /// file.
    /// </summary>
    AssetLoader.eStep GetCurrentStep()
    {
        eStep t = eStep.Max;

        if (!IsReadyFor(Mode.CharacterCreation) || !IsReadyFor(Mode.CharacterSelection))
        {
            t = eStep.Preload;
        }
        else if (!IsReadyFor(Mode.Tutorial))
        {
            t = eStep.Tutorial;
        }
        else if (!IsReadyFor(Mode.FreeZone) || !IsReadyFor(Mode.FreeZoneComplete))
        {
            t = eStep.Future;
        }
        else if( !IsReadyFor( Mode.PaidZone ) || !IsReadyFor( Mode.PaidZoneComplete ) )
        {
            t = eStep.Past;
        }
        return t;
    }

    //--------------------------------------------------------------------------
    const float kColumnWidth = 150;
   //--------------------------------------------------------------------------
    void FullScreen()
    {
        // Centres a 509 by 309 group; on a 1024 by 768 screen it starts at (258, 230). Each branch
        // below draws through DrawPercent and returns. DrawPercent closes this group itself, so
        // the early returns leave the GUI groups balanced.
        Rect pos = new Rect(Screen.width / 2 - 254, Screen.height / 2 - 154, 509, 309);
        GUI.BeginGroup(pos);

        // should show the past first if we're loading it
        float progress = 0;
        // The total shown depends on how far streaming is allowed to go. With the paid zone
        // enabled the bar uses the Past total throughout; with only the free zone, the Future
        // total; otherwise Preload, then Tutorial. The label names the first group, in download
        // order, that is not ready.
        if (ms_LoadPayzone)
        {
            if (!IsReadyFor(Mode.CharacterCreation))
            {
                strStepnameForLoadingScreen = "LOADING CHARACTER CREATION ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.CharacterSelection))
            {
                strStepnameForLoadingScreen = "LOADING CHARACTER SELECTION ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }

            if (!IsReadyFor(Mode.Tutorial))
            {
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZone))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZoneComplete))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE AREA";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.PaidZone))
            {
                strStepnameForLoadingScreen = "LOADING PAST ZONE ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.PaidZoneComplete))
            {
                strStepnameForLoadingScreen = "LOADING PAST ZONE AREA";
                progress = GetProgress(eStep.Past);
                DrawPercent(progress);
                return;
            }
        }
        else if (ms_LoadFreezone)
        {
            if (!IsReadyFor(Mode.CharacterCreation))
            {
                strStepnameForLoadingScreen = "LOADING CHARACTER CREATION ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.CharacterSelection))
            {
                strStepnameForLoadingScreen = "LOADING CHARACTER SELECTION ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercent(progress);
                return;
            }

            if (!IsReadyFor(Mode.Tutorial))
            {
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZone))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZoneComplete))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE AREA";
                progress = GetProgress(eStep.Future);
                DrawPercent(progress);
                return;
            }
        }
        else
        {

            if (!IsReadyFor(Mode.CharacterCreation))
            {
                strStepnameForLoadingScreen = "LOADING CHARACTER CREATION ASSETS";
                progress = GetProgress(eStep.Preload);
                DrawPercent(progress);
                return;
            }
            if (!IsReadyFor(Mode.CharacterSelection))
            {
                strStepnameForLoadingScreen = "LOADING CHARACTER SELECTION ASSETS";
                progress = GetProgress(eStep.Preload);
                DrawPercent(progress);
                return;
            }

            if (!IsReadyFor(Mode.Tutorial))
            {
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                progress = GetProgress(eStep.Tutorial);
                DrawPercent(progress);
                return;
            }
        }

        // Nothing is left for this mode, so the step label is cleared and the group is closed
        // here, because DrawPercent was not called.
        strStepnameForLoadingScreen = "";

        GUI.EndGroup();
    }

    //-------------------------------------------------------------------------
    void MiniScreen()
	{
        // Same decision tree as FullScreen with shorter labels, drawn into a 150 by 30 group at y
        // 361, 10 pixels in from the right edge; on a 1024-wide screen x is 864. DrawPercentMini
        // closes this group on the early returns.
        Rect p = new Rect(Screen.width - (10 + kColumnWidth), 361, kColumnWidth, 30);
		GUI.BeginGroup(p);
        
        // should show the past first if we're loading it
        float progress = 0;
        if (ms_LoadPayzone)
        {
            if (!IsReadyFor(Mode.CharacterCreation))
            {
                strStepnameForLoadingScreen = "LOADING CHAR CREATION ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.CharacterSelection))
            {
                strStepnameForLoadingScreen = "LOADING CHAR SELECTION ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }

            if (!IsReadyFor(Mode.Tutorial))
            {
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZone))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZoneComplete))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE AREA";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.PaidZone))
            {
                strStepnameForLoadingScreen = "LOADING PAST ZONE ASSETS";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.PaidZoneComplete))
            {
                strStepnameForLoadingScreen = "LOADING PAST ZONE AREA";
                progress = GetProgress(eStep.Past);
                DrawPercentMini(progress);
                return;
            }
        }
        else if (ms_LoadFreezone)
        {
            if (!IsReadyFor(Mode.CharacterCreation))
            {
                strStepnameForLoadingScreen = "LOADING CHAR CREATION ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.CharacterSelection))
            {
                strStepnameForLoadingScreen = "LOADING CHAR SELECTION ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercentMini(progress);
                return;
            }

            if (!IsReadyFor(Mode.Tutorial))
            {
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZone))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE ASSETS";
                progress = GetProgress(eStep.Future);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.FreeZoneComplete))
            {
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE AREA";
                progress = GetProgress(eStep.Future);
                DrawPercentMini(progress);
                return;
            }
        }
        else
        {
            if (!IsReadyFor(Mode.CharacterCreation))
            {
                strStepnameForLoadingScreen = "LOADING CHAR CREATION ASSETS";
                progress = GetProgress(eStep.Preload);
                DrawPercentMini(progress);
                return;
            }
            if (!IsReadyFor(Mode.CharacterSelection))
            {
                strStepnameForLoadingScreen = "LOADING CHAR SELECTION ASSETS";
                progress = GetProgress(eStep.Preload);
                DrawPercentMini(progress);
                return;
            }

            if (!IsReadyFor(Mode.Tutorial))
            {
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                progress = GetProgress(eStep.Tutorial);
                DrawPercentMini(progress);
                return;
            }
        }
        strStepnameForLoadingScreen = "";

        GUI.EndGroup();
    }

    //-------------------------------------------------------------------------
    void OnGUI()
    {
        // Unity calls this for layout and for each input event, so the whole loading display is
        // rebuilt on every call.
        DrawAll();
    }

    //-------------------------------------------------------------------------
    void DrawAll()
    {
        // The skin is assigned before the error window, so the popup uses it too.
        GUI.skin = pMenuSkin;

        // The error window is drawn even when the progress display is off or assets load from the
        // project, so it appears whenever a message is pending.
        if (m_StreamingError != null)
        {

            Rect r = new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 300, 120);
            r = GUI.Window(0, r, ErrorPopup, "Could not load all assets.");
        }
        

        // Progress panels appear only while streaming and only while kDisplayProgress is on.
        if (!kDisplayProgress || !UseWWW())
        {
            return;
        }
		
		
		
		if (bLoadingFromGameframe)
		{
			GUI.depth = 5;
			Rect r= new Rect(0,0,Screen.width,Screen.height);
			if (LoadTexture)
			{
				GUI.DrawTexture(r,BackTexture); 
				GUI.DrawTexture(r,this.LoadTexture,ScaleMode.ScaleToFit);
			}
			else Logger.Log("!!!!!!!!!!!!!!!!!!LoadTexture Not Loaded");
		}
		
        // The large panel shows until DongLoader reports the game ready for play, or never when
        // bFullScreen is off. After that, a small corner panel keeps reporting background
        // streaming.
        if (bFullScreen && !DongLoader.IsReadyForPlay())
        {
            FullScreen();
        }
        else
        {
            MiniScreen();
        }
    }

    //-------------------------------------------------------------------------
    void DrawPercent(float percent)
    {
        // Draws inside the group the caller opened and closes that group at the end, so it must
        // only be called right after FullScreen's BeginGroup.
        Rect r = new Rect(0, 0, 509, 309);
		
		GUI.Box(r, "", MenuFrame );
        // Picks a tip only while strGameTips is empty, so after the first non-empty pick the text
        // stays fixed for the session.
        if (bSetLocalState  && strGameTips.Equals(""))
        {
			// && binds tighter than ||, so this reads as either (font loaded and not English) or
			// English. A non-English player gets no tip until its font has loaded.
			if(localized.bIsFontLoad && localized.local != localized.LANGUAGE.L_ENG || localized.local == localized.LANGUAGE.L_ENG )
			{
	            CnGuiLoadingScreenTips tip = this.GetComponent(typeof(CnGuiLoadingScreenTips)) as CnGuiLoadingScreenTips;
	            if (tip)
	            {
					Logger.Log("Load GameTips Text : " + localized.local);
	                strGameTips = tip.RandomPickTips();
	            }
			}
        }

        Rect p2 = new Rect(120, 62, 350, 112);
        GUI.TextArea(p2, strGameTips ,MenuGameTips);

        string sFilename = strFilenameForLoadingScreen;

        // The upper label switches to VERIFYING once the transfer part of the current file has
        // finished and its data is being read.
        if (bReadProgress)
        {
            Rect upperLabelR = new Rect(29, 196, 450, 19);
            GUI.Label(upperLabelR, "VERIFYING " + sFilename);
        }
        else
        {
            Rect upperLabelR = new Rect(29, 196, 450, 19);
            GUI.Label(upperLabelR, "DOWNLOADING " + sFilename);
        }
        // Bars are boxes inside a 448-wide clipping group, each 15 + 448 × fraction wide. A
        // fraction of 0 still shows a 15-pixel stub, 0.5 gives 239, and any width beyond 448 is
        // clipped at the group edge.
        Rect upperBar = new Rect(30, 217, 448, 17);
        GUI.BeginGroup(upperBar);
        Rect upper = new Rect(0, 0, 15 + 448 * fReadProgress, 17);
        GUI.Box(upper, "", MenuBar );
        GUI.EndGroup();

        Rect lowerLabelR = new Rect(29, 236, 450, 19);
        GUI.Label(lowerLabelR, strStepnameForLoadingScreen);
        
        // Create a group with 2 boxes uneven, then only half shows
        Rect bar2 = new Rect(30, 257, 448, 17);

        // The lower bar shows the cumulative step total passed in by FullScreen, while the upper
        // bar shows only the current file.
        GUI.BeginGroup(bar2);

        // The actual boxes
        Rect lower = new Rect(0, 0, 15 + 448 * percent, 17);
        GUI.Box(lower, "", MenuBar );
        GUI.EndGroup();
        // This second EndGroup closes the group FullScreen opened.
        GUI.EndGroup();
    }
	

    //-------------------------------------------------------------------------
    void DrawPercentMini(float percent)
    {
		// The label joins the step text and the rounded percent. The bar is a 130 by 8 frame
		// holding a fill 128 × percent wide, inset by 1 pixel on each side. The final EndGroup
		// closes MiniScreen's group.
		GUI.depth = 30;
        string mini = strStepnameForLoadingScreen + " " +  GetPercent(percent);
        Rect r2 = new Rect(0, 0, 150, 10);
        GUI.Label(r2, mini, MenuSLabel);
        
        // Create a group with 2 boxes uneven, then only half shows
        Rect p2 = new Rect(10, 15, 130, 8);
        GUI.BeginGroup(p2);
               // The actual boxes
        Rect p3 = new Rect(0, 0, 130, 8);
        GUI.Box(p3, "", MenuSBox);
        Rect p4 = new Rect(1, 1, 128*percent, 6);
        GUI.Box(p4, "", MenuSBar);
        GUI.EndGroup();
        GUI.EndGroup();
    }

    //-------------------------------------------------------------------------
    void Awake()
    {
		// Runs before Start and before any static method can use the instance. It registers the
		// reporter, tells the hosting page through ExternalCall that loading began, publishes the
		// singleton and the manifest, and caches the skin styles, so pMenuSkin must be assigned.
		Reporter.Init(this.gameObject.AddComponent (typeof(Reporter)) as Reporter);
        Application.ExternalCall("MarkProgress", 1);  //ZoneLoaded Startd
        m_Singleton = this;
        CachingManifest.singleton = m_AssetBundleManifest;

        MenuFrame = pMenuSkin.GetStyle("frame");
        MenuBar = pMenuSkin.GetStyle("bar");
        MenuGameTips = pMenuSkin.GetStyle("GameTips");
        MenuSLabel = pMenuSkin.GetStyle("SLabel");
        MenuSBar = pMenuSkin.GetStyle("sbar");
        MenuSBox = pMenuSkin.GetStyle("SBox");
       
        //fill in the download file names for the MMO's index so we dont have to download the index
        dicDownloadFilename.Add("LobbyMusic.resourceFile", "Background Music - Lobby");
        // Dictionary.Add throws on a duplicate key, so each file name may appear only once in this
        // table. The values are display text only and have no effect on what is downloaded.
        dicDownloadFilename.Add("CharacterCreation.resourceFile", "Character Gear");
        dicDownloadFilename.Add("TableData.resourceFile", "NPC Data Tables");
        dicDownloadFilename.Add("Font_kor.resourceFile", "Font Data");
        dicDownloadFilename.Add("CharacterSelection.resourceFile", "Character Selection Data");
        dicDownloadFilename.Add("CharTexture.resourceFile", "Character Textures");
        dicDownloadFilename.Add("Icons.resourceFile", "Icons");
        dicDownloadFilename.Add("Effects.resourceFile", "Particle Effects");
        dicDownloadFilename.Add("Tutorial.resourceFile", "Tutorial Data");
        dicDownloadFilename.Add("NpcTexture.resourceFile", "NPC Textures");
        // Map bundles pair a DongResources_XX_YY.resourceFile with a Map_XX_YY.unity3d for the
        // same coordinates, the same two names DownloadDongs derives from each cell name.
        dicDownloadFilename.Add("Map_00_00.unity3d", "Tech Square (Future) SW Border Map");
        dicDownloadFilename.Add("Map_01_00.unity3d", "Tech Square (Future) S Border Map");
        dicDownloadFilename.Add("Map_02_00.unity3d", "Tech Square (Future) SE Border Map");
        dicDownloadFilename.Add("Map_00_01.unity3d", "Tech Square (Future) W Border Map");
        dicDownloadFilename.Add("Map_01_01.unity3d", "Tech Square (Future) Map");
        dicDownloadFilename.Add("Map_02_01.unity3d", "Tech Square (Future) E Border Map");
        dicDownloadFilename.Add("Map_00_02.unity3d", "Tech Square (Future) NW Border Map");
        dicDownloadFilename.Add("Map_01_02.unity3d", "Tech Square (Future) N Border Map");
        dicDownloadFilename.Add("Map_02_02.unity3d", "Tech Square (Future) NE Border Map");
        dicDownloadFilename.Add("FutureMusic.resourceFile", "Background Music - Future");
        dicDownloadFilename.Add("Freearea_shared.resourceFile", "Shared Data");
        dicDownloadFilename.Add("FutureNano.resourceFile", "Nano Data");
        dicDownloadFilename.Add("FUSound.resourceFile", "Computress Voice Data");
        dicDownloadFilename.Add("DongResources_10_00.resourceFile", "Genius Grove (Future) SW Border Data");
        dicDownloadFilename.Add("Map_10_00.unity3d", "Genius Grove (Future) SW Border Map");
        dicDownloadFilename.Add("DongResources_10_01.resourceFile", "Genius Grove (Future) W Border Data");
        dicDownloadFilename.Add("Map_10_01.unity3d", "Genius Grove (Future) W Border Map");
        dicDownloadFilename.Add("DongResources_10_02.resourceFile", "Genius Grove (Future) NW Border Data");
        dicDownloadFilename.Add("Map_10_02.unity3d", "Genius Grove (Future) NW Border Map");
        dicDownloadFilename.Add("DongResources_11_00.resourceFile", "Genius Grove (Future)  S Border Data");
        dicDownloadFilename.Add("Map_11_00.unity3d", "Genius Grove (Future) S Border Map");
        dicDownloadFilename.Add("DongResources_11_01.resourceFile", "Genius Grove  (Future) Data");
        dicDownloadFilename.Add("Map_11_01.unity3d", "Genius Grove  (Future) Map");
        dicDownloadFilename.Add("DongResources_11_02.resourceFile", "Pokey Oaks North (Future) Border Data");
        dicDownloadFilename.Add("Map_11_02.unity3d", "Pokey Oaks North (Future) Border Map");
        dicDownloadFilename.Add("DongResources_11_03.resourceFile", "Sector V (Future) W Border Data");
        dicDownloadFilename.Add("Map_11_03.unity3d", "Sector V (Future) W Border Map");
        dicDownloadFilename.Add("DongResources_11_04.resourceFile", "Sector V (Future) NW Border Data");
        dicDownloadFilename.Add("Map_11_04.unity3d", "Sector V (Future) NW Border Map");
        dicDownloadFilename.Add("DongResources_12_00.resourceFile", "Pokey Oaks S. (Future) S Border Data");
        dicDownloadFilename.Add("Map_12_00.unity3d", "Pokey Oaks S. (Future) S Border Map");
        dicDownloadFilename.Add("DongResources_12_01.resourceFile", "Pokey Oaks S. (Future) Data");
        dicDownloadFilename.Add("Map_12_01.unity3d", "Pokey Oaks S. (Future) Map");
        dicDownloadFilename.Add("DongResources_12_02.resourceFile", "Pokey Oaks N.  (Future) Data");
        dicDownloadFilename.Add("Map_12_02.unity3d", "Pokey Oaks N. (Future) Map");
        dicDownloadFilename.Add("DongResources_12_03.resourceFile", "Sector V (Future) Data");
        dicDownloadFilename.Add("Map_12_03.unity3d", "Sector V  (Future) Map");
        dicDownloadFilename.Add("DongResources_12_04.resourceFile", "Sector V (Future) N Border Data");
        dicDownloadFilename.Add("Map_12_04.unity3d", "Sector V (Future) N Border Map");
        dicDownloadFilename.Add("DongResources_13_00.resourceFile", "Candy Cove S(Future) Border Data");
        dicDownloadFilename.Add("Map_13_00.unity3d", "Candy Cove S(Future) Border Map");
        dicDownloadFilename.Add("DongResources_13_01.resourceFile", "Candy Cove  (Future) Data");
        dicDownloadFilename.Add("Map_13_01.unity3d", "Candy Cove  (The Future) Map");
        dicDownloadFilename.Add("DongResources_13_02.resourceFile", "Peach Creek Commons (Future) Data");
        dicDownloadFilename.Add("Map_13_02.unity3d", "Peach Creek Commons (Future) Map");
        dicDownloadFilename.Add("DongResources_13_03.resourceFile", "Sector V (Future) E Border Data");
        dicDownloadFilename.Add("Map_13_03.unity3d", "Sector V (Future) E Border Map");
        dicDownloadFilename.Add("DongResources_13_04.resourceFile", "Sector V (Future) NE Border Data");
        dicDownloadFilename.Add("Map_13_04.unity3d", "Sector V (Future) NE Border Map");
        dicDownloadFilename.Add("DongResources_14_00.resourceFile", "Goat's Junk Yard (Future) S Border Data");
        dicDownloadFilename.Add("Map_14_00.unity3d", "Goat's Junk Yard (Future) S Border Map");
        dicDownloadFilename.Add("DongResources_14_01.resourceFile", "Goat's Junk Yard  (Future) Data");
        dicDownloadFilename.Add("Map_14_01.unity3d", "Goat's Junk Yard  (Future) Map");
        dicDownloadFilename.Add("DongResources_14_02.resourceFile", "Peach Creek Est. (Future) Data");
        dicDownloadFilename.Add("Map_14_02.unity3d", "Peach Creek Est. (Future) Map");
        dicDownloadFilename.Add("DongResources_14_03.resourceFile", "Peach Creek Est. (Future) Border Data");
        dicDownloadFilename.Add("Map_14_03.unity3d", "Peach Creek Est. (Future) Border Map");
        dicDownloadFilename.Add("DongResources_15_00.resourceFile", "Goat's Junk Yard (Future) SE Border Data");
        dicDownloadFilename.Add("Map_15_00.unity3d", "Goat's Junk Yard (Future) SE Border Map");
        dicDownloadFilename.Add("DongResources_15_01.resourceFile", "Goat's Junk Yard (Future) E Border Data");
        dicDownloadFilename.Add("Map_15_01.unity3d", "Goat's Junk Yard (Future) E Border Map");
        dicDownloadFilename.Add("DongResources_15_02.resourceFile", "Peach Creek Est. (Future) E Border Data");
        dicDownloadFilename.Add("Map_15_02.unity3d", "Peach Creek Est. (Future) E Border Map");
        dicDownloadFilename.Add("DongResources_15_03.resourceFile", "Peach Creek Est. (Future) NE Border Data");
        dicDownloadFilename.Add("Map_15_03.unity3d", "Peach Creek Est. (Future) NE Border Map");
        dicDownloadFilename.Add("DongResources_14_14.resourceFile", "Instanced Data 1414");
        dicDownloadFilename.Add("Map_14_14.unity3d", "Instanced Map 1414");
        dicDownloadFilename.Add("DongResources_14_12.resourceFile", "Instanced Data 1412");
        dicDownloadFilename.Add("Map_14_12.unity3d", "Instanced Map 1412");
        dicDownloadFilename.Add("PastMusic.resourceFile", "Background Music - Past");
        dicDownloadFilename.Add("Nano.resourceFile", "Nano Data");
        dicDownloadFilename.Add("World_shared_part1.resourceFile", "Shared EP Data");
        dicDownloadFilename.Add("World_shared_part2.resourceFile", "Shared Suburbs Data");
        dicDownloadFilename.Add("World_shared_part3.resourceFile", "Shared Downtown Data");
        dicDownloadFilename.Add("World_shared_part4.resourceFile", "Shared Wilds Data");
        dicDownloadFilename.Add("World_shared_part5.resourceFile", "Shared Darklands Data");
        dicDownloadFilename.Add("World_shared_part6.resourceFile", "Shared World Data");
        dicDownloadFilename.Add("DongResources_03_01.resourceFile", "Orchid Bay SW Border Data");
        dicDownloadFilename.Add("Map_03_01.unity3d", "Orchid Bay SW Border Map");
        dicDownloadFilename.Add("DongResources_04_01.resourceFile", "Orchid Bay W Border Data");
        dicDownloadFilename.Add("Map_04_01.unity3d", "Orchid Bay W Border Map");
        dicDownloadFilename.Add("DongResources_05_01.resourceFile", "Bravo Beach S Border Data");
        dicDownloadFilename.Add("Map_05_01.unity3d", "Bravo Beach S Border Map");
        dicDownloadFilename.Add("DongResources_06_01.resourceFile", "Bravo Beach SE Border Data");
        dicDownloadFilename.Add("Map_06_01.unity3d", "Bravo Beach SE Border Map");
        dicDownloadFilename.Add("DongResources_03_02.resourceFile", "Orchid Bay Border Data");
        dicDownloadFilename.Add("Map_03_02.unity3d", "Orchid Bay Border Map");
        dicDownloadFilename.Add("DongResources_04_02.resourceFile", "Orchid Bay Data");
        dicDownloadFilename.Add("Map_04_02.unity3d", "Orchid Bay Map");
        dicDownloadFilename.Add("DongResources_05_02.resourceFile", "Bravo Beach Data");
        dicDownloadFilename.Add("Map_05_02.unity3d", "Bravo Beach Map");
        dicDownloadFilename.Add("DongResources_06_02.resourceFile", "Bravo Beach E Border Data");
        dicDownloadFilename.Add("Map_06_02.unity3d", "Bravo Beach E Border Map");
        dicDownloadFilename.Add("DongResources_01_03.resourceFile", "Townsville Park SW Border Data");
        dicDownloadFilename.Add("Map_01_03.unity3d", "Townsville Park SW Border Map");
        dicDownloadFilename.Add("DongResources_02_03.resourceFile", "Townsville Park S Border Data");
        dicDownloadFilename.Add("Map_02_03.unity3d", "Townsville Park S Border Map");
        dicDownloadFilename.Add("DongResources_03_03.resourceFile", "Townsville Center S Border Data");
        dicDownloadFilename.Add("Map_03_03.unity3d", "Townsville Center S Border Map");
        dicDownloadFilename.Add("DongResources_04_03.resourceFile", "Marquee Row Data");
        dicDownloadFilename.Add("Map_04_03.unity3d", "Marquee Row Map");
        dicDownloadFilename.Add("DongResources_05_03.resourceFile", "Morbucks Towers Data");
        dicDownloadFilename.Add("Map_05_03.unity3d", "Morbucks Towers Map");
        dicDownloadFilename.Add("DongResources_06_03.resourceFile", "Offworld Plaza Data");
        dicDownloadFilename.Add("Map_06_03.unity3d", "Offworld Plaza Map");
        dicDownloadFilename.Add("DongResources_07_03.resourceFile", "Offworld Plaza E Border Data");
        dicDownloadFilename.Add("Map_07_03.unity3d", "Offworld Plaza E Border Data");
        dicDownloadFilename.Add("DongResources_01_04.resourceFile", "Townsville Park Border Data");
        dicDownloadFilename.Add("Map_01_04.unity3d", "Townsville Park Border Map");
        dicDownloadFilename.Add("DongResources_02_04.resourceFile", "Townsville Park Data");
        dicDownloadFilename.Add("Map_02_04.unity3d", "Townsville Park Map");
        dicDownloadFilename.Add("DongResources_03_04.resourceFile", "Townsville Center Data");
        dicDownloadFilename.Add("Map_03_04.unity3d", "Townsville Center Map");
        dicDownloadFilename.Add("DongResources_04_04.resourceFile", "City Station Data");
        dicDownloadFilename.Add("Map_04_04.unity3d", "City Station Map");
        dicDownloadFilename.Add("DongResources_05_04.resourceFile", "Mojo's Volcano Data");
        dicDownloadFilename.Add("Map_05_04.unity3d", "Mojo's Volcano Map");
        dicDownloadFilename.Add("DongResources_06_04.resourceFile", "Steam Alley Data");
        dicDownloadFilename.Add("Map_06_04.unity3d", "Steam Alleys Map");
        dicDownloadFilename.Add("DongResources_07_04.resourceFile", "Steam Alley E Border Data");
        dicDownloadFilename.Add("Map_07_04.unity3d", "Steam Alley E Border Map");
        dicDownloadFilename.Add("DongResources_02_05.resourceFile", "City Hall W Border Data");
        dicDownloadFilename.Add("Map_02_05.unity3d", "City Hall W Border Map");
        dicDownloadFilename.Add("DongResources_03_05.resourceFile", "City Hall Data");
        dicDownloadFilename.Add("Map_03_05.unity3d", "City Hall Map");
        dicDownloadFilename.Add("DongResources_04_05.resourceFile", "City Point Data");
        dicDownloadFilename.Add("Map_04_05.unity3d", "City Point Map");
        dicDownloadFilename.Add("DongResources_05_05.resourceFile", "Galaxy Gardens Data");
        dicDownloadFilename.Add("Map_05_05.unity3d", "Galaxy Gardens Map");
        dicDownloadFilename.Add("DongResources_06_05.resourceFile", "Tech Square Data");
        dicDownloadFilename.Add("Map_06_05.unity3d", "Tech Square Map");
        dicDownloadFilename.Add("DongResources_07_05.resourceFile", "Tech Square E Border Data");
        dicDownloadFilename.Add("Map_07_05.unity3d", "Tech Square E Border Map");
        dicDownloadFilename.Add("DongResources_08_05.resourceFile", "Candy Cove S Border Data");
        dicDownloadFilename.Add("Map_08_05.unity3d", "Candy Cove S Border Map");
        dicDownloadFilename.Add("DongResources_03_06.resourceFile", "Habitat Homes Data");
        dicDownloadFilename.Add("Map_03_06.unity3d", "Habitat Homes Map");
        dicDownloadFilename.Add("DongResources_04_06.resourceFile", "Endsville Data");
        dicDownloadFilename.Add("Map_04_06.unity3d", "Endsville Map");
        dicDownloadFilename.Add("DongResources_05_06.resourceFile", "Eternal Vistas Data");
        dicDownloadFilename.Add("Map_05_06.unity3d", "Eternal Vistas Map");
        dicDownloadFilename.Add("DongResources_06_06.resourceFile", "Genius Grove Data");
        dicDownloadFilename.Add("Map_06_06.unity3d", "Genius Grove Map");
        dicDownloadFilename.Add("DongResources_07_06.resourceFile", "Pokey Oaks South Data");
        dicDownloadFilename.Add("Map_07_06.unity3d", "Pokey Oaks South Map");
        dicDownloadFilename.Add("DongResources_08_06.resourceFile", "Candy Cove Data");
        dicDownloadFilename.Add("Map_08_06.unity3d", "Candy Cove Map");
        dicDownloadFilename.Add("DongResources_09_06.resourceFile", "Goat's Junk Yard Data");
        dicDownloadFilename.Add("Map_09_06.unity3d", "Goat's Junk Yard Map");
        dicDownloadFilename.Add("DongResources_11_06.resourceFile", "Haunted Ridge S Border Data");
        dicDownloadFilename.Add("Map_11_06.unity3d", "Haunted Ridge S Border Map");
        dicDownloadFilename.Add("DongResources_04_07.resourceFile", "Nuclear Plant Data");
        dicDownloadFilename.Add("Map_04_07.unity3d", "Nuclear Plant Map\t");
        dicDownloadFilename.Add("DongResources_05_07.resourceFile", "Eternal Meadows Data");
        dicDownloadFilename.Add("Map_05_07.unity3d", "Eternal Meadows Map");
        dicDownloadFilename.Add("DongResources_07_07.resourceFile", "Pokey Oaks North Data");
        dicDownloadFilename.Add("Map_07_07.unity3d", "Pokey Oaks North Map");
        dicDownloadFilename.Add("DongResources_08_07.resourceFile", "Peach Creek Commons Data\t");
        dicDownloadFilename.Add("Map_08_07.unity3d", "Peach Creek Commons Map");
        dicDownloadFilename.Add("DongResources_09_07.resourceFile", "Peach Creek Estates Data");
        dicDownloadFilename.Add("Map_09_07.unity3d", "Peach Creek Estates Map");
        dicDownloadFilename.Add("DongResources_10_07.resourceFile", "Acorn Flats S Border Data");
        dicDownloadFilename.Add("Map_10_07.unity3d", "Acorn Flats S Border Map");
        dicDownloadFilename.Add("DongResources_11_07.resourceFile", "Haunted Ridge Data");
        dicDownloadFilename.Add("Map_11_07.unity3d", "Haunted Ridge Map");
        dicDownloadFilename.Add("DongResources_12_07.resourceFile", "Haunted Ridge E Border Data");
        dicDownloadFilename.Add("Map_12_07.unity3d", "Haunted Ridge E Border Map");
        dicDownloadFilename.Add("DongResources_14_07.resourceFile", "Haunted Ridge E Border Data");
        dicDownloadFilename.Add("Map_14_07.unity3d", "Haunted Ridge E Border Map");
        dicDownloadFilename.Add("DongResources_04_08.resourceFile", "Nuclear Plant N Border Data");
        dicDownloadFilename.Add("Map_04_08.unity3d", "Nuclear Plant N Border Map");
        dicDownloadFilename.Add("DongResources_07_08.resourceFile", "Sector V Data");
        dicDownloadFilename.Add("Map_07_08.unity3d", "Sector V Map");
        dicDownloadFilename.Add("DongResources_08_08.resourceFile", "Peach Creek Commons N Border Data");
        dicDownloadFilename.Add("Map_08_08.unity3d", "Peach Creek Commons N Border Map");
        dicDownloadFilename.Add("DongResources_09_08.resourceFile", "Foster's Home Data");
        dicDownloadFilename.Add("Map_09_08.unity3d", "Foster's Home Map");
        dicDownloadFilename.Add("DongResources_10_08.resourceFile", "Acorn Flats Data");
        dicDownloadFilename.Add("Map_10_08.unity3d", "Acorn Flats Map");
        dicDownloadFilename.Add("DongResources_11_08.resourceFile", "Pimpleback Mountains Data");
        dicDownloadFilename.Add("Map_11_08.unity3d", "Pimpleback Mountains Map");
        dicDownloadFilename.Add("DongResources_12_08.resourceFile", "Nowhere S Border Data");
        dicDownloadFilename.Add("Map_12_08.unity3d", "Nowhere S Border Map");
        dicDownloadFilename.Add("DongResources_13_08.resourceFile", "Nowhere SE Border Data");
        dicDownloadFilename.Add("Map_13_08.unity3d", "Nowhere SE Border Map");
        dicDownloadFilename.Add("DongResources_04_09.resourceFile", "Dinosaur Pass S Border Data");
        dicDownloadFilename.Add("Map_04_09.unity3d", "Dinosaur Pass S Border Map");
        dicDownloadFilename.Add("DongResources_05_09.resourceFile", "Dinosaur Pass S Border Data");
        dicDownloadFilename.Add("Map_05_09.unity3d", "Dinosaur Pass S Border Map");
        dicDownloadFilename.Add("DongResources_06_09.resourceFile", "Forsaken Valley S Border Data");
        dicDownloadFilename.Add("Map_06_09.unity3d", "Forsaken Valley S Border Map");
        dicDownloadFilename.Add("DongResources_07_09.resourceFile", "Sector V N Border Data");
        dicDownloadFilename.Add("Map_07_09.unity3d", "Sector V N Border Map");
        dicDownloadFilename.Add("DongResources_08_09.resourceFile", "Camp Kidney W Border Data");
        dicDownloadFilename.Add("Map_08_09.unity3d", "Camp Kidney W Border Map");
        dicDownloadFilename.Add("DongResources_09_09.resourceFile", "Camp Kidney Data");
        dicDownloadFilename.Add("Map_09_09.unity3d", "Camp Kidney Map");
        dicDownloadFilename.Add("DongResources_10_09.resourceFile", "Leakey Lake Data");
        dicDownloadFilename.Add("Map_10_09.unity3d", "Leakey Lake Map");
        dicDownloadFilename.Add("DongResources_11_09.resourceFile", "Devil's Canyon Data");
        dicDownloadFilename.Add("Map_11_09.unity3d", "Devil's Canyon Map");
        dicDownloadFilename.Add("DongResources_12_09.resourceFile", "Nowhere Data");
        dicDownloadFilename.Add("Map_12_09.unity3d", "Nowhere Map");
        dicDownloadFilename.Add("DongResources_13_09.resourceFile", "Nowhere E Border Data");
        dicDownloadFilename.Add("Map_13_09.unity3d", "Nowhere E Border Map");
        dicDownloadFilename.Add("DongResources_15_09.resourceFile", "Fuse's Lair Data");
        dicDownloadFilename.Add("Map_15_09.unity3d", "Fuse's Lair Map");
        dicDownloadFilename.Add("DongResources_04_10.resourceFile", "Dinosaur Pass Border Data");
        dicDownloadFilename.Add("Map_04_10.unity3d", "Dinosaur Pass Border Map");
        dicDownloadFilename.Add("DongResources_05_10.resourceFile", "Dinosaur Pass Data");
        dicDownloadFilename.Add("Map_05_10.unity3d", "Dinosaur Pass Map");
        dicDownloadFilename.Add("DongResources_06_10.resourceFile", "Forsaken Valley Data");
        dicDownloadFilename.Add("Map_06_10.unity3d", "Forsaken Valley Map");
        dicDownloadFilename.Add("DongResources_07_10.resourceFile", "Forsaken Valley E Border Data");
        dicDownloadFilename.Add("Map_07_10.unity3d", "Forsaken Valley E Border Map");
        dicDownloadFilename.Add("DongResources_08_10.resourceFile", "Prickly Pines W Border Data");
        dicDownloadFilename.Add("Map_08_10.unity3d", "Prickly Pines W Border Map");
        dicDownloadFilename.Add("DongResources_09_10.resourceFile", "Prickly Pines Data");
        dicDownloadFilename.Add("Map_09_10.unity3d", "Prickly Pines Map");
        dicDownloadFilename.Add("DongResources_10_10.resourceFile", "Mt. Blackhead Data");
        dicDownloadFilename.Add("Map_10_10.unity3d", "Mt. Blackhead Map");
        dicDownloadFilename.Add("DongResources_11_10.resourceFile", "Devil's Bluff Data");
        dicDownloadFilename.Add("Map_11_10.unity3d", "Devil's Bluff Map");
        dicDownloadFilename.Add("DongResources_12_10.resourceFile", "Area 51.5 Data");
        dicDownloadFilename.Add("Map_12_10.unity3d", "Area 51.5 Map");
        dicDownloadFilename.Add("DongResources_13_10.resourceFile", "Area 51.5 E Border Data");
        dicDownloadFilename.Add("Map_13_10.unity3d", "Area 51.5 E Border Map");
        dicDownloadFilename.Add("DongResources_15_10.resourceFile", "Lower Catacombs Data");
        dicDownloadFilename.Add("Map_15_10.unity3d", "Lower Catacombs Map");
        dicDownloadFilename.Add("DongResources_01_11.resourceFile", "Green Maw SW Border Data");
        dicDownloadFilename.Add("Map_01_11.unity3d", "Green Maw SW Border Map");
        dicDownloadFilename.Add("DongResources_02_11.resourceFile", "Green Maw S Border Data");
        dicDownloadFilename.Add("Map_02_11.unity3d", "Green Maw S Border Map");
        dicDownloadFilename.Add("DongResources_03_11.resourceFile", "Hero's Hollow S Border Data");
        dicDownloadFilename.Add("Map_03_11.unity3d", "Hero's Hollow S Border Map");
        dicDownloadFilename.Add("DongResources_04_11.resourceFile", "Huntor's Crest S Border Data");
        dicDownloadFilename.Add("Map_04_11.unity3d", "Huntor's Crest S Border Map");
        dicDownloadFilename.Add("DongResources_05_11.resourceFile", "Fireswamps Data");
        dicDownloadFilename.Add("Map_05_11.unity3d", "Fireswamps Map");
        dicDownloadFilename.Add("DongResources_06_11.resourceFile", "Forsaken Valley N Border Data");
        dicDownloadFilename.Add("Map_06_11.unity3d", "Forsaken Valley N Border Map");
        dicDownloadFilename.Add("DongResources_08_11.resourceFile", "Really Twisted Forest W Border Data");
        dicDownloadFilename.Add("Map_08_11.unity3d", "Really Twisted Forest W Border Map");
        dicDownloadFilename.Add("DongResources_09_11.resourceFile", "Forgotten Falls Data");
        dicDownloadFilename.Add("Map_09_11.unity3d", "Forgotten Falls Map");
        dicDownloadFilename.Add("DongResources_10_11.resourceFile", "Twisted Forest Data");
        dicDownloadFilename.Add("Map_10_11.unity3d", "Twisted Forest Map");
        dicDownloadFilename.Add("DongResources_11_11.resourceFile", "The Ruins Data");
        dicDownloadFilename.Add("Map_11_11.unity3d", "The Ruins Map");
        dicDownloadFilename.Add("DongResources_12_11.resourceFile", "Area 51.5 N Border Data");
        dicDownloadFilename.Add("Map_12_11.unity3d", "Area 51.5 N Border Map");
        dicDownloadFilename.Add("DongResources_13_11.resourceFile", "Area 51.5 NE Border Data");
        dicDownloadFilename.Add("Map_13_11.unity3d", "Area 51.5 NE Border Map");
        dicDownloadFilename.Add("DongResources_15_11.resourceFile", "Upper Catacombs Data");
        dicDownloadFilename.Add("Map_15_11.unity3d", "Upper Catacombs Map");
        dicDownloadFilename.Add("DongResources_00_12.resourceFile", "Instanced Data 0012");
        dicDownloadFilename.Add("Map_00_12.unity3d", "Instanced Data 0012");
        dicDownloadFilename.Add("DongResources_01_12.resourceFile", "Green Maw W Border Data");
        dicDownloadFilename.Add("Map_01_12.unity3d", "Green Maw W Border Map");
        dicDownloadFilename.Add("DongResources_02_12.resourceFile", "Green Maw Data");
        dicDownloadFilename.Add("Map_02_12.unity3d", "Green Maw Map");
        dicDownloadFilename.Add("DongResources_03_12.resourceFile", "Hero's Hollow Data");
        dicDownloadFilename.Add("Map_03_12.unity3d", "Hero's Hollow Map");
        dicDownloadFilename.Add("DongResources_04_12.resourceFile", "Huntor's Crest Data");
        dicDownloadFilename.Add("Map_04_12.unity3d", "Huntor's Crest Map");
        dicDownloadFilename.Add("DongResources_05_12.resourceFile", "Firepits Data");
        dicDownloadFilename.Add("Map_05_12.unity3d", "Firepits Map");
        dicDownloadFilename.Add("DongResources_06_12.resourceFile", "Firepits E Border Data");
        dicDownloadFilename.Add("Map_06_12.unity3d", "Firepits E Border Map");
        dicDownloadFilename.Add("DongResources_08_12.resourceFile", "Forgotten Falls W Border Data");
        dicDownloadFilename.Add("Map_08_12.unity3d", "Forgotten Falls W Border Map");
        dicDownloadFilename.Add("DongResources_09_12.resourceFile", "Forgotten Falls Data");
        dicDownloadFilename.Add("Map_09_12.unity3d", "Forgotten Falls Map");
        dicDownloadFilename.Add("DongResources_10_12.resourceFile", "Twisted Forest N Border Data");
        dicDownloadFilename.Add("Map_10_12.unity3d", "Twisted Forest N Border Map");
        dicDownloadFilename.Add("DongResources_11_12.resourceFile", "The Ruins N Border Data");
        dicDownloadFilename.Add("Map_11_12.unity3d", "The Ruins N Border Map");
        dicDownloadFilename.Add("DongResources_12_12.resourceFile", "Instanced Data 1212");
        dicDownloadFilename.Add("Map_12_12.unity3d", "Instanced Map 1212");
        dicDownloadFilename.Add("DongResources_15_12.resourceFile", "Instanced Data 1512");
        dicDownloadFilename.Add("Map_15_12.unity3d", "Instanced Map 1512");
        dicDownloadFilename.Add("DongResources_00_13.resourceFile", "Instanced Data 0013");
        dicDownloadFilename.Add("Map_00_13.unity3d", "Instanced Data 0013");
        dicDownloadFilename.Add("DongResources_01_13.resourceFile", "Fuse's Lair W Border Data");
        dicDownloadFilename.Add("Map_01_13.unity3d", "Fuse's Lair W Border Map");
        dicDownloadFilename.Add("DongResources_02_13.resourceFile", "Fuse's Lair Data");
        dicDownloadFilename.Add("Map_02_13.unity3d", "Fuse's Lair Map");
        dicDownloadFilename.Add("DongResources_03_13.resourceFile", "The Precipice Data");
        dicDownloadFilename.Add("Map_03_13.unity3d", "The Precipice Map");
        dicDownloadFilename.Add("DongResources_04_13.resourceFile", "Dark Glade Data");
        dicDownloadFilename.Add("Map_04_13.unity3d", "Dark Glade Map");
        dicDownloadFilename.Add("DongResources_05_13.resourceFile", "Dark Glade E Border Data");
        dicDownloadFilename.Add("Map_05_13.unity3d", "Dark Glade E Border Map");
        dicDownloadFilename.Add("DongResources_06_13.resourceFile", "Firepits NE Border Data");
        dicDownloadFilename.Add("Map_06_13.unity3d", "Firepits NE Border Map");
        dicDownloadFilename.Add("DongResources_07_13.resourceFile", "Monkey Mountain W Border Data");
        dicDownloadFilename.Add("Map_07_13.unity3d", "Monkey Mountain W Border Map");
        dicDownloadFilename.Add("DongResources_08_13.resourceFile", "Monkey Mountain Data");
        dicDownloadFilename.Add("Map_08_13.unity3d", "Monkey Mountain Map");
        dicDownloadFilename.Add("DongResources_09_13.resourceFile", "Monkey Foothills Data");
        dicDownloadFilename.Add("Map_09_13.unity3d", "Monkey Foothills Map");
        dicDownloadFilename.Add("DongResources_10_13.resourceFile", "Monkey Foothills E Border Data");
        dicDownloadFilename.Add("Map_10_13.unity3d", "Monkey Foothills E Border Map");
        dicDownloadFilename.Add("DongResources_12_13.resourceFile", "Instanced Data 1213");
        dicDownloadFilename.Add("Map_12_13.unity3d", "Instanced Map 1213");
        dicDownloadFilename.Add("DongResources_13_13.resourceFile", "Peach Creek Commons (Future) Border Data");
        dicDownloadFilename.Add("Map_13_13.unity3d", "Peach Creek Commons (Future) Border Map");
        dicDownloadFilename.Add("DongResources_14_13.resourceFile", "Instanced Data 1413");
        dicDownloadFilename.Add("Map_14_13.unity3d", "Instanced Map 1413");
        dicDownloadFilename.Add("DongResources_15_13.resourceFile", "Instanced Data 1513");
        dicDownloadFilename.Add("Map_15_13.unity3d", "Instanced Map");
        dicDownloadFilename.Add("DongResources_00_14.resourceFile", "Instanced Data 0014");
        dicDownloadFilename.Add("Map_00_14.unity3d", "Instanced Map 0014");
        dicDownloadFilename.Add("DongResources_01_14.resourceFile", "Fuse's Lair NW Border Data");
        dicDownloadFilename.Add("Map_01_14.unity3d", "Fuse's Lair NW Border Map");
        dicDownloadFilename.Add("DongResources_02_14.resourceFile", "Fuse's Lair N Border Data");
        dicDownloadFilename.Add("Map_02_14.unity3d", "Fuse's Lair N Border Map");
        dicDownloadFilename.Add("DongResources_03_14.resourceFile", "The Precipice N Border Data");
        dicDownloadFilename.Add("Map_03_14.unity3d", "The Precipice N Border Map");
        dicDownloadFilename.Add("DongResources_04_14.resourceFile", "Dark Glade N Border Data");
        dicDownloadFilename.Add("Map_04_14.unity3d", "Dark Glade N Border Map");
        dicDownloadFilename.Add("DongResources_05_14.resourceFile", "Dark Glade NE Border Data");
        dicDownloadFilename.Add("Map_05_14.unity3d", "Dark Glade NE Border Map");
        dicDownloadFilename.Add("DongResources_07_14.resourceFile", "Monkey Mountain NW Border Data");
        dicDownloadFilename.Add("Map_07_14.unity3d", "Monkey Mountain NW Border Map");
        dicDownloadFilename.Add("DongResources_08_14.resourceFile", "Monkey Mountain N Border Data");
        dicDownloadFilename.Add("Map_08_14.unity3d", "Monkey Mountain N Border Map");
        dicDownloadFilename.Add("DongResources_09_14.resourceFile", "Monkey Foothills N Border Data");
        dicDownloadFilename.Add("Map_09_14.unity3d", "Monkey Foothills N Border Map");
        dicDownloadFilename.Add("DongResources_10_14.resourceFile", "Monkey Foothills NE Border Data");
        dicDownloadFilename.Add("Map_10_14.unity3d", "Monkey Foothills NE Border Map");
        dicDownloadFilename.Add("DongResources_12_14.resourceFile", "Instanced Data 1214");
        dicDownloadFilename.Add("Map_12_14.unity3d", "Instanced Map 1214");
        dicDownloadFilename.Add("DongResources_13_14.resourceFile", "Instanced Data 1314");
        dicDownloadFilename.Add("Map_13_14.unity3d", "Instanced Map 1314");
        dicDownloadFilename.Add("DongResources_15_14.resourceFile", "Instanced Data 1514");
        dicDownloadFilename.Add("Map_15_14.unity3d", "Instanced  Map 1514");
        dicDownloadFilename.Add("DongResources_00_15.resourceFile", "Instanced Data 0015");
        dicDownloadFilename.Add("Map_00_15.unity3d", "Instanced Map 0015");
        dicDownloadFilename.Add("DongResources_12_15.resourceFile", "Instanced Data 1215");
        dicDownloadFilename.Add("Map_12_15.unity3d", "Instanced Map 1215");
        dicDownloadFilename.Add("DongResources_13_15.resourceFile", "Instanced Data 1315");
        dicDownloadFilename.Add("Map_13_15.unity3d", "Instanced Map 1315");
        dicDownloadFilename.Add("DongResources_14_15.resourceFile", "Instanced Data 1415");
        dicDownloadFilename.Add("Map_14_15.unity3d", "Instanced Map 1415");
        dicDownloadFilename.Add("DongResources_15_15.resourceFile", "Instanced Data 1515");
        dicDownloadFilename.Add("Map_15_15.unity3d", "Instanced Map 1515");
       


    }
    //-------------------------------------------------------------------------
    IEnumerator DownloadGroup(CachingManifest.Data[] manifests, Mode mode)
    {
        // Downloads one group's files in manifest order, one at a time, reporting progress after
        // each, then marks the group complete. Language filters decide which files apply. For
        // non-English players, a map or resource bundle is skipped when GetLocalMapWWWName finds a
        // localized variant, and only fonts matching the language are kept. For English, 2kor
        // files and all fonts are skipped.
        for (int i = 0; i < manifests.Length; ++i)
        {
            CachingManifest.Data manifest = manifests[i];

            //auto localization for map files.
            if (localized.local != localized.LANGUAGE.L_ENG)
            {
                if (manifest.fileName.IndexOf("Map_") >= 0
                        || manifest.fileName.IndexOf("DongResources_") >= 0)
                {
                    string name = GetLocalMapWWWName(manifest.fileName);
                    if (name != null)
                    {
                        continue;
                    }
                }
                else if(manifest.fileName.IndexOf("Font_") >= 0)
                {
					// Fonts are kept only when their name contains the current language's suffix
					// from attachStr.
					if( manifest.fileName.IndexOf(localized.attachStr[(int)localized.local]) <0)
					{
                   		continue;
					}
                }

            }
            else
            {
                if (manifest.fileName.IndexOf("2kor") >= 0)
                {
                    continue;
                }
                else if (manifest.fileName.IndexOf("Font_") >= 0)
                {
                    continue;
                }
            }


            Logger.Log("load manifest " + manifest.fileName);

            // Waiting on the nested coroutine keeps downloads strictly sequential, so
            // fReadProgress always belongs to this file.
            yield return StartCoroutine(LoadWWW(manifest.fileName, manifest.version, true));

            // Reporting uses the cumulative step current at that moment, so the figure sent covers
            // all groups up to that step, not just this one.
            Reporter.Instance().sendDownloadProgress((int)GetCurrentStep(), GetProgress(GetCurrentStep()), manifest.fileName, 1);        
        }

        // An earlier file that gave up leaves m_StreamingError set, so the group is not marked
        // complete.
        if (m_StreamingError == null)
        {
            if (mode != Mode.Unused)
            {
                // Everthing completed streaming complete
                m_CurrentStreamCompleted[(int)mode] = true;
            }
        }
        else
        {
            // streaming failed: hold here so the following groups are not started
            for (;;)
            {
                // Clearing the error in ErrorPopup does not end this loop; only destroying the
                // object stops it.
                yield return 0;
            }
        }

        yield break;
    }

    //-------------------------------------------------------------------------
    IEnumerator DownloadDongs(int[] allDongs, CachingManifest.Data[] manifests, Mode mode)
    {
        // Fetches map cells in the order DongLoader.GetBestWWWDownloadDong picks from allDongs,
        // until it returns null. A pick such as Map_12_03 becomes
        // DongResources_12_03.resourceFile, downloaded first, then Map_12_03.unity3d, each with
        // its version taken from the manifest. Afterwards every applicable manifest entry must be
        // in the table, or an error is set and the coroutine holds, as DownloadGroup does.
        string filename;
        for (; ; )
        {
            // The loop ends only when GetBestWWWDownloadDong returns null.
            filename = DongLoader.GetBestWWWDownloadDong(allDongs);
            if (filename == null) //no more
            {
                break;
            }

            // Replace swaps every Map in the name, turning Map_12_03 into DongResources_12_03
            // before the extension is appended.
            string f2 = filename.Replace("Map", "DongResources") + ".resourceFile";
            yield return StartCoroutine(LoadWWW(f2, m_AssetBundleManifest.GetVersion(f2), true));
            Reporter.Instance().sendDownloadProgress((int)GetCurrentStep(), GetProgress(GetCurrentStep()), f2, 1);
            f2 = filename + ".unity3d";
            yield return StartCoroutine(LoadWWW(f2, m_AssetBundleManifest.GetVersion(f2), true));
        }

        if (m_StreamingError == null)
        {
            // The completeness check uses Contains, so an entry whose attempts stored a null
            // bundle still passes. Non-English players skip map and resource bundles here, and
            // English players skip 2kor entries.
            foreach (CachingManifest.Data manifest in manifests)
            {
                //autolocalize
                if (localized.local != localized.LANGUAGE.L_ENG)
                {
                    if (manifest.fileName.IndexOf("Map_") >= 0
                        || manifest.fileName.IndexOf("DongResources_") >= 0)
                    {
                        continue;
                    }
                }
                else
                {
                    if (manifest.fileName.IndexOf("2kor") >= 0)
                    {
                        continue;
                    }
                }

                if (!m_LoadWWWClasses.Contains(manifest.fileName))
                {
                    m_StreamingError = "Streaming failed: zone didn't complete download correctly " + manifest.fileName;
                    Logger.LogError(m_StreamingError);
                }
            }
        }



        if (m_StreamingError == null)
        {
            // Only a clean pass marks the group done. Unlike DownloadGroup there is no Unused
            // guard, so mode must be a real group.
            m_CurrentStreamCompleted[(int)mode] = true;
        }
        else
        {
            // streaming failed: hold here so the following groups are not started
            for (;;)
            {
                yield return 0;
            }
        }
    }

    //-------------------------------------------------------------------------
    IEnumerator Start()
    {
        // Drives the whole streaming order. It preloads shaders, then polls every 10 ms until
        // HasBaseUrl is set, so DoBaseUrlLookup must be started for this wait to end. In the
        // editor it raises the music flags and stops, since assets come from project folders.
        PreloadShaders();

        cso = GameObject.Find("CharSelectionMode");

        while (!HasBaseUrl)
        {
            yield return new WaitForSeconds(0.01f);
        }

        if (!UseWWW())
        {
            ActorShadowCaster.PreloadAssets();
            bLoadMainMusic = true;
            bLoadBGM = true;
            bPastBGMLoad = true;
            yield break;
        }

        // Groups run strictly one after another: each yield waits for the nested coroutine, and a
        // failed group never returns, so nothing after it starts.
        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_CharacterCreation, Mode.CharacterCreation));

        bLoadMainMusic = true;

        yield return 0;
        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_CharacterSelection, Mode.CharacterSelection));

        yield return 0;
        // Between groups, shadow assets are preloaded and Application.PreloadAndGarbageCollect
        // runs, each after a one-frame yield.
        ActorShadowCaster.PreloadAssets();

        yield return 0;
        Application.PreloadAndGarbageCollect();

        yield return 0;
        // Set here again; this line is reached only when the group above finished cleanly, because
        // a failed group never returns.
        m_CurrentStreamCompleted[(int)Mode.CharacterSelection] = true;

        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_Tutorial, Mode.Tutorial));


        yield return 0;
        ActorShadowCaster.PreloadAssets();

        yield return 0;
        Application.PreloadAndGarbageCollect();

        yield return 0;
		
        yield return 0;
	    // The free zone waits until ms_LoadFreezone is true. It starts true, so by default there
	    // is no wait.
	    while (!ms_LoadFreezone){yield return 0;}
        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_FreeZone, Mode.FreeZone));


        bLoadBGM = true;

        yield return 0;
		
        // Free zone cells stream through DownloadDongs using the coordinate list, and the complete
        // list is only checked after all picked cells are in.
        yield return StartCoroutine(DownloadDongs(m_AssetBundleManifest.m_FreeZoneCoordinates, m_AssetBundleManifest.m_FreeZoneComplete, Mode.FreeZoneComplete));
        
	    // ms_LoadPayzone starts false, so Start stays here until it is raised.
	    while (!ms_LoadPayzone) { yield return 0; }

        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_PaidZone, Mode.PaidZone));

        bPastBGMLoad = true;

        yield return StartCoroutine(DownloadDongs(m_AssetBundleManifest.m_PaidZoneCoordinates, m_AssetBundleManifest.m_PaidZoneComplete, Mode.PaidZoneComplete));
        

        yield break;
    }

    //-------------------------------------------------------------------------
    public static Object LoadSourceAsset(string path, Type type)
    {
        // Counterpart of Load for edit-time tools. It refuses in play mode, looks only under
        // Assets/_ExternalAssets, and returns null when the asset is missing.
        if (Application.isPlaying)
        {
            Logger.LogError("LoadSourceAsset cant be called in playmode");
            return null;
        }
        Object r = Resources.LoadAssetAtPath("Assets/_ExternalAssets/" + path, type);
        if (r != null)
        {
            return r;
        }
        return null;
    }
    
    /// <summary>
    /// Window callback used by DrawAll. OK clears the message so the window disappears and, in a
    /// player, calls the page's HomePage function with this object. A stalled download coroutine
    /// keeps waiting.
    /// </summary>
    void ErrorPopup(int windowID)
    {
        GUILayout.Label(m_StreamingError);
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("OK", GUILayout.MaxWidth(50)))
        {
            m_StreamingError = null;
            if (!Application.isEditor)
            {
                Application.ExternalCall("HomePage", this.gameObject);
            }
        }        
    }

    /// <summary>
    /// Static coroutine that settles BaseUrl once; later calls return at once. Only web players
    /// fetch assetInfo.php relative to the page. Other platforms mark the URL as known and leave it
    /// empty, so GetFullUrl returns bare relative names.
    /// </summary>
    public static IEnumerator DoBaseUrlLookup()
    {
        if (HasBaseUrl)
        {
            yield break;
        }


        string filename;

        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            // webplayer case where we use an external file for absolute pathing
            filename = "assetInfo.php";
        }
        else
        {
            // not a web player - just go without this
            hasBaseUrl_ = true;
            yield break;
        }

        Logger.Log("Requesting to " + filename  +"");
        WWW baseUrlRequest = new WWW(filename);
        yield return baseUrlRequest;

        // For some reason this request gets corrupted some of the time for no reason on the first attempt
        // just request it again
        int i = 0;
        // Retries on error. Each pass counts up, requests again and waits half a second, ending at
        // the first success or after the sixth retry, which makes seven requests in all.
        while (baseUrlRequest.error != null)
        {
            i++;
            baseUrlRequest = new WWW(filename);
            yield return baseUrlRequest;
            if (i > 5)
            {
                break;
            }
            yield return new WaitForSeconds(.5f);
        }

        // An empty body or a persistent error falls back to the data path plus a slash. Otherwise
        // the body text is used as-is as the prefix, and since GetFullUrl concatenates directly,
        // it needs its own trailing slash.
        if (baseUrlRequest.data.Length == 0 || baseUrlRequest.error != null)
        {
            Logger.LogError("*** assetInfo.txt has a zero length.  Using default (relative) pathing.");
            hasBaseUrl_ = true;
            baseUrl_ = Application.dataPath + "/";
        }
        else
        {
            baseUrl_ = baseUrlRequest.data;
            hasBaseUrl_ = true;
            Logger.Log("Resources base url is: '" + baseUrl_ + "'.");
        }

    }

    /// <summary>
    /// Builds the language variant of a bundle name and returns it when any manifest entry contains
    /// it as a substring, otherwise null. Names containing Map anywhere take the Map_ replacement,
    /// and all others take the DongResources_ one. If the name lacks the chosen prefix, Replace
    /// leaves it unchanged and the search looks for the plain name.
    /// </summary>
    static string FindName(CachingManifest.Data[] manifests, string name)
    {
        string tempName=null;
        if (name.IndexOf("Map") >=0)
        {
            tempName = name.Replace("Map_", "Map" + localized.attachFolderNameStr[(int)localized.local]);
        }
        else
        {
            tempName = name.Replace("DongResources_", "DongResources" + localized.attachFolderNameStr[(int)localized.local]);
        }

        foreach(CachingManifest.Data d in manifests)
        {
            if (d.fileName.IndexOf(tempName) >= 0)
            {
                return tempName;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the tutorial, free zone complete and paid zone complete lists in that order and
    /// returns the first localized match, or null. DownloadGroup uses a non-null result to skip the
    /// plain file.
    /// </summary>
    public static string GetLocalMapWWWName(string name)
    {
        

        string local=null;
        local = FindName(m_Singleton.m_AssetBundleManifest.m_Tutorial, name);
        
        if(local == null)
        	local = FindName(m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete, name);

        if(local == null)
        	local = FindName(m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete, name);

		return local;
       
    }
}
