/*
 * Event-system handler for town moves, given cast and user ids, and for received town action
 * lists.
 */
using UnityEngine.EventSystems;
using System.Collections.Generic;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.Events {
	public interface ITownEventHandler : UnityEngine.EventSystems.IEventSystemHandler {
        void OnMoveTown(int cast_id, int user_id);
		void OnGetActions(List<TownActionData> list);
	}

}
