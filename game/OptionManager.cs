/*
 * Holds the player's settings and key bindings as inspector fields and converts them to and from a
 * GameSpecific.GameOptions package. GetPackage copies every field into a new package.
 * RestorePackage writes a package back in two halves: general options through RestoreOptions and
 * keys through RestoreControls, each of which can also be called on its own. Other scripts reach
 * the component through the static Get, which Awake fills and which searches the scene while the
 * reference is empty.
 */
using System;
using UnityEngine;


[System.Serializable]
public class OptionManager : MonoBehaviour
{
    private static OptionManager singleton;
    /// <summary>
    /// GetLanguageIndex turns this value into an index into per-language message arrays, such as
    /// PlayerManager's, so the order of GameLanguage values must match the order of those arrays'
    /// entries.
    /// </summary>
    public GameSpecific.GameLanguage language = GameSpecific.GameLanguage.English;
    public bool mute = false;
    /// <summary>
    /// Kept as given: SetVolume does no range check, and no code in this class applies the value to
    /// audio.
    /// </summary>
    public float volume = 100f;
    public QualityLevel levelOfDetail = QualityLevel.Good;
    public bool colorCorrection = true;
    public bool bloomAndFlares = true;
    public bool depthOfField = true;
    public bool contrastEnhance = true;
    public bool antialias = true;
    /// <summary>
    /// Default bindings, overwritten by RestoreControls. Nothing here checks for two actions
    /// sharing one key.
    /// </summary>
    public KeyCode keyAttackLight = KeyCode.Alpha1;
    public KeyCode keyAttackStrong = KeyCode.Alpha2;
    public KeyCode keyAttack1 = KeyCode.Alpha3;
    public KeyCode keyAttack2 = KeyCode.Alpha4;
    public KeyCode keyAttack3 = KeyCode.Alpha5;
    public KeyCode keyPotionHealth = KeyCode.R;
    public KeyCode keyPotionMana = KeyCode.T;
    public KeyCode keyBlock = KeyCode.F;
    public KeyCode keyAction = KeyCode.E;
    public KeyCode keyDrain = KeyCode.Q;
    public KeyCode keyJump = KeyCode.Space;
    public KeyCode keyRun = KeyCode.LeftShift;
    public KeyCode keyTarget = KeyCode.LeftAlt;
    public KeyCode keyMap = KeyCode.M;
    public KeyCode keyTransform0 = KeyCode.Keypad0;
    public KeyCode keyTransform1 = KeyCode.Keypad1;
    public KeyCode keyTransform2 = KeyCode.Keypad2;
    public KeyCode keyTransform3 = KeyCode.Keypad3;
    public virtual void SetVolume(float _volume)
    {
        volume = _volume;
    }

    /// <summary>
    /// Builds a new package on each call, so later changes to the manager don't reach a package
    /// already handed out, and changes to a package only reach the manager through RestorePackage.
    /// </summary>
    public virtual GameSpecific.GameOptions GetPackage()
    {
        GameSpecific.GameOptions temp = new GameSpecific.GameOptions();
        temp.language = language;
        temp.mute = mute;
        temp.volume = volume;
        temp.levelOfDetail = levelOfDetail;
        temp.colorCorrection = colorCorrection;
        temp.bloomAndFlares = bloomAndFlares;
        temp.depthOfField = depthOfField;
        temp.contrastEnhance = contrastEnhance;
        temp.antialias = antialias;
        temp.keyAttackLight = keyAttackLight;
        temp.keyAttackStrong = keyAttackStrong;
        temp.keyAttack1 = keyAttack1;
        temp.keyAttack2 = keyAttack2;
        temp.keyAttack3 = keyAttack3;
        temp.keyPotionHealth = keyPotionHealth;
        temp.keyPotionMana = keyPotionMana;
        temp.keyBlock = keyBlock;
        temp.keyAction = keyAction;
        temp.keyDrain = keyDrain;
        temp.keyJump = keyJump;
        temp.keyRun = keyRun;
        temp.keyTarget = keyTarget;
        temp.keyMap = keyMap;
        temp.keyTransform0 = keyTransform0;
        temp.keyTransform1 = keyTransform1;
        temp.keyTransform2 = keyTransform2;
        temp.keyTransform3 = keyTransform3;
        return temp;
    }

    /// <summary>
    /// The two halves write separate fields, so their order does not change the result.
    /// </summary>
    public virtual void RestorePackage(GameSpecific.GameOptions options)
    {
        RestoreOptions(options);
        RestoreControls(options);
    }

    public virtual void RestoreOptions(GameSpecific.GameOptions options)
    {
        language = options.language;
        mute = options.mute;
        volume = options.volume;
        levelOfDetail = options.levelOfDetail;
        colorCorrection = options.colorCorrection;
        bloomAndFlares = options.bloomAndFlares;
        depthOfField = options.depthOfField;
        contrastEnhance = options.contrastEnhance;
        antialias = options.antialias;
    }
    
    public virtual void RestoreControls(GameSpecific.GameOptions options)
    {
        keyAttackLight = options.keyAttackLight;
        keyAttackStrong = options.keyAttackStrong;
        keyAttack1 = options.keyAttack1;
        keyAttack2 = options.keyAttack2;
        keyAttack3 = options.keyAttack3;
        keyPotionHealth = options.keyPotionHealth;
        keyPotionMana = options.keyPotionMana;
        keyBlock = options.keyBlock;
        keyAction = options.keyAction;
        keyDrain = options.keyDrain;
        keyJump = options.keyJump;
        keyRun = options.keyRun;
        keyTarget = options.keyTarget;
        keyMap = options.keyMap;
        keyTransform0 = options.keyTransform0;
        keyTransform1 = options.keyTransform1;
        keyTransform2 = options.keyTransform2;
        keyTransform3 = options.keyTransform3;
    }
    
    public virtual int GetLanguageIndex()
    {
        // PlayerManager indexes two-entry message arrays with this value, so any language past the
        // second throws an index error there.
        return (int)language;
    }
    
    /// <summary>
    /// Returns null when no OptionManager exists in the scene; callers such as PlayerManager use
    /// the result without a check.
    /// </summary>
    public static OptionManager Get()
    {
        // Falls back to a scene search until the scene's manager has woken, or once it is gone.
        if (singleton == null)
            singleton = (OptionManager)FindObjectOfType(typeof(OptionManager));
        return singleton;
    }
    
    public virtual void Main()
    {
    }
    /// <summary>
    /// The static reference is set when the scene's manager wakes, so an instance built by loading
    /// or the editor doesn't take it.
    /// </summary>
    public virtual void Awake()
    {
        singleton = this;
    }
}
