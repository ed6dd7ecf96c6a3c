using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelroRex.Lib;
using PelroRex.Lib.View;
using PelroRex.Lib.Model;
using PelroRex.Lib.Net;
using PelroRex.Lib.Utils;
using PelroRex.Lib.Events;
using System.Net.Sockets;

/// <summary>
/// Proposal scene. It plays an animation and, once the Animator's layer 0 state has played through,
/// waits one second and changes to the Marriage view when the proposal result is true, or to
/// MarriageDate otherwise. Parameters come from receive in a fixed six-slot order, with test
/// defaults when none arrive.
/// </summary>
public class testproposemain : MonoBehaviour, IReceiver
{
	private ManagerObject manager;
	public GameEventHandler handler;

	[SerializeField]
	private Animator anim;

	private Coroutine mcol;

	private bool mret;
	private int mkind;
	private User muser1;
	private int mkind1;
	private User muser2;
	private int mkind2;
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
		// The slot types must be bool, int, User, int, User, int in this order, or the casts
		// throw.
		mret = (bool)parameter[0];
		mkind = (int)parameter[1];
		muser1 = (User)parameter[2];
		mkind1 = (int)parameter[3];
		muser2 = (User)parameter[4];
		mkind2 = (int)parameter[5];
	}

	void Start()
	{
		if (mcol != null)
		{
			StopCoroutine(mcol);
		}
		mcol = null;

		// A null muser1 means receive was not called, so the proposal is filled in as accepted
		// between the player and a test user.
		if (muser1 == null) {
			mret = true;
			mkind = 0;
			muser1 = manager.player;
			mkind1 = 0;
			muser2 = new TestUser(1, UserKind.ANOTHER, UserType.MIX2, 1, 23, 0, 0, 1);
			mkind2 = 0;
		}
	}

	void Update()
	{
		if (mcol == null)
		{
			// normalizedTime reaches 1 when the current state has played once. The non-null mcol
			// after StartCoroutine stops the change from being started again on later frames.
			if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				mcol = StartCoroutine("changeMarriage");
			}
		}
	}
	
	IEnumerator changeMarriage()
	{
		yield return new WaitForSeconds(1f);

		if (mret)
		{
			manager.view.change("Marriage", mkind, muser1, mkind1, muser2, mkind2);
		}
		else
		{
			manager.view.change("MarriageDate", mkind, muser1, mkind1, muser2, mkind2);
		}
	}
}
