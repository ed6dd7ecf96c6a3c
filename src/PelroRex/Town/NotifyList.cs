/*
 * Shows notifications as prefab items under listBase, clears earlier items when the object wakes
 * or is re-enabled, and reports closing to the town handler.
 */
using PelroRex.Lib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Town
{
    public class NotifyList : MonoBehaviour
    {
        public TownEventHandler handler;
        void Awake()
        {
            minit();
        }

        void OnEnable()
        {
            minit();
        }

        public GameObject listBase;
        public GameObject InfoItemPrefab;


        /// <summary>
        /// Finds children by name, so they must be named InfoItem1 up to childCount; Destroy is
        /// deferred, so childCount stays fixed during the loop.
        /// </summary>
        void minit()
        {
            for (int i = 0; i < listBase.transform.childCount; i++)
            {
                var items = listBase.transform.Find("InfoItem" + (i + 1)).gameObject;
                Destroy(items);
            }
        }

        public void clickClose()
        {
            ManagerObject.instance.sound.playSe(11);
            handler.OnDialogReturn("notify", true);
        }

        public void view(GameObject target, List<NotificationData> list)
        {
            var counter = 1;
            // Walks the list backwards, so the last entry becomes InfoItem1.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var pref = Instantiate(InfoItemPrefab, new Vector3(0, 2f, 0), Quaternion.identity);
                pref.name = "InfoItem" + counter;
                pref.GetComponent<InfoAct>().init(target, list[i]);
                // Passing false keeps the prefab's local transform instead of its world position.
                pref.transform.SetParent(listBase.transform, false);
                counter++;
            }
        }
    }
}
