/*
 * Fills a notification panel from NotificationData, and on a button press sends OnMoveTown with
 * the cast id and the user's id to the ITownEventHandler on the target given to init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;
using PelroRex.Lib.View;


namespace PelroRex.Town
{
public class InfoAct : MonoBehaviour {

	public CharaBehaviour chb;
	public Text txtInfo;
	public Button btnMove;

	private GameObject mtarget;
	private NotificationData mdata;

	private void Awake(){
		mtarget = null;
	}

	public void init(GameObject target , NotificationData data){
		mtarget = target;
		mdata = data;
		txtInfo.text = data.message;
		// Action 1 shows the move button disabled, 5 shows it enabled, and any other action hides
		// it.
		if(data.actionId ==1){
			btnMove.gameObject.SetActive(true);
			btnMove.interactable = false;
		}else if(data.actionId ==5){
			btnMove.gameObject.SetActive(true);
			btnMove.interactable = true;
		}else{
			btnMove.gameObject.SetActive(false);
		}

	}

	public void clickButton() {
		ExecuteEvents.Execute<ITownEventHandler>(mtarget, null,
			(reciever , eventData) => {reciever.OnMoveTown(mdata.castId , mdata.user.id);}
			);
	}
}

}
