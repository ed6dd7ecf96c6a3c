using UnityEngine;
using PelroRex.Lib;
using PelroRex.Lib.View;
using PelroRex.Lib.Model;
using PelroRex.Lib.Net;
using PelroRex.Lib.Utils;
using PelroRex.Lib.Events;
using System.Net.Sockets;

/// <summary>
/// Profile screen for one user. receive can supply the User before Start; otherwise the local
/// player is shown. Start fills one or two characters, the avatar and the name labels. The buttons
/// close the scene through the event handler, open a Profile_exchange view, or send a GetPropose
/// call whose result changes to the Propose view.
/// </summary>
public class testprofilemain : MonoBehaviour, IReceiver
{
	private ManagerObject manager;
	public GameEventHandler handler;

	[SerializeField]
	private GameObject avatar;
	[SerializeField]
	private GameObject chara1;
	[SerializeField]
	private GameObject chara2;
	[SerializeField]
	private UnityEngine.UI.Text textcn;
	[SerializeField]
	private UnityEngine.UI.Text textun;

	private User muser;

	/// <summary>
	/// Unity スクリプトのインスタンスがロードされたときに 1 度だけ Awake が呼び出されます。
	/// </summary>
	void Awake()
	{
		manager = ManagerObject.instance;
	}
	
	public void receive(params object[] parameter)
	{
		Debug.Log ("receive:" + parameter, this);
		// Only the first parameter is read, and it must be a User or the cast throws
		// InvalidCastException.
		muser = (User)parameter [0];
	}

	void Start()
	{
		if (muser == null) {
			// Falls back to the local player when receive was not called before Start.
			muser = manager.player;
		}

		// Both characters' local positions are captured before init and written back afterwards, so
		// any move made by init is undone.
		Vector3 ch1p = chara1.transform.localPosition;
		Vector3 ch2p = chara2.transform.localPosition;

		CharaBehaviour ch1c = chara1.GetComponent<CharaBehaviour>();
		ch1c.init(muser.chara1);
		// With no second character its object is hidden, and the name label shows only the first
		// character's name instead of "A と B".
		if (muser.chara2 != null)
		{
			chara2.SetActive(true);
			CharaBehaviour ch2c = chara2.GetComponent<CharaBehaviour>();
			ch2c.init(muser.chara2);
			textcn.text = muser.chara1.cname + " と " + muser.chara2.cname;
		}
		else
		{
			chara2.SetActive(false);
			textcn.text = muser.chara1.cname;
		}
		chara1.transform.localPosition = ch1p;
		chara2.transform.localPosition = ch2p;
		
		AvatarBehaviour avc = avatar.GetComponent<AvatarBehaviour>();
		avc.init(muser.avatar);
		textun.text = muser.nickname;
	}

	void OnEnable()
	{
		GameEventHandler.OnRemoveSceneEvent += OnRemoveScene;
	}
	
	void OnDisable()
	{
		GameEventHandler.OnRemoveSceneEvent -= OnRemoveScene;
	}
	
	private void OnRemoveScene(string label)
	{
		// Only the Profile_exchange label is handled here; any other scene label raised on the
		// shared event is ignored.
		if (label == "Profile_exchange")
		{
			manager.view.delete("Profile_exchange");
		}
	}

	public void onClickClose()
	{
		// Raises the remove-scene event with this screen's label, which Profile_exchange listeners
		// such as OnRemoveScene above also receive.
		handler.OnRemoveScene("Profile_town");
	}

	public void onClickProfileExchange()
	{
		// Passes the local player first and the shown user second.
		manager.view.add("Profile_exchange", new object[] { manager.player, muser });
	}

	public void onClickPropose()
	{
		GameCall gc = new GameCall("GetPropose", manager.player, 0, muser, 0);
		gc.AddListener(mgetpropose);
		manager.connect.send(gc);
	}

	private void mgetpropose(bool success, object data)
	{
		bool result = (bool)data;

		// The call data is unboxed as bool whatever success says. The arguments result, 1, player,
		// 0, muser, 0 match the six slots that testproposemain.receive casts in order: bool, int,
		// User, int, User, int.
		manager.view.change("Propose", result, 1, manager.player, 0, muser, 0);
	}
}
