using UnityEngine;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using UnityEngine.EventSystems;
using PelroRex.Lib.Model;
using PelroRex.Lib.Net;
using PelroRex.Lib.View;
using UnityEngine.UI;
using UnityEngine.U2D;

/// <summary>
/// Scene stub that holds a sprite atlas reference and only logs True when it starts.
/// </summary>
public class AvatarTestMain: MonoBehaviour
{
	public SpriteAtlas atlas;
	// Use this for initialization
	void Start()
	{
		Debug.Log (true);
	}
	
	// Update is called once per frame
	void Update()
	{	
	}
}
