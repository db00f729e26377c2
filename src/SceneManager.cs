/*
 * Runs asynchronous scene changes and carries the player and rival objects across them. LoadLevel
 * calls OnLevelLoadPrepare, which shows the loading screen, fires levelPreLoadDelegate, detaches
 * both objects and clears the spawn points, and then starts the load. Update polls the load each
 * frame. Once it is done and any minimum loading time has passed, OnLevelLoadComplete sets the new
 * UI root, hides the loading screen, reattaches both objects to spawn points registered through
 * AddSpawnPoint, and fires levelLoadCompleteDelegat. The loading UI is skipped when the scene
 * being left is SCENE_NONE.
 */
using System;
using System.Collections.Generic;
using CyvaNor.Pattern;
using CyvaNor.Declarations;
using Enumeration = CyvaNor.Declarations.Enumeration;
using CyvaNor.MessageBoxUI;
using CyvaNor.App;
using UnityEngine;

public sealed class SceneManager : CyvaNor.Pattern.Manager<SceneManager>
{
	public static event Action<int> levelPreLoadDelegate;	// preload level delegate
	public static event Action<int> levelLoadCompleteDelegat; // load complete level delegate

	Dictionary<int, Transform> spawnPoints;	

	string[] loadImageFile = new string[] { "gui/game_loading_sprite_03" };

	int loadLevel;	// loading level
	int loadMode;

	float loadBegineTime;

	AsyncOperation loadOperation;		// Load Level Asynchronously
	Enumeration.SceneType curLoadScene;
	Enumeration.SceneType prevLoadScene;

	GameObject playerObject;
	GameObject rivalObject;

    public CyvaNor.Declarations.Enumeration.ModeType LoadMode
    {
        get { return (Enumeration.ModeType)loadMode; }
    }

	public GameObject PlayerObject
	{
		get { 
			if (playerObject == null) {
			}

			return playerObject; 
		}

		// Assigning a new object, or null, first destroys the previous one through ObjectFactory.
		set { 
			if (playerObject) {
				Singleton<ObjectFactory>.Instance.Destroy(playerObject);
				playerObject = null;
			}

			playerObject = value; 
		}
	}

	public GameObject RivalObject
	{
		get { 
			if (rivalObject == null) {
			}
			return rivalObject; 
		}

		set { 

			if (rivalObject) {
				Singleton<ObjectFactory>.Instance.Destroy(rivalObject);
				rivalObject = null;
			}

			rivalObject = value; 
		}
	}

	// manager update phase.
	override public void Update() {
		if (loadOperation != null) {
			if ((int)prevLoadScene != (int)Enumeration.SceneType.SCENE_NONE) {
				UIManager.Instance.SetLoadingPos (loadOperation.progress);
			}

			if (loadOperation.isDone) {
				if ((int)prevLoadScene != (int)Enumeration.SceneType.SCENE_NONE) {
					// The loading screen stays up at least 1 second, or 2.5 seconds for the race
					// scene. For example, a race load that starts at 10.0 and finishes at 11.2
					// returns early each frame until Time.time reaches 12.5.
					float minDurationTime = 1.0f;

					if (loadLevel == (int)Enumeration.SceneType.SCENE_RACE) {
							minDurationTime = 2.5f;
					}

					float durationTime = Time.time - loadBegineTime;
					if (durationTime < minDurationTime)
						return;
				}
				OnLevelLoadComplete();
				// Clearing the operation stops Update from completing the same load twice.
				loadOperation = null;

				// unused asset release
				AssetManager.Instance.UnloadUnusedAssets(true);
			}
		}
	}

	public void Initialize() {
		if (spawnPoints == null) {
			spawnPoints = new Dictionary<int, Transform>();
		}
	}

	public void Terminate() {
        PlayerObject = null;
        RivalObject = null;

		if (spawnPoints != null) {
			spawnPoints.Clear ();
			spawnPoints = null;
		}	
	}

	public bool LoadLevel( Enumeration.SceneType scene, Enumeration.ModeType mode) {
		if (!Application.CanStreamedLevelBeLoaded((int)scene)) {
			return false;
		}

		loadLevel = (int)scene;
		loadMode = (int)mode;

		OnLevelLoadPrepare();

		// Captured before curLoadScene is overwritten, so Update and OnLevelLoadComplete can tell
		// a load that left SCENE_NONE and skip the loading UI for it.
		prevLoadScene = curLoadScene;

		loadOperation = Application.LoadLevelAsync(loadLevel);

		curLoadScene = scene;

		loadBegineTime = Time.time;

		return true;
	}

	private void OnLevelLoadPrepare() {
		// curLoadScene still holds the scene being left here, because LoadLevel updates it only
		// after this call.
		if (curLoadScene != Enumeration.SceneType.SCENE_NONE) {
			string loadingText = StringTable.Instance.GetString(Enumeration.StringType.UI, 200);

			bool isShowBanner = false;

			if (loadLevel == (int)Enumeration.SceneType.SCENE_RACE)
				isShowBanner = true;

			// Random.Range with int bounds excludes the upper bound, so the index always stays
			// inside loadImageFile.
			UIManager.Instance.ShowLoading(loadingText, loadImageFile[ UnityEngine.Random.Range(0, loadImageFile.Length) ], isShowBanner);
		}


		if (levelPreLoadDelegate != null) {
			levelPreLoadDelegate(loadLevel);	
		}

		// inactive player object
		DetachObject (playerObject);
		// inactive rival object
		DetachObject (rivalObject);

		// Emptied so spawn points from the old scene are not used for placing objects after the
		// load.
		if (spawnPoints != null) {
			spawnPoints.Clear();
		}
	}

	private void OnLevelLoadComplete() {
		// The new level's UI root is where every overlay goes.
		GameObject uiRoot = GameObject.Find("_UIRoot");
		if (uiRoot != null) {
			UIManager.Instance.RootObject = uiRoot;
		}

		if ((int)prevLoadScene != (int)Enumeration.SceneType.SCENE_NONE) {
			UIManager.Instance.ShowSceneChageEffect(Color.black, 0.5f);
            UIManager.Instance.HideLoading();
		}

		// active player object and attach to the spawning point.
		AttachObject(playerObject, (int)Enumeration.PivotType.Player);
		// active rival object
		AttachObject(rivalObject, (int)Enumeration.PivotType.Rival);

		// load complete!!!
		if (levelLoadCompleteDelegat != null) {
			levelLoadCompleteDelegat(loadLevel);
		}
	}

	// attach transform to the spawn point.
	private void AttachObject(GameObject obj, int index) {
		if (obj != null) {
			obj.SetActive(true);

			// The object is activated even when index has no spawn point; only its pose, parent
			// and scale depend on finding one.
			Transform spawnTransform  = GetSpawnPoint(index);
			if (spawnTransform != null) {
				obj.transform.position = spawnTransform.position;
				obj.transform.rotation = spawnTransform.rotation;
				obj.transform.parent = spawnTransform;
				obj.transform.localScale = Vector3.one;
			}
		}
	}

	// detach transform from the spawn point.
	private void DetachObject(GameObject obj) {
		if (obj != null) {
			obj.transform.parent = null;
			obj.SetActive(false);
		}
	}

	// add spawn point
	public void AddSpawnPoint(int index, Transform tm) {
		// Dictionary.Add throws if index is already present, so each index can be added once until
		// the next load clears the table.
		spawnPoints.Add(index, tm);
	}

	// get spawn point
	public Transform GetSpawnPoint(int index) {
		if (!spawnPoints.ContainsKey(index)) {
			return null;
		}

		return spawnPoints[index];
	}

//-------------------------------
	public void SendMessageToScene(string methodName, object value) {
		if (playerObject != null) {
			// DontRequireReceiver lets objects without a matching method ignore the message
			// without raising an error.
			playerObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		if (rivalObject != null) {
			rivalObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
};
