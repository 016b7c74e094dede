using UnityEngine;
using System.Collections;

// This script requires the NetworkView component
[RequireComponent(typeof(NetworkView))]
[System.Serializable]
public class NetworkLevelLoad : MonoBehaviour {
	
	public void Awake(){
		DontDestroyOnLoad(this);
		GetComponent<NetworkView>().group = 1;
		changeOwner = false;
			
	}
	
	int lastLevelPrefix = 0;
	[System.NonSerialized]
	public static bool changeOwner;
	
	public void Update(){
		if(Application.loadedLevelName=="Settings"){
			if(gameObject.name=="ConnectedGUI"){
				Network.Disconnect();
				MasterServer.UnregisterHost();
				Destroy(gameObject);
				
			}
			
		}else{
			
		gameObject.name="ConnectedGUI";
		}
		
		if(changeOwner)
			StartCoroutine(ChangeFlag());
		
	}
	
	public IEnumerator ChangeFlag(){
		
		yield return null;
		
		changeOwner = false;
		
	}
	
	[RPC]
	public IEnumerator LoadLevel(string level, int levelPrefix){
		Debug.Log("Loading level " + level + " with prefix " + levelPrefix);
	
		lastLevelPrefix = levelPrefix;

		
		// There is no reason to send any more data over the network on the default channel,
		// because we are about to load the level, thus all those objects will get deleted anyway
		Network.SetSendingEnabled(0, false);	
	
		// We need to stop receiving because first the level must be loaded first.
		// Once the level is loaded, rpc's and other state update attached to objects in the level are allowed to fire
		Network.isMessageQueueRunning = false;
	
		// All network views loaded from a level will get a prefix into their NetworkViewID.
		// This will prevent old updates from clients leaking into a newly created scene.
		Network.SetLevelPrefix(levelPrefix);
		Application.LoadLevel(level);
		yield return null;
		yield return null;

		//  Allow receiving data again
		Network.isMessageQueueRunning = true;
		// Now the level has been loaded and we can start sending out data to clients
		Network.SetSendingEnabled(0, true);
	
		// Notify our objects that the level and the network is ready
		int i = 0;
		GameObject[] objects = (GameObject[])FindObjectsOfType(typeof(GameObject));
		while (i < objects.Length){
			objects[i].SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
			++i;
                }
	}
	
	public IEnumerator OnDisconnectedFromServer(){
		GUINavegation.chatLog+="\nGame terminated by "+GUIQuabetix.opponent+"\nDisconnecting...";
		GUINavegation.showchat=true;
		yield return new WaitForSeconds(2);
		
		((GUINavegation)FindObjectOfType(typeof(GUINavegation))).StopGame();
		
	}
	
	public void OnConnectedToServer(){
		GUIQuabetix.connectedtoserver=true;
	}
	
	public void OnPlayerConnected(){
		GUIQuabetix.connectedtoserver=true;
	}
}
