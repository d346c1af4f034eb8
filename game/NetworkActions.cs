using UnityEngine;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

public class NetworkActions : Photon.MonoBehaviour
{
    //singleton instance
    private static NetworkActions singleton;
    public GameObject playerObject;
    public GameObject transformationEffect;
    
    void Awake()
    {
        NetworkActions.singleton = this;
    }
    
    public void TransformInto(int creatureIndex)
    {
    	
    	//1. make sure creature index is not out of bounds in the transformations instance list
    	creatureIndex = Mathf.Clamp(creatureIndex, 0 , NetworkGames.Get().transformations.Length - 1);
    	
    	//2. Get a reference to the current character avatar.  We *might* be able to get this from network manager but it may be cleaner to find them via a tag
    	GameObject currentPlayer = GameObject.FindWithTag("Player");
    	
    	//Grab the transformation object
    	GameObject transformation = NetworkGames.Get().transformations[creatureIndex];
    	
    	//See if the player unlocked this creature to transform into
    	bool validCreature = false;
		//Fetch all creature IDs they have unlocked
	   	ArrayList creatures = PlayerAccount.Instance.RecallStatistic<ArrayList>("Creatures");
	   	foreach(int id in creatures)
	   	{
	   	    //if this one matches the creature index we're trying to transform into, we can move on
	   	    if(id == creatureIndex)
	   	    {
	   	        validCreature = true;
	   	        break;
	   	    }
	   	}
	   	
	   	//ovvie cheater if we didn't unlock this form
	   	if(validCreature == false)
	   	{
	   	    currentPlayer.SendMessage("RemoveTransformation");
	   	    return;
	   	}
	    
	    
    	//fancyish transformation effect - push camera far away
    	Camera.main.gameObject.SendMessage("MoveMaxDist", SendMessageOptions.DontRequireReceiver);
    	
    	//3. Put a cloud of smoke over current one & instantiate clone in its spawn+position/rotation
    	InstantiateObject(transformationEffect, currentPlayer.transform.position, currentPlayer.transform.rotation);
    	
    	//4. Launch sequential suicide/instantiate
    	StartCoroutine(FinalizeTransformInto(currentPlayer, transformation));
    	
    	GameObject.Find("$GameSystem").SendMessage("SetMultiplayerIndex",creatureIndex);

    }
    
    public IEnumerator FinalizeTransformInto( GameObject current, GameObject target)
    {
    	yield return new WaitForSeconds(0.5f);
    	
    	//Destroy it
    	PhotonNetwork.Destroy(current);
    	
    	//Instantiate animal
    	GameObject spawn = InstantiateObject(target, current.transform.position, current.transform.rotation, 0); 
    	
    	//Set player as animal object
    	spawn.tag = "Player";
    }
    
    // - ACTIONS ---
    public void SendAttack(Hashtable attack)
    {
        NetworkManager.PostRPC("NetworkAttack", PhotonTargets.All, attack);
    }
    
    public void SpawnSpellEffect(Hashtable spawnInfo)
    {
        GameObject target = NetworkManager.Get().IDToGameObject(NetworkManager.Get().GameObjectToID((GameObject)spawnInfo["target"]));
        GameObject caster = NetworkManager.Get().IDToGameObject(NetworkManager.Get().GameObjectToID((GameObject)spawnInfo["caster"]));

        GameObject effect = SpawnEffect(spawnInfo);

        //Set spell target from attack target 
        if (target != null && spawnInfo.Contains("parentTarget") && (bool)spawnInfo["parentTarget"])
        {
            effect.transform.parent = target.transform;
            
        }
        if (target != null)
            effect.SendMessage("SetTarget", target, SendMessageOptions.DontRequireReceiver);
        
        //Set spell caster from attack caster
        if (caster != null)
            effect.SendMessage("SetCaster", caster, SendMessageOptions.DontRequireReceiver);

        //set damage
        effect.SendMessage("SetDamage", (float)spawnInfo["damage"]);
        
        //set damageOveTime
        effect.SendMessage("SetDamageOverTime", (Vector3)spawnInfo["damageOverTime"]);
        
        //set pushback
        effect.SendMessage("SetPushback", (int)spawnInfo["pushback"]);
        
        int id = NetworkManager.Get().GameObjectToID(effect);                                       //id of this effect to spawn
        int pid = NetworkManager.Get().GameObjectToID(target);                                      //ID of target to parent to
        string rpcCall = "ParentObject";                //NetworkActions RPC Function Name To Call
        PhotonTargets rpcTarget = PhotonTargets.All;    //Target Recieve RPC NetworkActions
        Hashtable parentProperties = new Hashtable();   //RPC Function Properties
        //add properties to hash
        parentProperties.Add("objectID", id);
        parentProperties.Add("parentID", pid);
        //send RPC 
        NetworkManager.PostRPC(rpcCall, rpcTarget, parentProperties);
        
        effect.SendMessage("SetInstantiateType", spawnInfo.Contains("parentTarget") && (bool)spawnInfo["parentTarget"], SendMessageOptions.DontRequireReceiver);
    }
	
    public GameObject SpawnEffect(Hashtable spawnInfo)
    {
        //get name of prefab GO and set its name 
        //to spells/[GO.name] then instantiate across network
        
        GameObject effect = (GameObject)spawnInfo["effect"];
        
        Vector3 position = (Vector3)spawnInfo["position"];
        
        Quaternion rotation = (Quaternion)spawnInfo["rotation"];

	        //Consition Checks Done To See If Spawned Effect Is From The Spells Folder
	        effect.name = (!effect.name.Contains("spells/"))? "spells/"+effect.name: effect.name;
	        
	        try
	        {
	    	       	effect.SendMessage("SetInstantiateType", spawnInfo["parentTarget"], SendMessageOptions.DontRequireReceiver);

	        }catch(System.Exception z)
	        {
	        	z.Source = string.Empty; //Avoid Any Nitty-Gritty System INFO
	        }
        
        //Instantiate
        return InstantiateObject(effect, position,rotation);
        
    }

    public GameObject SpawnGenericEffect(Hashtable spawnInfo)
    {
        //get name of prefab GO and set its name 
        //to spells/[GO.name] then instantiate across network
        
        GameObject effect = (GameObject)spawnInfo["effect"];
        
        Vector3 position = (Vector3)spawnInfo["position"];
        
        Quaternion rotation = (Quaternion)spawnInfo["rotation"];
  
        //Instantiate
        return InstantiateObject(effect, position,rotation);
        
    }

    public GameObject InstantiateObject(GameObject obj, Vector3 position, Quaternion rotation, int group = 0)
    {
    
    	return PhotonNetwork.Instantiate(obj, position, rotation, group);

    }
    
    public GameObject SpawnPlayerObject()
    {
    
    	return InstantiateObject(playerObject, Vector3.zero, Quaternion.identity);
    }
    
    public void RespawnPlayerObject(GameObject obj)
    {

    	DestroyObject(obj);
    	GameObject spawn = SpawnPlayerObject();
		Camera.main.gameObject.SendMessage("Initialize", spawn);

    }

    public void DestroyObject(GameObject obj)
    {
    	StartCoroutine(_DestroyObject(obj, 0f));
    
    }
    
     public IEnumerator _DestroyObject(GameObject obj, float delay)
    {
    	yield return new WaitForSeconds(delay);
    	
    	PhotonNetwork.Destroy(obj);
    }
    
    // Messaging
    public void PostMessage(string msg)
    {
        NetworkManager.PostRPC("AddMessage", PhotonTargets.All, msg);
    }

    public void PostSystemMessageToOthers(string msg)
    {
        NetworkManager.PostRPC("AddSystemMessage", PhotonTargets.Others, msg);
    }

    public void PostSystemMessageToAll(string msg)
    {
        NetworkManager.PostRPC("AddSystemMessage", PhotonTargets.All, msg);
    }

    public void SendGameEvent(Hashtable parameters)
    {
        //game events are targeted to host only
        parameters["GameEvent"] = true;

        NetworkManager.PostRPC("HandleEvent", PhotonTargets.MasterClient, parameters);
    }

    public void SendToHost(Hashtable parameters ,string eventName = "")
    {
        if (eventName != string.Empty)
            parameters["RPC-Name"] = eventName;

        parameters["RPC-Target"] = "host";
        parameters["GameEvent"] = false;

        NetworkManager.PostRPC("HandleEvent", PhotonTargets.MasterClient, parameters);
    }

    public void SendToOthers(Hashtable parameters , string eventName = "")
    {
        if (eventName != string.Empty)
            parameters["RPC-Name"] = eventName;
        
        parameters["RPC-Target"] = "others";
        parameters["GameEvent"] = false;
        
        NetworkManager.PostRPC("HandleEvent", PhotonTargets.Others, parameters);

    }

    public void SendToBuffer(Hashtable parameters, string eventName = "")
    {
        if (eventName != string.Empty)
            parameters["RPC-Name"] = eventName;

        parameters["RPC-Target"] = "buffer";
        parameters["GameEvent"] = false;

        NetworkManager.PostRPC("HandleEvent", PhotonTargets.AllBuffered, parameters);
    }

    public void SendToOthersBuffer(Hashtable parameters, string eventName = "")
    {
        if (eventName != string.Empty)
            parameters["RPC-Name"] = eventName;

        parameters["RPC-Target"] = "othersBuffer";
        parameters["GameEvent"] = false;

        NetworkManager.PostRPC("HandleEvent", PhotonTargets.OthersBuffered, parameters);
    }

    public void SendToActorID(Hashtable parameters,int actorID , string eventName = "")
    {
        parameters["RPC-ActorID"] = actorID;

        if (eventName != string.Empty)
            parameters["RPC-Name"] = eventName;

        parameters["RPC-Target"] = "actorID";
        parameters["GameEvent"] = false;

        //this is for now targeted at all
        //we could improve this to be targeted at actorid 
        //but we'll have to keep buffer clean
        NetworkManager.PostRPC("HandleEvent", PhotonTargets.All, parameters);
    }

    //map rpc
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    #region RPC DEFINITIONS
    
    [RPC]
    public void NetworkAttack(Hashtable attack)
    {
        //if you are being attacked, take damage
        if ((int)attack["targetIndex"] == NetworkManager.Player.ID)
        {
            GameObject target = NetworkManager.Get().IDToGameObject((int)attack["target"]);
            
            target.SendMessage("LoseHealth", (float)attack["damage"]);
            target.SendMessage("LoseHealthOverTime", (Vector3)attack["damageOverTime"]);
            target.SendMessage("Pushback", (Vector3)attack["pushback"]);
            target.SendMessage("SetLastAttacker", NetworkManager.Get().IDToGameObject((int)attack["caster"]) , SendMessageOptions.DontRequireReceiver);
        }

    }

    [RPC]
    public void AddMessage(string msg, PhotonMessageInfo info)
    {
        NetworkGUI.Get().chat.Add(info.sender + " : " + msg);
    }

    [RPC]
    public void AddSystemMessage(string msg)
    {
        NetworkGUI.Get().chat.Add("*** " + msg + " ***");
    }

    [RPC]

    //called by host, starts the game
    public IEnumerator LoadScene(string scene)
    {    
    	
    	//When Game starts, we check game mode and swap team info
    	if((string)NetworkManager.Game.GetProperty("GameMode") == "Cooperation")
    	{
    		NetworkManager.Player.UpdateProperty("Team", 1);
    	}
    	else if((string)NetworkManager.Game.GetProperty("GameMode") == "Free-For-All")
    	{
    		NetworkManager.Player.UpdateProperty("Team", (NetworkManager.Player.ID - 1) % 4 + 1);
    	
    	}
    		
        NetworkManager.Status = PhotonNetwork.NetworkStatus.InGame;

        Application.LoadLevel(scene);
        
        GameObject gameSystem = GameObject.Find("$GameSystem");
        
        gameSystem.SendMessage("SetPVPMode", (bool)NetworkManager.Game.GetProperty("PVPmode"));
        gameSystem.SendMessage("SetGameMode", (string)NetworkManager.Game.GetProperty("GameMode"));

		SetHost();
        //wait for level to be completely loaded
        while (Application.loadedLevelName != scene)
        {
            yield return null;
        }
        
        NetworkManager.Get().OnGameStart();
        
        //needs to be the last when starting the game
        SpawnPlayerObject();


    }

    [RPC]
    //called by host, stops the game
    public void StopGame()
    {
        AddSystemMessage("Game Stopped by Host @" + PhotonNetwork.time);
        NetworkManager.Status = PhotonNetwork.NetworkStatus.InRoom;
        
        NetworkManager.Get().Disconnect();

    }

    [RPC]
    public void ParentObject(Hashtable properties)
    {
        GameObject obj = NetworkManager.Get().IDToGameObject((int)properties["objectID"]); 
        GameObject parent = NetworkManager.Get().IDToGameObject((int)properties["parentID"]);

        //If Parent Is Null, Move It To World Space
        if(parent == null)
        {
        	Debug.Log(obj + " next parent: null");
        	//Unparent
        	obj.transform.parent = null;
        	return;
        }
        
        //try is used to supress any errors concerning any invlaid TAG's etc...
        try
        {
        	obj.transform.parent = parent.transform;
        }catch(System.Exception e)
        {
        	e.Source = string.Empty; //Avoid Any Nitty-Gritty System INFO
        }
    }
    
    //This Function Gets The GameSystem To UPDATE THE HOST PROPERTY
    public void SetHost()
    {
    	GameObject gameSystem = GameObject.Find("$GameSystem");
    	gameSystem.SendMessage("SetHost", NetworkManager.Host == NetworkManager.Player);
    }
    
    [RPC]
    public void HandleEvent(Hashtable parameters)
    {
        if ((bool)parameters["GameEvent"])
        {
            NetworkGames.HandleGameEvent(parameters);
        }
        else if (!parameters.ContainsKey("RPC-ActorID") || (int)parameters["RPC-ActorID"] == NetworkManager.Player.ID)
        {
            string debug = "receiving event:" + (string)parameters["RPC-Name"] + " which is targeted at :" + (string)parameters["RPC-Target"];
            
            AddSystemMessage(debug);
            Debug.Log(debug);

        }
    }

    [RPC]
    public void StartAction(Hashtable parameters)
    {
        PostSystemMessageToAll(NetworkManager.PlayerName + " is starting the action! Let's kill/steal/sabotage/dominate!");
        Debug.LogWarning("we need to setup flags, artefacts, objects, etc NOW");

    }
    #endregion


    public static NetworkActions Get()
    {
        if (NetworkActions.singleton == null)
        {
            NetworkActions.singleton = (NetworkActions)FindObjectOfType(typeof(NetworkActions));
        }

        return NetworkActions.singleton;
    }

    public byte[] Serialize(object input)
    {
        MemoryStream ms = new MemoryStream();

        BinaryFormatter formatter = new BinaryFormatter();

        formatter.Serialize(ms, input);

        return ms.ToArray();
    }

    public object Deserialize(byte[] input)
    {
        MemoryStream stream = new MemoryStream(input);

        BinaryFormatter formatter = new BinaryFormatter();

        return formatter.Deserialize(stream);
    }

    public static string GetLatencyLevel(int latency)
    {
        if (latency <= 130)
            return "excellent";
        else if (latency <= 140)
            return "good";
        else if (latency <= 150)
            return "acceptable";
        else if (latency <= 160)
            return "poor";
        else
            return "problematic";
    }

    public static string ArrayElementPrevious(string[] array, string element)
    {
        string previous;

        int index = System.Array.IndexOf(array, element);

        index -= 1;
        if (index < 0)
            index = array.Length - 1;

        previous = array[index];

        return previous;
    }

    public static string ArrayElementNext(string[] array, string element)
    {
        string next;

        int index = System.Array.IndexOf(array, element);

        index += 1;
        if (index > (array.Length - 1))
            index = 0;

        next = array[index];

        return next;
    }

	public GameObject EffectNameToPrefab(string effectName)
	{
		return null;
		

	}
	
}
