/*
 * Holds player settings kept between sessions. Slider fields carry Range attributes so the
 * inherited CheckValues clamps them, and this class's CheckValues then fills or extends the key
 * and gamepad binding arrays from private default tables. The gamepad preset methods overwrite
 * gamepadMap in place and pass it to the input singleton, so they need CheckValues to have run
 * first.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

/// <summary>
/// Класс — контейнер для данных вроде управления, графики и тд
/// Если добавлять новые параметры, то нельзя переименовывать старые
/// </summary>
[Serializable]
public class SaveDataSettings: SaveDataBase
{
	private static readonly int[] defaultKeys = new int[] {
		119, 115, 97, 100, 32, 9, 101, 113, 106, 109,
		264, 261, 260, 262, 13, 8, 280, 281, 105, 108,
		306, 305, 273, 273, 274, 274, 276, 276, 275, 275,
		49, 49, 50, 50, 51, 51, 52, 52, 96, 96,
		98, 98, 99, 99
	};

	private static readonly int[] defaultXboxPreset = new int[]
	{
		6, 7, 3, 0, 2, 1, 26, 40, 39, 25, 8, 9,
		4, 22, 5, 29, 35, 21, 34, 20, 23, 37, 24, 38
	};

	private static readonly int[] defaultPSpreset = new int[]
	{
		8, 9, 0, 2, 3, 1, 26, 40, 39, 25, 10, 11,
		4, 6, 5, 7, 35, 21, 34, 20, 22, 36, 24, 38
	};

    private static readonly int[] defaultPS4preset = new int[]
	{
		8, 9, 3, 1, 0, 2, 27, 41, 40, 26, 10, 11,
		4, 6, 5, 7, 35, 21, 34, 20, 22, 36, 25, 39
	};

	public int version = 1;

	public GameLanguage language;

	[Range (0.6f, 1.4f)]
	public float difficulty = 1f;

	[Range (0f, 1f)]
	public float mainCameraSensitivity = 0.6f;

	[Range (0f, 100f)]
	public float cinematicCameraDuration = 50f;
	
	[Range (0f, 1f)]
	public float mapTimeSpeed = 0.5f;

	[Range (0f, 1f)]
	public float musicVolume = 0.5f;

	[Range (0f, 1f)]
	public float soundVolume = 0.7f;

	public bool lockCursorInWindow;

	public bool autoshoot;

	public bool clickToSwim;

	public bool invertedX;

	public bool invertedY;

	public bool invertedZoom;

	public bool touchControls;
	
	public bool wheelEnabled;

	public bool cameraFollow = true;

	[Range (0.005f, 0.03f)]
	public float eyeDistance = 0.01f;

	[Range (0f, 0.9f)]
	public float addDepth = 0.35f;

	/// <summary>
	/// The setter caps the value at the count from H_Settings minus one, so with a count of 3,
	/// setting 5 stores 2. No lower bound is applied here.
	/// </summary>
	public int WaterQuality
	{
		get {
			return waterQuality;
		}

		set {
            int maxQuality = H_Settings.WaterQualityVariantsCount() - 1;
			waterQuality = value > maxQuality ? maxQuality : value;
		}
	}
	public bool TV3DRender;
	public int antiAliasing;

	public int[] keys;

	public int[] gamepadMap;

    /// <summary>
    /// The attribute allows values up to 3, but CheckValues later lowers anything above 2 through
    /// the property.
    /// </summary>
    [Range(0, 3)]
    public int waterQuality = 1;

    public bool lightnings = true;

    public bool shadowsOnLand = true;

	public bool networkAutofind;

	public bool networkOpenGame;

    public int networkRegion = 0;

	[RangeAttribute(-1300, -150)]
	public int UISize = -150;
	

	public TimeSpan timeInGame = TimeSpan.Zero;

	/// <summary>
	/// This property is left out of the JSON and gives the integer value of language.
	/// </summary>
	[JsonIgnore]
	public int lang {
		get {return (int)language;}
	}
    
    public bool networkAllAlly = true;

	public SaveDataSettings ()
	{
    }

    /// <summary>
    /// Picks the game language from the system language. All three Chinese variants map to Chinese,
    /// Ukrainian maps to Russian, and any language not listed falls back to English.
    /// </summary>
    public static GameLanguage SelectLanguage()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
                return GameLanguage.Japanese;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                return GameLanguage.Chinese;
            case SystemLanguage.French:
                return GameLanguage.French;
            case SystemLanguage.Spanish:
                return GameLanguage.Spanish;
            case SystemLanguage.German:
                return GameLanguage.German;
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Russian:
                return GameLanguage.Russian;
            default:
                return GameLanguage.English;
        }
    }

    public override void CheckValues ()
    {
        // Base clamping runs first, so the Range fields are already fixed before the arrays below
        // are handled.
        base.CheckValues();

        if(keys == null)
        {
            // The default tables are copied so that later writes into keys or gamepadMap never
            // change the shared static defaults.
            keys = new int[defaultKeys.Length];
            Array.Copy(defaultKeys, keys, defaultKeys.Length);
        }

        if(gamepadMap == null)
        {
            gamepadMap = new int[defaultPSpreset.Length];
            Array.Copy(defaultPSpreset, gamepadMap, defaultPSpreset.Length);
        }

        // An older save with fewer bindings keeps its entries and takes the default for each
        // missing index. A saved array of 40 keeps indices 0..39 and gets defaults at 40..43,
        // while a longer saved array is kept as is.
        if(keys.Length < defaultKeys.Length)
        {
            int[] temp = new int[defaultKeys.Length];
            Array.Copy(keys, temp, keys.Length);

            for(int i = keys.Length; i < defaultKeys.Length; i++)
            {
                temp[i] = defaultKeys[i];
            }

            keys = temp;
        }
        
        // The value goes through the property, so the H_Settings cap also applies.
        if(WaterQuality > 2)
        {
            WaterQuality = 2;
        }
    }

    public void SetXboxGamepadPreset()
    {
        // This copies gamepadMap.Length entries, so gamepadMap must already exist (CheckValues
        // creates it) and be no longer than the 24-entry preset.
        Array.Copy(defaultXboxPreset, gamepadMap, gamepadMap.Length);

        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }

    public void SetPSGamepadPreset()
    {
        Array.Copy(defaultPSpreset, gamepadMap, gamepadMap.Length);

        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }

    public void SetPS4GamepadPreset()
    {
        Array.Copy(defaultPS4preset, gamepadMap, gamepadMap.Length);
        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }
	
	// indices into keys (defaults above): the first ten X are paired with X_keyb = X + 10, the rest come in pairs side by side
	public enum Keys { SpeedInc, SpeedDec, TurnLeft, TurnRight, ShootCannon, Zoom, RotationInc, RotationDec, Journal, MapOpenAndReady,
		SpeedInc_keyb, SpeedDec_keyb, TurnLeft_keyb, TurnRight_keyb, ShootCannon_keyb, Zoom_keyb, RotationInc_keyb, RotationDec_keyb, Journal_keyb, MapOpenAndReady_keyb,
		/// <summary>
		/// AmmoChange and its keyboard pair take indices 20 and 21, and ArtefactFirst restarts at
		/// 30, so indices 22..29 of keys have no name here. FreeCamera_keyb is 43, the last slot of
		/// the 44-entry defaults.
		/// </summary>
		AmmoChange, AmmoChange_keyb, ArtefactFirst = 30, ArtefactFirst_keyb, ArtefactSecond, ArtefactSecond_keyb, ArtefactThird, ArtefactThird_keyb,
		ArtefactFourth, ArtefactFourth_keyb, HideUiShow, HideUiShow_keyb, SlowMoOn, SlowMoOn_keyb, FreeCamera, FreeCamera_keyb }

	// indices into gamepadMap (presets above): 6..9 d-pad, 12/14 bumpers, 13 left trigger, 16..19 left stick
	public enum GamepadKeys { Spd0 = 2, SwitchAmmo = 4, PerkN1 = 6, PerkN2 = 7, PerkN3 = 8, PerkN4 = 9, RotarL = 12, TableBack = 13, RotarR = 14, ZoomPerk = 15,
		Up = 16, Down = 17, Left = 18, Right = 19 }
}
