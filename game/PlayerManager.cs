/*
 * Keeps the player's progression: experience and level, stat and skill points, the transformations
 * with their skill trees and special attacks, and a combat meter that fills from attacks and
 * drains over time. Static accessors find the object tagged Player and its Player script on first
 * use and cache them. GetStats reads statistics from that script, or in multiplayer from a copy
 * refreshed from it. ReceiveExperience drives LevelUp, which grants points, and AcquireSkill
 * spends skill points through ApplyNewSkill, which can learn an ability and unlock skill
 * achievements. FillCombatMeter and HandleMeter share combatMeter and lastCombo, and HandleMeter
 * switches the rage camera, bracer particles and rage sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WildUtilities;
using UnityEngine;


[System.Serializable]
public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Set by the constructor. The static accessors read it without a null check.
    /// </summary>
    private static PlayerManager singleton;
    [HideInInspector]
    public string model = string.Empty;
    /// <summary>
    /// The cache is static, so it is shared across instances. A destroyed object compares equal to
    /// null in Unity, so GetObj searches again after the player is destroyed.
    /// </summary>
    public static Player player;
    public static GameObject m_pPlayerObj;
    public Statistics defaultDysan = new Statistics();
    public Statistics playerStatistics = new Statistics();
    public int transformationIndex = 0;
    /// <summary>
    /// Transformations are addressed by one index: 0 to 99 select from this array, and 100 and
    /// above select from transformationsPassive after subtracting 100, so 102 is the third passive
    /// form.
    /// </summary>
    public GameSpecific.TransformationInfo[] transformations = new GameSpecific.TransformationInfo[0];
    public GameSpecific.TransformationInfo[] transformationsPassive = new GameSpecific.TransformationInfo[0];
    /// <summary>
    /// Time of the latest light or strong attack. HandleMeter starts draining the meter ten seconds
    /// after it.
    /// </summary>
    public float lastCombo = 0f;
    /// <summary>
    /// Attacks counted since the last combo bonus; the list is emptied once it reaches three.
    /// </summary>
    public List<string> combos = new List<string>();
    /// <summary>
    /// Kept between 0 and 100. At 100, HandleMeter turns the rage effects on.
    /// </summary>
    public float combatMeter = 0f;
    public Action combatMeterAttack = new Action();
    public int experience = 0;
    public int level = 0;
    public int statPoints = 0;
    public int skillPoints = 0;
    public GameSpecific.AreaMap[] maps = new GameSpecific.AreaMap[0];
    public Item[] inventory = new Item[0];
    public string[] inventoryIDs = new string[0];
    public int transformation1 = 0;
    public int transformation2 = 1;
    public int transformation3 = 2;
    public bool multiplayerSpawn = false;
    /// <summary>
    /// Entry n is the experience spent to go from level n to n+1, so the loop stops once level
    /// reaches the table's length of 30. Entry 0 is 0, so the first call to ReceiveExperience at
    /// level 0 always reaches level 1.
    /// </summary>
    public int[] experienceTable = new int[]{
        0,
        100,
        130,
        160,
        220,
        280,
        340,
        400,
        460,
        520,
        610,
        700,
        790,
        880,
        1000,
        1120,
        1240,
        1360,
        1480,
        1630,
        1780,
        1930,
        2080,
        2230,
        2410,
        2590,
        2770,
        2950,
        3130,
        3340
    };
    private bool meterEffect = false; //defunt
    private bool belowEffect = true; //defunt
    /// <summary>
    /// Bone path from the model root to the neck; SetMeterEffect appends each arm's chain to reach
    /// the bracers.
    /// </summary>
    private string bodyPath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/";
    /// <summary>
    /// One entry per language, indexed by OptionManager's language; %XP% is replaced with the
    /// amount gained.
    /// </summary>
    private static string[] acquiredXP = new string[]{
        "You just gained %XP% experience.",
        "Vous gagnez %XP% experience."
    };
    private static string[] gainedLevel = new string[]{
        "You just reached level %LEVEL% !",
        "Vous etes maintenant niveau %LEVEL% !"
    };
    private ParticleEmitter leftBracerEmitter;
    private ParticleEmitter rightBracerEmitter;
    /// <summary>
    /// Keeps DestroyAudioPlayer to a single running fade when SetMeterEffect(false) is called again
    /// before the fade ends.
    /// </summary>
    private bool destroyingAudio = false;
    public virtual IEnumerator ReceiveExperience(int xp)
    {
        // The message shows only for positive amounts, but the sound plays for any amount.
        if (xp > 0)
            GUIManager.Get().MessageRequest(acquiredXP[OptionManager.Get().GetLanguageIndex()].Replace("%XP%", System.Convert.ToString(xp)));
        experience = checked(experience + xp);
        AudioPlayer.Get().PlayAudio(ContentManager.Get().soundGainXP, 0.65f);
        // Example: at level 1 with 50 experience, receiving 200 gives 250. That is at least 100,
        // so the player reaches level 2 with 150 left; 150 is at least 130, so level 3 with 20
        // left; 20 is below 160, so the loop stops.
        while (level < experienceTable.Length && experience >= experienceTable[level])
        {
            experience = checked(experience - experienceTable[level]);
            LevelUp();
            // Levels are applied one per frame.
            yield return null;
        }
    }
    
    [ContextMenu("LevelUp")]
    public virtual void LevelUp()
    {
        // Level 30 is the cap, matching the 30 entries of experienceTable.
        if (level >= 30)
            return;
        if (level < 30)
            level = checked(level + 1);
        if (level == 10)
            ContentManager.Get().UnlockAchievement("level_10");
        else if (level == 20)
            ContentManager.Get().UnlockAchievement("level_20");
        else if (level == 30)
            ContentManager.Get().UnlockAchievement("level_30");
        GUIManager.Get().MessageRequest(gainedLevel[OptionManager.Get().GetLanguageIndex()].Replace("%LEVEL%", System.Convert.ToString(level)));
        statPoints = checked(statPoints + 1);
        // Points add up by tier. Levels 1 to 9 give 2, levels 10 to 19 give 4, levels 20 to 29
        // give 8, and level 30 gives 20 (12 + 4 + 2 + 2).
        if (level == 30)
            skillPoints = checked(skillPoints + 12);
        if (level >= 20)
            skillPoints = checked(skillPoints + 4);
        if (level >= 10)
            skillPoints = checked(skillPoints + 2);
        skillPoints = checked(skillPoints + 2);
        // The level-up sound plays 0.4 s later through PlaySound.
        StartCoroutine(PlaySound(ContentManager.Get().soundLevelUp, 1f));
    }
    
    public virtual IEnumerator PlaySound(AudioClip sound, float volume)
    {
        yield return new WaitForSeconds(0.4f);
        AudioPlayer.Get().PlayAudio(sound, volume);
    }
    
    public virtual void UpdateStatistics(Statistics character)
    {
        // Only the first form whose assetIdentifier matches the model is updated, and active forms
        // are searched before passive ones. With no match, nothing changes.
        foreach (GameSpecific.TransformationInfo form in transformations)
        {
            if (form.assetIdentifier == character.model)
            {
                form.skillTree = character.skillTree;
                form.attackLight = character.attackLight;
                form.attackStrong = character.attackStrong;
                form.attackSpecial = character.actions;
                return;
            }
        }
        foreach (GameSpecific.TransformationInfo form in transformationsPassive)
        {
            if (form.assetIdentifier == character.model)
            {
                form.skillTree = character.skillTree;
                form.attackLight = character.attackLight;
                form.attackStrong = character.attackStrong;
                form.attackSpecial = character.actions;
                break;
            }
        }
    }
    
    public virtual void FillCombatMeter(string attack)
    {
        // Only names containing LightAttack or StrongAttack count. Any other attack returns before
        // lastCombo or combos change.
        if (attack.Contains("LightAttack"))
            combatMeter = Mathf.Clamp(combatMeter + 5, 0, 100);
        else if (attack.Contains("StrongAttack"))
            combatMeter = Mathf.Clamp(combatMeter + 10, 0, 100);
        else
            return;
        lastCombo = Time.time;
        combos.Add(attack);
        if (combos.Count >= 3)
        {
            // Each amount is truncated as it is added. Three light attacks give 3, 6 and 9; three
            // strong ones give 6, 12 and 18. A total of 9 becomes 10, 18 becomes 20, and any mix
            // gives 15.
            int bonus = 0;
            foreach (string combo in combos)
            {
                if (combo.Contains("Light"))
                    bonus = checked((int)(bonus + 3.33f));
                if (combo.Contains("Strong"))
                    bonus = checked((int)(bonus + 6.66f));
            }
            if (bonus == 9)
                bonus = 10;
            else if (bonus == 18)
                bonus = 20;
            else
                bonus = 15;
            combatMeter = Mathf.Clamp(combatMeter + bonus, 0, 100);
            combos = new List<string>();
        }
    }
    
    public virtual void FinishCustomization()
    {
        // Each AcquireSkill call costs a skill point and does nothing while fewer than one point
        // is left, so a skill is learned only if points remain at that moment.
        ContentManager.Get().SetMemory("canDrain", 1);
        AcquireSkill("%0-0");
        AcquireSkill("Fireball");
    }
    
    public virtual void HandleMeter()
    {
        // Returns before the decay below as well, so without an Animation component on the main
        // camera the meter neither switches effects nor drains.
        if (!(bool)Camera.main.gameObject.animation)
            return;
        if (combatMeter >= 100)
        {
            Camera.main.gameObject.animation.CrossFade("CamRageOn");
            SetMeterEffect(true);
        }
        else
        {
            // CamRageOff is cross-faded only while the rage animation is playing, so it is not
            // restarted on every call below 100.
            if (Camera.main.gameObject.animation.IsPlaying("CamRageOn"))
                Camera.main.gameObject.animation.CrossFade("CamRageOff");
            SetMeterEffect(false);
        }
        combatMeter = (combatMeter <= 100 ? combatMeter : 100);
        // After ten seconds without a counted attack, the meter drains 5 per second, so a full
        // meter is empty 20 s later.
        if (Time.time >= lastCombo + 10)
            combatMeter = Mathf.Clamp(combatMeter - Time.deltaTime * 5, 0, 100);
    }
    
    private void SetMeterEffect(bool value)
    {
        // Particle emitters are looked up on the model named Dysan only; for other forms they stay
        // null and only the rage sound is switched.
        if (leftBracerEmitter == null && GetStats().model == "Dysan")
            leftBracerEmitter = (ParticleEmitter)GetObj().transform.Find(bodyPath + "Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bracer_L").GetComponent(typeof(ParticleEmitter));
        if (rightBracerEmitter == null && GetStats().model == "Dysan")
            rightBracerEmitter = (ParticleEmitter)GetObj().transform.Find(bodyPath + "Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bracer_R").GetComponent(typeof(ParticleEmitter));
        // Exceptions from switching the effects are discarded, so the caller's meter handling
        // carries on.
        try
        {
            if (leftBracerEmitter != null)
                leftBracerEmitter.emit = rightBracerEmitter.emit = value;
            // The rage sound is found by its object's name. The sound starts only when no such
            // object exists, and it is faded only when one does.
            GameObject rageAudio = GameObject.Find("Audio - RageEffect");
            if (value && rageAudio == null)
                AudioPlayer.Get().PlayCombatAudio(ContentManager.Get().soundRageEffect, 0.55f, true);
            else if (!value && rageAudio != null)
                StartCoroutine(DestroyAudioPlayer((AudioSource)rageAudio.GetComponent(typeof(AudioSource))));
        }
        catch (Exception) {}
    }
    
    private IEnumerator DestroyAudioPlayer(AudioSource audioPlayer)
    {
        if (destroyingAudio)
            yield break;
        destroyingAudio = true;
        // Volume falls 0.5 per second, so a source at 1.0 reaches zero after about two seconds,
        // and then its whole object is destroyed.
        while (audioPlayer.volume > 0)
        {
            yield return null;
            audioPlayer.volume = Mathf.Clamp(audioPlayer.volume - Time.deltaTime * 0.5f, 0, 100);
        }
        Destroy(audioPlayer.gameObject);
        destroyingAudio = false;
    }
    
    /// <summary>
    /// A miss also returns 0, the same result as a match on the first action.
    /// </summary>
    public virtual int GetAttackIndex(string identifier)
    {
        Action[] a = GetStats().actions;
        int i;
        for (i = 0; i < a.Length; i = checked(i + 1))
            if (a[i].identifier == identifier)
                return i;
        return 0;
    }
    
    public virtual int GetSpecialAttackIndex(int transformationIndex, string identifier)
    {
        Action[] a = GetTransformation(transformationIndex).attackSpecial;
        int i;
        for (i = 0; i < a.Length; i = checked(i + 1))
            if (a[i].identifier == identifier)
                return i;
        return 0;
    }
    
    /// <summary>
    /// Returns null when no action has the identifier.
    /// </summary>
    public virtual Action GetAttackData(string identifier)
    {
        Action[] a = GetStats().actions;
        int i;
        for (i = 0; i < a.Length; i = checked(i + 1))
            if (a[i].identifier == identifier)
                return a[i];
        return null;
    }
    
    public virtual Action GetAttackDataForCreature(int creatureIndex, string identifier)
    {
        Action[] a = GetTransformation(creatureIndex).attackSpecial;
        int i;
        for (i = 0; i < a.Length; i = checked(i + 1))
            if (a[i].identifier == identifier)
                return a[i];
        return null;
    }
    
    /// <summary>
    /// Adds the cost of each level already passed to the experience left over. At level 3 with 20
    /// left, the total is 0 + 100 + 130 + 20 = 250.
    /// </summary>
    public virtual int GetTotalXP()
    {
        int tot = experience;
        int i;
        for (i = 0; i < level; i = checked(i + 1))
            tot = checked(tot + experienceTable[i]);
        return tot;
    }
    
    public virtual void GetSkillPoints(int points)
    {
        // Changes the singleton's points, not this instance's. A negative amount subtracts points.
        PlayerManager.Get().skillPoints = checked(PlayerManager.Get().skillPoints + points);
    }
    
    public virtual void AcquireSkill(string identifier)
    {
        AcquireSkill(0, identifier);
    }
    
    public virtual void AcquireSkill(int creatureIndex, string identifier)
    {
        // The branches are searched in order 0 to 3, and the first node with the identifier is
        // applied. The call needs at least one of the singleton's skill points; an unknown
        // identifier spends nothing.
        GameSpecific.TransformationInfo creature = GetTransformation(creatureIndex);
        if (PlayerManager.Get().skillPoints < 1)
            return;
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch0)
        {
            if (node.identifier == identifier)
            {
                ApplyNewSkill(creature, node);
                return;
            }
        }
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch1)
        {
            if (node.identifier == identifier)
            {
                ApplyNewSkill(creature, node);
                return;
            }
        }
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch2)
        {
            if (node.identifier == identifier)
            {
                ApplyNewSkill(creature, node);
                return;
            }
        }
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch3)
        {
            if (node.identifier == identifier)
            {
                ApplyNewSkill(creature, node);
                break;
            }
        }
    }
    
    /// <summary>
    /// Searches the branches in the same order as AcquireSkill and returns null if no node matches.
    /// </summary>
    public virtual GameSpecific.SkillNode GetSkill(GameSpecific.TransformationInfo creature, string identifier)
    {
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch0)
        {
            if (node.identifier == identifier)
                return node;
        }
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch1)
        {
            if (node.identifier == identifier)
                return node;
        }
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch2)
        {
            if (node.identifier == identifier)
                return node;
        }
        foreach (GameSpecific.SkillNode node in creature.skillTree.branch3)
        {
            if (node.identifier == identifier)
                return node;
        }
        return null;
    }
    
    private void ApplyNewSkill(GameSpecific.TransformationInfo creature, GameSpecific.SkillNode skill)
    {
        // An already enabled node returns before any point is spent, so a skill can't be bought
        // twice.
        if (skill.enabled)
            return;
        AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
        skill.enabled = true;
        skillPoints = checked(skillPoints - 1);
        // The skill type is compared by its enum name. Any other type only enables the node and
        // spends the point.
        string skillType = skill.skillType.ToString();
        if (skillType == "LearnAbility")
            LearnAbility(creature, skill.valueText);
        else if (skillType == "DamageIncrease")
            creature.damageIncrease = creature.damageIncrease + skill.valueNumeric;
        else if (skillType == "DurationIncrease")
            creature.durationIncrease = creature.durationIncrease + skill.valueNumeric;
        else if (skillType == "ManaCostReduction")
        {
            // The new reduction is also copied onto the statistics of the Player found in the
            // scene.
            creature.manaCostReduction = creature.manaCostReduction + skill.valueNumeric;
            ((Player)UnityEngine.Object.FindObjectOfType(typeof(Player))).statistics.manaCostReduction = creature.manaCostReduction;
        }
        CompleteSkillAchievement(creature);
    }
    
    public virtual void CompleteSkillAchievement(GameSpecific.TransformationInfo creature)
    {
        // Counts only when the last node of all four branches is enabled.
        if (creature.skillTree.branch0[checked(creature.skillTree.branch0.Length - 1)].enabled && creature.skillTree.branch1[checked(creature.skillTree.branch1.Length - 1)].enabled && creature.skillTree.branch2[checked(creature.skillTree.branch2.Length - 1)].enabled && creature.skillTree.branch3[checked(creature.skillTree.branch3.Length - 1)].enabled)
        {
            // The Dysan form sets skill_One's value once, so a later completion on that form
            // returns early. Unlocks come in order, skill_One, then skill_Two, then skill_Three,
            // one for each qualifying completion.
            if (creature.assetIdentifier == "Dysan" && ContentManager.Get().GetAchievement("skill_One").value > 0)
                return;
            if (creature.assetIdentifier == "Dysan")
                ContentManager.Get().GetAchievement("skill_One").value = 1;
            if (ContentManager.Get().GetAchievement("skill_Three").unlocked)
                return;
            if (ContentManager.Get().GetAchievement("skill_Two").unlocked)
                ContentManager.Get().UnlockAchievement("skill_Three");
            else if (ContentManager.Get().GetAchievement("skill_One").unlocked)
                ContentManager.Get().UnlockAchievement("skill_Two");
            else
                ContentManager.Get().UnlockAchievement("skill_One");
        }
    }
    
    private void LearnAbility(GameSpecific.TransformationInfo creature, string ability)
    {
        // Only the first action with the identifier is made available; if none matches, nothing
        // changes.
        foreach (Action action in creature.attackSpecial)
        {
            if (action.identifier == ability)
            {
                action.available = true;
                break;
            }
        }
    }
    
    public virtual void IncreaseStatistic(string statistic)
    {
        IncreaseStatistic(statistic, 1);
    }
    
    public virtual void IncreaseStatistic(string statistic, float value)
    {
        // One stat point is spent per call whatever the value is, and an unknown statistic name
        // still spends it. Integer stats drop any fraction, so attack 10 plus 1.5 becomes 11.
        if (statPoints < 1)
            return;
        statPoints = checked(statPoints - 1);
        if (statistic == "Attack")
            GetStats().attack = checked((int)(GetStats().attack + value));
        else if (statistic == "Agility")
            GetStats().agility = checked((int)(GetStats().agility + value));
        else if (statistic == "Vitality")
            GetStats().vitality = checked((int)(GetStats().vitality + value));
        else if (statistic == "Magic")
            GetStats().magic = checked((int)(GetStats().magic + value));
        else if (statistic == "Regeneration")
            GetStats().regeneration = GetStats().regeneration + value;
        GetScript().DetermineStatistics();
    }
    
    public virtual void SwitchTransformations(int index1, int index2)
    {
        WildUtilities.WildUtilities.ArrayModifier<Statistics> arrayModifier = new WildUtilities.WildUtilities.ArrayModifier<Statistics>();
        throw new Exception("Logic changed -> Code check required");
    }
    
    public virtual void SwitchAttacks(Action[] actions, int index1, int index2)
    {
        WildUtilities.WildUtilities.ArrayModifier<Action> arrayModifier2 = new WildUtilities.WildUtilities.ArrayModifier<Action>();
        actions = arrayModifier2.Switch(actions, index1, index2);
    }
    
    public virtual void SetMultiplayerIndex(int index)
    {
        transformationIndex = index;
    }
    
    public virtual void SetMultiplayerModel(string _model)
    {
        model = _model;
    }

    public static GameSpecific.TransformationInfo GetTransformation(int index)
    {
        // An index past the end of either array throws an index error.
        return index < 100 ? Get().transformations[index] : Get().transformationsPassive[checked(index - 100)];
    }
    public static GameObject GetObj()
    {
        if (m_pPlayerObj == null)
        {
            m_pPlayerObj = GameObject.FindWithTag("Player");

            if(m_pPlayerObj != null)
                player = (Player)m_pPlayerObj.GetComponent(typeof(Player));
        }

        return m_pPlayerObj;
    }

    public static Player GetScript()
    {
        if (player == null)
            GetObj();

        return player;
    }

    public static Statistics GetStats()
    {
        // In multiplayer the stored statistics are refreshed from the live player each call.
        // Until the network has made the player's object, the stored statistics stand in.
        if (GameManager.multiplayer && GetScript() != null)
            singleton.playerStatistics = GetScript().statistics;
        
        // Outside multiplayer, an object tagged Player with a Player script must exist, because
        // the live statistics are read without a check.
        return GameManager.multiplayer ? singleton.playerStatistics : GetScript().statistics;
    }

    public static PlayerManager Get()
    {
        return singleton;
    }
    
    public virtual void Main()
    {
    }
    
    public PlayerManager()
    {
        singleton = this;
    }
}
