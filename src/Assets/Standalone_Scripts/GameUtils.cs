/*
 * Static helpers shared across the game: building and parsing level names, powerup counts kept in
 * PlayerPrefs, recursive walks over transform hierarchies to set activity, visibility and sorting
 * layers, sprite lookup, choice of language folder, bubble grid size math, and small array
 * utilities. The level name makers and parsers mirror each other: makePuzzleLevelNameWithId and
 * makeArcadeLevelNameWithId produce the zero-padded strings that parsePuzzleLevelName and
 * parseArcadeLevelName read back through regular expressions into a LevelAndEnvId. The only shared
 * state is a static Stopwatch and the PlayerPrefs keys built by getNameForPowerup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;



/// <summary>
/// Filled in by the parse methods only on success: the puzzle parser sets both ids, while the
/// arcade parser sets only levelId.
/// </summary>
public class LevelAndEnvId {
	public int levelId;
	public int environmentId;
}

public class GameUtils
{
	public GameUtils() {

	}

	/// <summary>
	/// One static timer shared by all callers, so a start from one place resets any timing that is
	/// already running.
	/// </summary>
	private static Stopwatch stopWatch = new Stopwatch();

	public static void startStopWatch() {
		stopWatch.Reset();
		stopWatch.Start();
	}

	public static void stopStopWatch() {
		stopWatch.Stop();
		UnityEngine.Debug.Log("stopWatch ms: " + stopWatch.ElapsedMilliseconds);
	}

	/// <summary>
	/// Puzzle parsing is tried first. If neither pattern matches, an error is logged, the result is
	/// Arcade and levelAndEnvId is left untouched.
	/// </summary>
	public static GameDefs.GameMode parseLevelName(String levelName, LevelAndEnvId levelAndEnvId) {
		GameDefs.GameMode resultMode = GameDefs.GameMode.GameModeArcade;
		if (parsePuzzleLevelName(levelName, levelAndEnvId)) {
			resultMode = GameDefs.GameMode.GameModePuzzle;
		} else if (parseArcadeLevelName(levelName, levelAndEnvId)) {
			resultMode = GameDefs.GameMode.GameModeArcade;
		} else {
			UnityEngine.Debug.LogError("Invalid level name: " + levelName);
		}

		return resultMode;
	}

	public static string getNameForPowerup(GameDefs.BubbleType type) {
		// The key is built from the enum's integer value, so a type with value 3 maps to
		// "powerup_3".
		return "powerup_" + (int)type;
	}

	public static int getPowerupNoFromPrefs(GameDefs.BubbleType type) {
		if (PlayerPrefs.HasKey(getNameForPowerup(type)))
		{
			return PlayerPrefs.GetInt(getNameForPowerup(type));
		} else {
			return 0;  // CONSTANTS
		}
	}

	public static void savePowerupNo(GameDefs.BubbleType type, int no) {
		PlayerPrefs.SetInt(getNameForPowerup(type), no);
	}

	/**
	 * returns true if given level name is a valid name for puzzle mode level, false otherwise
	 */
	public static bool parsePuzzleLevelName(String levelName, LevelAndEnvId levelAndEnvId) {
		// Example: "PuzzleEnv2Level15" gives env 2 and level 15. The match is unanchored but must
		// occur exactly once. The environment slot is one character and the level slot two, so
		// "PuzzleEnv10Level05" does not match. Since "." matches any character, a non-digit in a
		// captured slot makes Int32.Parse throw instead of returning false.
		bool result = true;
		int levelId = -1;  // CONSTANTS
		int envId = -1;  // CONSTANTS

		// getting level id
		
		String expression = null;
		
		// e.g: PuzzleEnv2Level15

		expression = "PuzzleEnv(.)Level(..)";

		// applying regular expression
		MatchCollection matches = Regex.Matches(levelName, expression);
		if (matches.Count == 1) {
			// getting first match
			Match firstMatch = matches[0];
			if (firstMatch.Groups.Count > 1) {
				if (firstMatch.Groups[1].Length > 0) {
					envId = Int32.Parse(firstMatch.Groups[1].Value);
				} else {
					result = false;
				}
			} else {
				result = false;
			}

			if (result) {
				if (firstMatch.Groups.Count > 2) {
					if (firstMatch.Groups[2].Length > 0) {
						levelId = Int32.Parse(firstMatch.Groups[2].Value);
					} else {
						result = false;
					}
				} else {
					result = false;
				}		
			}
		} else {
			result = false;
		}

		//
		// setting the level id
		//
		if (result && levelAndEnvId != null) {
			levelAndEnvId.environmentId = envId;
			levelAndEnvId.levelId = levelId;
		}

		return result;
	}

	public static bool parseArcadeLevelName(String levelName, LevelAndEnvId levelAndEnvId) {
		// Example: "ArcadeLevel104" gives 104. Only the three characters after "ArcadeLevel" are
		// captured, so "ArcadeLevel1000" gives 100.
		bool result = true;
		int levelId = -1;  // CONSTANTS

		// getting level id
		
		String expression = null;
		
		// e.g: ArcadeLevel104
		
		expression = "ArcadeLevel(...)";
		
		// applying regular expression
		MatchCollection matches = Regex.Matches(levelName, expression);
		if (matches.Count == 1) {
			// getting first match
			Match firstMatch = matches[0];
			
			if (firstMatch.Groups.Count > 1) {
				if (firstMatch.Groups[1].Length > 0) {
					levelId = Int32.Parse(firstMatch.Groups[1].Value);
				} else {
					result = false;
				}
			} else {
				result = false;
			}		
		} else {
			result = false;
		}

		// setting the level id
		if (result && levelAndEnvId != null) {
			levelAndEnvId.levelId = levelId;
		}

		return result;
	}

	//
	// Misc methods
	//
	public static Bounds getContentSize(Transform transform) {
		// Find center
		Vector3 center = Vector3.zero;
		// Only direct children are visited, and each one must have a Renderer. The box starts with
		// zero size at the average of the child centers and then grows to enclose every child's
		// bounds.
		foreach (Transform child in transform) {
			center += child.gameObject.GetComponent<Renderer>().bounds.center;
		}
		center /= transform.childCount; //center is average center of children
		
		// Find bounds
		Bounds bounds = new Bounds(center, Vector3.zero); // CONSTANTS
		
		foreach (Transform child in transform) {
			bounds.Encapsulate(child.gameObject.GetComponent<Renderer>().bounds);
		}
		return bounds;
	}

	public static void setRBodyEnabled(Rigidbody2D body, bool enabled) {
		if (!enabled) {
			// Velocity is cleared before the body is made kinematic, so it does not keep the
			// motion it had once it is re-enabled.
			body.angularVelocity = 0f; // CONSTANTS
			body.velocity = Vector2.zero; // CONSTANTS
		}
		body.isKinematic = !enabled;
	}

	// sets enabled recursively
	public static void setEnabled(Transform t, bool enabled) {
		// Recurses into every descendant even when a parent is being deactivated, so the whole
		// subtree ends up with the same activeSelf.
		if (t.gameObject.activeSelf != enabled) {
			t.gameObject.SetActive(enabled);
		}
		foreach (Transform tChild in t) {
			GameUtils.setEnabled(tChild, enabled);
		}
	}

	public static void setVisibility(Transform t, bool visible) {
		// Collects the Renderer of t and of every descendant, then toggles each one.
		List<System.Object> renderers = new List<System.Object>();
		fillListWithComponents(renderers, t, typeof(Renderer));
		foreach(Renderer renderer in renderers) {
			renderer.enabled = visible;
		}
	}

	public static void fillListWithComponents(List<System.Object> list, Transform t, Type componentType) {
		// GetComponent returns at most one component, so only the first matching component on each
		// object is added, in depth-first pre-order.
		Component comp = t.gameObject.GetComponent(componentType);
		if (comp != null) {
			list.Add(comp);
		}
		foreach (Transform tChild in t.transform) {
			GameUtils.fillListWithComponents(list, tChild, componentType);
		}
	}
	
	public static void setOpacityForGameObjectSprite(GameObject go, float opacity) {
		if (go != null) {
			SpriteRenderer spriteR = go.GetComponent<SpriteRenderer>();
			if (spriteR != null) {
				// Resets RGB to white, so any tint on the sprite is replaced. A null object, or
				// one without a SpriteRenderer, is left as it is.
				spriteR.color = new UnityEngine.Color(1, 1, 1, opacity); // CONSTANTS
			}
		}
	}

	public static Sprite getSpriteFromGameObject(GameObject go) {
		SpriteRenderer spriteR = go.GetComponent<SpriteRenderer>();
		if (spriteR != null) {
			return spriteR.sprite;
		} else {
			return null;
		}
	}

	public static void setSortingLayerForObject(Transform t, string layerName) {
		SpriteRenderer spriteRenderer = t.gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer) {
			spriteRenderer.sortingLayerName = layerName;
		}
		foreach (Transform tChild in t.transform) {
			setSortingLayerForObject(tChild, layerName); // This could be slow
		}
	}

	public static GameObject replaceSpriteInParent(Sprite[] sprites, GameObject parent, string childName, string name) {
		// FindChild looks up a direct child of the parent by name; the found child's sprite is
		// replaced and the child is returned.
		return GameUtils.replaceSprite(sprites,
		                        parent.transform.FindChild(childName).gameObject,
		                        name);
	}

	public static GameObject replaceSprite(Sprite[] sprites, GameObject go, string name) {
		SpriteRenderer spriteR = go.GetComponent<SpriteRenderer>();
		Sprite newSprite = getSpriteByName(sprites, name);
		
		// If no sprite has that name, getSpriteByName returns null and the renderer's sprite is
		// cleared.
		spriteR.sprite = newSprite;
		return go;
	}

	public static Sprite getSpriteByName(Sprite[] sprites, String name) {
		foreach (Sprite sprite in sprites) {
			if (sprite.name == name) {
				return sprite;
			}
		}

		return null;
	}

	//
	// language and resolution
	// 
	public static string getLangFolder() {
		// All three Chinese variants map to "zh-Hans", and any language not listed falls back to
		// "en".
		switch (Application.systemLanguage) {
		case SystemLanguage.Arabic:
			return "ar"; // CONSTANTS
		case SystemLanguage.German:
			return "de"; // CONSTANTS
		case SystemLanguage.English:
			return "en"; // CONSTANTS
		case SystemLanguage.Spanish:
			return "es"; // CONSTANTS
		case SystemLanguage.French:
			return "fr"; // CONSTANTS
		case SystemLanguage.Italian:
			return "it"; // CONSTANTS
		case SystemLanguage.Japanese:
			return "ja"; // CONSTANTS
		case SystemLanguage.Dutch:
			return "nl"; // CONSTANTS
		case SystemLanguage.Polish:
			return "pl"; // CONSTANTS
		case SystemLanguage.Portuguese:
			return "pt"; // CONSTANTS
		case SystemLanguage.Russian:
			return "ru"; // CONSTANTS
		case SystemLanguage.Turkish:
			return "tr"; // CONSTANTS
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			return "zh-Hans"; // CONSTANTS
		default:
			return "en"; // CONSTANTS
		}
	}
	
	public static string getResFolder() {
		return "sd";
	}

	public static string[] enumerateLevelsNames() {
		// The array has 200 fixed slots: 25 puzzle names per environment, then 100 arcade names.
		// With 4 environments exactly 200 are used. Fewer environments leave trailing nulls, and
		// more than 4 run past the end of the array.
		String[] allLevels = new string[200]; // CONSTANTS
		int destIndex = 0;
		for (int i = 1; i <= GameDefs.GameEnvironmentsCount; ++i) {
			destIndex = insertStringArrayVaulesAtIndex(allLevels, GameUtils.enumeratePuzzleModeLevelsNamesForEnvironment(i), destIndex);
		}

		destIndex = insertStringArrayVaulesAtIndex(allLevels, GameUtils.enumerateArcadeModeLevelsNames(), destIndex);

		return allLevels;
	}

	private static int insertStringArrayVaulesAtIndex(String[] destArray, String[] sourceArray, int index) {
		foreach(String val in sourceArray) {
			destArray[index] = val;
			++index;
		}

		// Returns the next free slot, so successive calls pack their results back to back.
		return index;
	}

	public static string makeLevelFileName(string name) {
		return name;
	}

	public static string[] enumeratePuzzleModeLevelsNamesForEnvironment(int environmentId) {
		String[] levelNames = new string[25]; // CONSTANTS

		for (int i = 1; i <= 25; ++i) { // CONSTANTS
			levelNames[i-1] = makePuzzleLevelNameWithId(i, environmentId);
		}

		return levelNames;
	}

	public static string[] enumerateArcadeModeLevelsNames() {
		String[] levelNames = new string[100]; // CONSTANTS

		for (int i = 1; i <= 100; ++i) { // CONSTANTS
			levelNames[i-1] = makeArcadeLevelNameWithId(i);
		}

		return levelNames;
	}

	public static string makePuzzleLevelNameWithId(int levelId, int environmentId) {
		// Example: level 7 in environment 2 gives "PuzzleEnv2Level07", which parsePuzzleLevelName
		// reads back only while the environment is a single digit and the level is below 100.
		return "PuzzleEnv" + environmentId + "Level" + GameUtils.getAtLeastTwoDigits(levelId);
	}

	public static string makeArcadeLevelNameWithId(int levelId) {
		// Example: level 7 gives "ArcadeLevel007"; levels up to 999 round-trip through
		// parseArcadeLevelName.
		return "ArcadeLevel" + GameUtils.getAtLeastThreeDigits(levelId);
	}

	public static string getAtLeastTwoDigits(int no) {
		return no.ToString("D2"); // CONSTANTS
	}

	public static string getAtLeastThreeDigits(int no) {
		return no.ToString("D3"); // CONSTANTS
	}

	public static float widthOfRowBubbles(int bubblesCount, float width) {
		// Adds half a bubble width on top of the bubbles and gaps. Example: 3 bubbles of width 1
		// with a spacing fraction s give 0.5 + 3 + 2s; 0 bubbles give 0.5 * width.
		return 0.5f * width + bubblesCount * width  // CONSTANTS
				+ Mathf.Max(0, bubblesCount - 1) * GameDefs.StageBubbleSpacingXInPercentOfBubbleWidth * width;
	}

	public static float heightOfBubbles(int bubblesCount, float height) {
		// The Max call keeps the count of row steps at zero or more, so 0 or 1 bubbles both give
		// one full height.
		return Mathf.Max(0, bubblesCount - 1) * GameDefs.StageRowHeightInPercentOfBubbleHeight * height + height;
	}


	// this method is used to resize bubble arrays
	// it's much faster than copying single bubbles one by one 
	// cast to arrays is made to allow any kind of double arrays to be rezied.
	public static T[][] resizeArray<T>(T[][] original, int rows, int cols) {
		// A null input is treated as an empty array, so every row of the result is newly
		// allocated.
		if (original == null) {
			original = new T[0][];
		}

		int origRows = original.Length;
		T[][] newArray = new T[rows][];
		// Keeps the overlapping top-left block: a 2x3 array resized to 3x2 keeps the first 2 cells
		// of rows 0 and 1, and row 2 holds default values. Rows and cells beyond the new size are
		// dropped.
		for (int j = 0; j < Math.Min(rows, origRows); ++j) {
			int origCols = original[j].Length;
			newArray[j] = new T[cols];

			for (int i = 0; i < cols; ++i) {
				if (i < origCols) {
					newArray[j][i] = original[j][i];
				} else {
					continue;
				}
			}
		}
		
		for (int j = origRows; j < rows; ++j) {
			newArray[j] = new T[cols];
		}
		
		return newArray;
	}

	// returns union of two rects; an empty first rect adds nothing
	public static Rect rectUnion(Rect rect1, Rect rect2) {
		if (rect1.width == 0 && rect1.height == 0) {
			return rect2;
		}
		// Otherwise the result is the bounding box of both rects; for example, (0,0,1,1) and
		// (2,2,1,1) give (0,0,3,3).
		float minX = Mathf.Min(rect1.x, rect2.x);
		float minY = Mathf.Min(rect1.y, rect2.y);
		
		float maxX = Mathf.Max(rect1.x + rect1.width, rect2.x + rect2.width);
		float maxY = Mathf.Max(rect1.y + rect1.height, rect2.y + rect2.height);
		
		return new Rect(minX, minY, maxX - minX, maxY - minY);		
	}

	public static void swapArrayElementsI(int idx1, int idx2, int[] array) {
		int temp = array[idx1];
		array[idx1] = array[idx2];
		array[idx2] = temp;
	}

	public static void shuffleArrayI(int[] array) {
		for (int i = 0; i < array.Length; ++i) {
			// The integer overload of Random.Range excludes its max, so swapIdx lies between i and
			// Length-1. Including i itself is what gives every ordering the same chance.
			int swapIdx = UnityEngine.Random.Range(i, array.Length);
			swapArrayElementsI(i, swapIdx, array);
		}
	}
}
