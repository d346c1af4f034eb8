/*
 * Runs scripted scene events. HandleEvent finds each active GameEvent whose identifier matches and
 * that still has runs left, and starts a LaunchEvent coroutine for it. LaunchEvent goes through
 * that event's actions in order. Each non-wait action is handed to LaunchAction and is not
 * awaited; only Wait actions pause the sequence. LaunchAction sends each action to a private
 * handler by its type. The handlers read their arguments by position from the action's data
 * arrays, and most of them pass target objects through DecodeGameObject, which turns placeholder
 * names into manager objects or scene objects.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class EventManager : MonoBehaviour
{
    public static bool debug;
    /// <summary>
    /// Set by the constructor, and otherwise looked up and cached by Get the first time it is
    /// needed.
    /// </summary>
    private static EventManager singleton;
    public EventManager()
    {
        singleton = this;
    }
    /// <summary>
    /// Before comparing, the %LANGUAGE% token in the requested identifier is replaced with the
    /// current language's ToString(). A language printing as "EN" turns "intro_%LANGUAGE%" into
    /// "intro_EN". An executionRemaining of -1 means unlimited and 0 means used up. Every matching
    /// event gets its own coroutine, so several can run side by side.
    /// </summary>
    public virtual void HandleEvent(string identifier)
    {
        GameEvent[] gameEvents = UnityEngine.Object.FindObjectsOfType(typeof(GameEvent)) as GameEvent[];
        foreach (GameEvent gameEvent in gameEvents)
            if (gameEvent.data.identifier == identifier.Replace("%LANGUAGE%", OptionManager.Get().language.ToString()))
                if (gameEvent.data.executionRemaining > 0 || gameEvent.data.executionRemaining == -1)
                    StartCoroutine (LaunchEvent(gameEvent));
    }
    /// <summary>
    /// The run count drops once, before the first action, so it is spent even if the sequence is
    /// later cut short. A Wait action pauses for floats[0] seconds. Other actions only start here,
    /// so a Function or LoadScene coroutine can still be running when the next action begins.
    /// </summary>
    public virtual IEnumerator LaunchEvent(GameEvent @event)
    {
        if (@event.data.executionRemaining != -1)
            @event.data.executionRemaining--;
        for (int i = 0; i < @event.actions.Length; ++i)
        {
            EventSpecific.EventAction eventAction = @event.actions[i];
            if (eventAction.action != EventSpecific.EventActionType.Wait)
                StartCoroutine (LaunchAction(eventAction));
            else
                yield return new WaitForSeconds(eventAction.data.floats[0]);
            // Runs after every action, Wait included.
            GameManager.Get().UpdateOptions();
        }
    }
    /// <summary>
    /// Placeholder objects are recognised by name. "%f%Door" becomes GameObject.Find("Door"), and
    /// every "%f%" in the name is removed. %MusicM, %Target and %f% names can resolve to null. A
    /// null input stays null, and any other object is returned unchanged.
    /// </summary>
    private GameObject DecodeGameObject(GameObject input)
    {
        GameObject output;
        if (input == null)
            output = input;
        else if (input.name == "%Player")
            output = PlayerManager.GetObj();
        else if (input.name == "%PlayerM")
            output = PlayerManager.Get().gameObject;
        else if (input.name == "%ContentM")
            output = ContentManager.Get().gameObject;
        else if (input.name == "%GUIM")
            output = GUIManager.Get().gameObject;
        else if (input.name == "%QuestM")
            output = QuestManager.Get().gameObject;
        else if (input.name == "%LevelM")
            output = LevelManager.Get().gameObject;
        else if (input.name == "%EventM")
            output = Get().gameObject;
        else if (input.name == "%MusicM")
            output = GameObject.Find("MusicManager");
        else if (input.name == "%Target")
            output = PlayerManager.GetScript().targetObject;
        else if (input.name.Contains("%f%"))
        {
            string objName = input.name.Replace("%f%", string.Empty);
            output = GameObject.Find(objName);
        }
        else
            output = input;
        return output;
    }
    /// <summary>
    /// Does all its work before returning an empty enumerator, so starting it as a coroutine
    /// finishes in the same frame. Wait and any type not listed here do nothing.
    /// </summary>
    public virtual IEnumerator LaunchAction(EventSpecific.EventAction action)
    {
        switch (action.action)
        {
        case EventSpecific.EventActionType.Enable:
            _Enable(action);
            break;
        case EventSpecific.EventActionType.Disable:
            _Disable(action);
            break;
        case EventSpecific.EventActionType.Destroy:
            _Destroy(action);
            break;
        case EventSpecific.EventActionType.Instantiate:
            _Instantiate(action);
            break;
        case EventSpecific.EventActionType.Animate:
            _Animate(action);
            break;
        case EventSpecific.EventActionType.Function:
            StartCoroutine (_Function(action));
            break;
        case EventSpecific.EventActionType.Thread:
            _Thread(action);
            break;
        case EventSpecific.EventActionType.SetMemory:
            _SetMemory(action);
            break;
        case EventSpecific.EventActionType.ConditionThread:
            _ConditionThread(action);
            break;
        case EventSpecific.EventActionType.EnableComponent:
            _EnableComponent(action);
            break;
        case EventSpecific.EventActionType.DisableComponent:
            _DisableComponent(action);
            break;
        case EventSpecific.EventActionType.Dialog:
            _Dialog(action);
            break;
        case EventSpecific.EventActionType.Teleport:
            _Teleport(action);
            break;
        case EventSpecific.EventActionType.LookAt:
            _LookAt(action);
            break;
        case EventSpecific.EventActionType.LoadScene:
            StartCoroutine (_LoadScene(action));
            break;
        case EventSpecific.EventActionType.SaveGame:
            StartCoroutine (_SaveGame(action));
            break;
        case EventSpecific.EventActionType.ShowHint:
            _ShowHint(action);
            break;
        case EventSpecific.EventActionType.ShowGUI:
            _ShowGUI(action);
            break;
        }
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }
    /// <summary>
    /// booleans[0] picks between activating the whole hierarchy and activating only the object
    /// itself. Placeholders that resolve to null are skipped.
    /// </summary>
    private void _Enable(EventSpecific.EventAction action)
    {
        foreach (GameObject obj in action.data.GameObjects)
        {
            GameObject go = DecodeGameObject(obj);
            if (go != null)
                if (action.data.booleans[0])
                    go.SetActiveRecursively(true);
                else
                    go.active = true;
        }
    }
    private void _Disable(EventSpecific.EventAction action)
    {
        foreach (GameObject obj in action.data.GameObjects)
        {
            GameObject go = DecodeGameObject(obj);
            if (go != null)
                if (action.data.booleans[0])
                    go.SetActiveRecursively(false);
                else
                    go.active = false;
        }
    }
    /// <summary>
    /// Entries are not passed through DecodeGameObject, so each listed object is destroyed as
    /// listed.
    /// </summary>
    private void _Destroy(EventSpecific.EventAction action)
    {
        foreach (GameObject obj in action.data.GameObjects)
            if (obj != null)
                UnityEngine.Object.Destroy(obj);
    }
    private void _Instantiate(EventSpecific.EventAction action)
    {
        // GameObjects and Vector3s are parallel arrays, and i tracks the index of the entry last
        // placed. With [A, B, A] and positions p0, p1, p2, the first A finds index 0, B finds 1
        // and the second A finds 2. A null entry is skipped but keeps its slot in Vector3s.
        int i = -1;
        foreach (GameObject obj in action.data.GameObjects)
            if (obj != null)
            {
                GameObject go = (GameObject)(UnityEngine.Object.Instantiate(obj, this.transform.position, Quaternion.identity));
                // The search starts after the previous entry placed, so a prefab listed twice
                // takes each entry's own position.
                i = Array.IndexOf<GameObject>(action.data.GameObjects, obj, i + 1);
                go.transform.position = action.data.Vector3s[i];
                // Removing the "(Clone)" suffix gives the copy the prefab's own name, so a later
                // "%f%" lookup by that name can find it.
                go.name = go.name.Replace("(Clone)", string.Empty);
            }
    }
    /// <summary>
    /// Only the first object is used. CrossFade runs only when that object has an Animation
    /// component holding a state named by Strings[0].
    /// </summary>
    private void _Animate(EventSpecific.EventAction action)
    {
        GameObject go = action.data.GameObjects[0];
        go = DecodeGameObject(go);
        if (go != null)
            if ((bool)go.animation)
                if ((bool)go.animation[action.data.Strings[0]])
                    go.animation.CrossFade(action.data.Strings[0]);
    }
    /// <summary>
    /// The target is GameObjects[0], or this manager's own object when the list is empty or that
    /// entry is null. Strings[0] names the method to send. Each parameter type reads the first
    /// entry of its array, except String and GameObject, which read the second. DontRequireReceiver
    /// means a target without that method is silently ignored.
    /// </summary>
    private IEnumerator _Function(EventSpecific.EventAction action)
    {
        GameObject go = null;
        object parameter = null;
        if (action.data.GameObjects.Length != 0 && action.data.GameObjects[0] != null)
            go = action.data.GameObjects[0];
        else
            go = this.gameObject;
        go = DecodeGameObject(go);
        switch (action.parameter)
        {
        case EventSpecific.EventFunctionParameter.int_:
            parameter = action.data.ints[0];
            break;
        case EventSpecific.EventFunctionParameter.float_:
            parameter = action.data.floats[0];
            break;
        case EventSpecific.EventFunctionParameter.String_:
            parameter = action.data.Strings[1];
            break;
        case EventSpecific.EventFunctionParameter.boolean_:
            parameter = action.data.booleans[0];
            break;
        case EventSpecific.EventFunctionParameter.GameObject_:
            // GameObjects[0] is the target, so the object parameter is the second entry.
            parameter = DecodeGameObject(action.data.GameObjects[1]);
            break;
        case EventSpecific.EventFunctionParameter.Quaternion_:
            // Stored as raw quaternion components in a Vector4, as for Teleport.
            Vector4 q = action.data.Vector4s[0];
            parameter = new Quaternion(q.x, q.y, q.z, q.w);
            break;
        case EventSpecific.EventFunctionParameter.Vector3_:
            parameter = action.data.Vector3s[0];
            break;
        }
        // A placeholder that resolves to no object (no current target, no object of that name)
        // sends nothing.
        if (go == null)
            return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
        // The none parameter type sends the message with no argument. Every other type sends the
        // value chosen above.
        if (action.parameter == EventSpecific.EventFunctionParameter.none)
            go.SendMessage(action.data.Strings[0], SendMessageOptions.DontRequireReceiver);
        else
            go.SendMessage(action.data.Strings[0], parameter, SendMessageOptions.DontRequireReceiver);
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }
    /// <summary>
    /// Chains to another event by identifier through HandleEvent without waiting for it. An empty
    /// identifier does nothing.
    /// </summary>
    private void _Thread(EventSpecific.EventAction action)
    {
        if (action.data.Strings[0] != string.Empty)
            HandleEvent(action.data.Strings[0]);
    }
    private void _SetMemory(EventSpecific.EventAction action)
    {
        ContentManager.Get().SetMemory(action.data.Strings[0], action.data.ints[0]);
    }
    /// <summary>
    /// The memory value named by Strings[0] picks a branch event. Strings[0] is the key and
    /// Strings[1] to Strings[6] are the branch identifiers, so a stored 2 runs Strings[3]. A value
    /// below 0 or above 5 runs nothing.
    /// </summary>
    private void _ConditionThread(EventSpecific.EventAction action)
    {
        int val = ContentManager.Get().GetMemory(action.data.Strings[0]);
        if (val > -1 && val < 6)
            HandleEvent(action.data.Strings[val + 1]);
    }
    /// <summary>
    /// The component is looked up by its type name in Strings[0], and "enabled" is set through the
    /// runtime's dynamic property setter. The target is used as listed, not decoded. If no
    /// component of that name exists, nothing happens.
    /// </summary>
    private void _EnableComponent(EventSpecific.EventAction action)
    {
        if (!(bool)action.data.GameObjects[0].GetComponent(action.data.Strings[0]))
            return;
        Boo.Lang.Runtime.RuntimeServices.SetProperty(action.data.GameObjects[0].GetComponent(action.data.Strings[0]), "enabled", true);
    }
    private void _DisableComponent(EventSpecific.EventAction action)
    {
        if (!(bool)action.data.GameObjects[0].GetComponent(action.data.Strings[0]))
            return;
        Boo.Lang.Runtime.RuntimeServices.SetProperty(action.data.GameObjects[0].GetComponent(action.data.Strings[0]), "enabled", false);
    }
    /// <summary>
    /// Strings[0] is the dialog key, used for both the text and the dialog entry's playQuestAudio
    /// flag. Strings[1] is passed as the speaker unchanged. The request runs as a coroutine on
    /// GUIManager rather than on this manager.
    /// </summary>
    private void _Dialog(EventSpecific.EventAction action)
    {
        string text = ContentManager.Get().GetDialogText(action.data.Strings[0]);
        string speaker = action.data.Strings[1];
        bool progress = action.data.booleans[0];
        GUIManager.Get().StartCoroutine(GUIManager.Get().DialogRequest(text, speaker, progress, ContentManager.Get().GetDialog(action.data.Strings[0]).playQuestAudio));
    }
    /// <summary>
    /// Position always comes from Vector3s[0]. Only when booleans[0] is set is the rotation
    /// replaced, built from the raw components in Vector4s[0].
    /// </summary>
    private void _Teleport(EventSpecific.EventAction action)
    {
        GameObject go = DecodeGameObject(action.data.GameObjects[0]);
        go.transform.position = action.data.Vector3s[0];
        if (action.data.booleans[0])
        {
            Vector4 v = action.data.Vector4s[0];
            go.transform.rotation = new Quaternion(v.x, v.y, v.z, v.w);
        }
    }
    /// <summary>
    /// GameObjects[0] is the object that turns and is used as listed. It faces the decoded
    /// GameObjects[1] when that entry is set, or otherwise the fixed point Vector3s[1]. With
    /// booleans[0], the aim point takes the turner's own height, so it turns only horizontally.
    /// </summary>
    private void _LookAt(EventSpecific.EventAction action)
    {
        Vector3 pos = this.transform.TransformDirection(Vector3.forward);
        if (action.data.GameObjects[1] != null)
        {
            GameObject go = DecodeGameObject(action.data.GameObjects[1]);
            pos = go.transform.position;
        }
        else
            pos = action.data.Vector3s[1];
        if (action.data.booleans[0])
            pos.y = action.data.GameObjects[0].transform.position.y;
        action.data.GameObjects[0].transform.LookAt(pos);
    }
    /// <summary>
    /// With booleans[0], a zero spawn position or an identity rotation leaves LevelManager's
    /// current spawn value unchanged. Without it, the scene named by Strings[0] is loaded
    /// asynchronously and the coroutine waits for it to finish, with no save and no spawn change.
    /// </summary>
    private IEnumerator _LoadScene(EventSpecific.EventAction action)
    {
        if (action.data.booleans[0])
        {
            Vector4 rot = action.data.Vector4s[0];
            if (action.data.Vector3s[0] != Vector3.zero)
                LevelManager.Get().spawnPosition = action.data.Vector3s[0];
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(rot, Quaternion.identity))
                LevelManager.Get().spawnRotation = new Quaternion(rot.x, rot.y, rot.z, rot.w);
            // Autosaves before loading, and the new scene is read from the same autosave slot 8.
            LevelManager.Get().SaveGame(true);
            LevelManager.Get().LoadScene(8, action.data.Strings[0], true);
        }
        else
        {
            AsyncOperation async = Application.LoadLevelAsync(action.data.Strings[0]);
            yield return async;
        }
    }
    /// <summary>
    /// booleans[0] is passed straight to SaveGame. It is the same flag _LoadScene passes as true
    /// for its autosave.
    /// </summary>
    private IEnumerator _SaveGame(EventSpecific.EventAction action)
    {
        LevelManager.Get().SaveGame(action.data.booleans[0]);
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }
    /// <summary>
    /// Strings[0] is the hint text and Strings[1] the button label. Strings[2] is the hint key,
    /// used for both the texture and the audio flag. booleans[0] becomes HintRequest's first
    /// argument.
    /// </summary>
    private void _ShowHint(EventSpecific.EventAction action)
    {
        string dialog = action.data.Strings[0];
        string button = action.data.Strings[1];
        Texture2D tex = ContentManager.Get().GetHint(action.data.Strings[2]);
        GUIManager.Get().StartCoroutine(GUIManager.Get().HintRequest(action.data.booleans[0], tex, dialog, button, ContentManager.Get().GetHintData(action.data.Strings[2]).playQuestAudio));
    }
    private void _ShowGUI(EventSpecific.EventAction action)
    {
        GUIManager.Get().ShowGUI(action.data.booleans[0]);
    }
    /// <summary>
    /// The cached instance is returned if set. Otherwise the first EventManager found in the scene
    /// is stored, which is null when there is none.
    /// </summary>
    public static EventManager Get()
    {
        if (singleton == null)
            singleton = (EventManager)FindObjectOfType(typeof(EventManager));
        return singleton;
    }
    public virtual void Main()
    {
    }
}
